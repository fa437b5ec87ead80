/// <summary>
/// Holds a private Anchor and short view number, left at defaults.
/// </summary>
internal class LoaderStateHolder
{
    #region Creation and Initialization Code

    private Anchor loader;

    private short viewNumber;

    public LoaderStateHolder()
    {
    }

    #endregion
}
