/// <summary>
/// Holds one column's settings twice: current values, changed by the setters and UpdateSettings,
/// and initial copies taken in the constructor and never reassigned. Header text, tooltip and the
/// statistics flag have no setter and keep their constructor values. The properties read the same
/// fields as the matching Get methods, so IsVisible always equals GetVisible() and DefaultWidth
/// equals GetInitialWidth().
/// </summary>
internal class GridColumn
{
    private string headerText;

    private string tooltip;

    private bool visible;

    private int width;

    /// <summary>
    /// Current position; initialIndex keeps the starting one for DefaultIndex.
    /// </summary>
    private int index;

    /// <summary>
    /// Filter has no initial copy, so there is no default to return it to.
    /// </summary>
    private string filter;

    private bool isStatisticsColumn;

    private bool isExpandable;

    private string displayFormat;

    /// <summary>
    /// The initial fields are written only in the constructor; none of them has a setter.
    /// </summary>
    private bool initialVisible;

    private int initialWidth;

    private int initialIndex;

    private string initialDisplayFormat;

    private bool initialIsExpandable;


    public string GetHeaderText()
    {
        return this.headerText;
    }

    public string GetTooltip()
    {
        return this.tooltip;
    }

    public bool GetVisible()
    {
        return this.visible;
    }

    /// <summary>
    /// Only the current value changes; initialVisible keeps the constructor's value for
    /// DefaultVisible.
    /// </summary>
    public void SetVisible(bool value)
    {
        this.visible = value;
    }

    public int GetWidth()
    {
        return this.width;
    }

    public void SetWidth(int value)
    {
        // No range check: any int, negative included, is stored as given.
        this.width = value;
    }

    public int GetIndex()
    {
        return this.index;
    }

    public void SetIndex(int value)
    {
        this.index = value;
    }

    public string GetFilter()
    {
        return this.filter;
    }

    public void SetFilter(string value)
    {
        // Stored as given, null included.
        this.filter = value;
    }

    public bool GetIsStatisticsColumn()
    {
        return this.isStatisticsColumn;
    }

    public bool GetIsExpandable()
    {
        return this.isExpandable;
    }

    public void SetIsExpandable(bool value)
    {
        this.isExpandable = value;
    }

    public string GetDisplayFormat()
    {
        return this.displayFormat;
    }

    public void SetDisplayFormat(string value)
    {
        // Like the filter, the display format is applied without any check of its text.
        this.displayFormat = value;
    }

    public bool GetInitialVisible()
    {
        return this.initialVisible;
    }

    public int GetInitialWidth()
    {
        return this.initialWidth;
    }

    public int GetInitialIndex()
    {
        return this.initialIndex;
    }

    public string GetInitialDisplayFormat()
    {
        return this.initialDisplayFormat;
    }

    /// <summary>
    /// Property forms of the current values; they have no setters, so changes go through the Set
    /// methods.
    /// </summary>
    public bool IsVisible { get { return this.visible; } }

    public bool IsExpandable { get { return this.isExpandable; } }

    public int Width { get { return this.width; } }

    /// <summary>
    /// The Default properties read the initial copies, not the current values.
    /// </summary>
    public bool DefaultVisible { get { return this.initialVisible; } }

    public int DefaultWidth { get { return this.initialWidth; } }

    public int DefaultIndex { get { return this.initialIndex; } }

    /// <summary>
    /// Initial expandability has only this getter and no Default property.
    /// </summary>
    public bool GetInitialIsExpandable()
    {
        return this.initialIsExpandable;
    }

    /// <summary>
    /// Current values and their initial copies start equal; only the current ones change
    /// afterwards, so the initial ones stay available as the defaults to return to.
    /// </summary>
    public GridColumn(string headerText, string tooltip, bool visibility, int width, int index, string filter, bool isStatisticsColumn, bool isExpandable, string displayFormat)
    {
        this.headerText = headerText;
        this.tooltip = tooltip;
        this.visible = visibility;
        this.width = width;
        this.index = index;
        this.filter = filter;
        this.isStatisticsColumn = isStatisticsColumn;
        this.isExpandable = isExpandable;
        this.displayFormat = displayFormat;
        this.initialVisible = visibility;
        this.initialWidth = width;
        this.initialIndex = index;
        this.initialDisplayFormat = displayFormat;
        this.initialIsExpandable = isExpandable;
    }

    /// <summary>
    /// Only visibility, width, index, filter, expandability and display format are applied. Header
    /// text, tooltip and the statistics flag keep their constructor values, and the initial copies
    /// are never touched.
    /// </summary>
    public void UpdateSettings(string headerText, string tooltip, bool visibility, int width, int index, string filter, bool isStatisticsColumn, bool isExpandable, string displayFormat)
    {
        this.visible = visibility;
        this.width = width;
        this.index = index;
        this.filter = filter;
        this.isExpandable = isExpandable;
        this.displayFormat = displayFormat;
    }
}
