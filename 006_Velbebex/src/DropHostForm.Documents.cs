/// <summary>
/// The main window's document side: the hub that holds the document windows.
/// </summary>
internal partial class DropHostForm
{
    private InterfaceManager interfaceManager;

    internal InterfaceManager InterfaceManager
    {
        get { return interfaceManager ?? (interfaceManager = new InterfaceManager(this)); }
    }

    partial void OpenDocument(string fileName)
    {
        InterfaceManager.lmy(fileName);
    }
}
