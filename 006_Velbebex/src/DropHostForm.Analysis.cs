/// <summary>
/// The main window's analysis tools menu, before its Help menu.
/// </summary>
internal partial class DropHostForm
{
    partial void AddAnalysisMenu()
    {
        menu.Items.Insert(menu.Items.Count - 1, new AnalysisToolsMenu(InterfaceManager, this).RootItem);
    }
}
