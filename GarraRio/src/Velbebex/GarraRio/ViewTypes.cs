/*
 * Enums for grid splits, sub-view kinds and view kinds. The first member of each one is its zero
 * default.
 */
namespace Velbebex.GarraRio
{
    internal enum GridLayout
    {
        /// <summary>
        /// Members are numbered from zero in order, so GridSplit6 is 4 and GridSplit9 is 5, not
        /// their split counts.
        /// </summary>
        GridSplit1,
        GridSplit2,
        GridSplit3,
        GridSplit4,
        GridSplit6,
        GridSplit9,
        Custom
    }

    internal enum SubViewType
    {
        Analog,
        Digital,
        Scope
    }

    internal enum ViewType
    {
        ScopeView,
        SpectrumView,
        PersistanceView,
        XY,
        WebBrowser
    }
}
