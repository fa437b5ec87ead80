/*
 * Identifies itself with the type name "windowed" and keeps a DataSource together with a DataPool
 * that may be supplied later through SetController or stay null.
 */
using System.Diagnostics;

class WindowedFilter : ITypeNamed
{
    private readonly DataSource filterManager;

    private DataPool controller;

    [DebuggerStepThrough]
    public void SetController(DataPool value)
    {
        controller = value;
    }

    public WindowedFilter(DataSource filterManager) : this(filterManager, null)
    {
    }

    public WindowedFilter(DataSource filterManager, DataPool controller)
    {
        this.filterManager = filterManager;
        this.controller = controller;
    }

    public string TypeName
    {
        get { return "windowed"; }
    }
}
