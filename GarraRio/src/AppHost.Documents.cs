/// <summary>
/// The host's document side: the active window of the main window's hub.
/// </summary>
internal static partial class AppHost
{
    /// <summary> The active document window; IsNull while none is open </summary>
    internal static IDocumentWindow Current
    {
        get { return hub.a(); }
    }

    /// <summary> The main window's hub </summary>
    internal static InterfaceManager Hub
    {
        get { return hub; }
    }
}
