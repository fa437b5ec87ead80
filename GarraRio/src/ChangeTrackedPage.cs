internal abstract partial class ChangeTrackedPage
{
    /// <summary>
    /// Field-like event, so it is null until the first handler is added.
    /// </summary>
    public event ChangeHandler Changed;
}
