/// <summary>
/// MouseToolBase's actions and the handler its tool's Load selects for them.
/// </summary>
internal abstract partial class MouseToolBase
{
    internal enum MouseAction
    {
        Press,
        Move,
        Release,
        Cancel,
        HitTest
    }

    internal delegate void ActionHandler(MouseAction action);

    protected ActionHandler actionHandler;
}
