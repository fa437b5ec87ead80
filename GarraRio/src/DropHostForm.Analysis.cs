/// <summary>
/// The main window's analysis tools and Measurements menus, before its Help menu.
/// </summary>
internal partial class DropHostForm
{
    private readonly MeasurementsMenu measurementsMenu = new MeasurementsMenu();

    partial void AddAnalysisMenu()
    {
        menu.Items.Insert(menu.Items.Count - 1, new AnalysisToolsMenu(InterfaceManager, this).RootItem);
        menu.Items.Insert(menu.Items.Count - 1, measurementsMenu);
    }

    /// <summary> The Measurements menu follows the selected view of the active window </summary>
    internal void OnViewportChildChanged(IDocumentWindow window)
    {
        measurementsMenu.SetModel(window.CurrentViewportChild);
    }
}
