/// <summary>
/// Holds a private Anchor, a view number and start and end indexes.
/// </summary>
internal class ViewerStateHolder
{
    #region Creation and Initialization Code

    private Anchor loader;

    private short viewNumber;

    private int startIndex;

    private int endIndex;

    #endregion
}
