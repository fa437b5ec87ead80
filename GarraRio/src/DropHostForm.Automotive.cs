using System.IO;
using System.Windows.Forms;
using Velbebex.GarraRio.TestMenus;

internal partial class DropHostForm
{
    /// <summary> The test menus' files, in the folder that holds the settings file </summary>
    internal static string TestMenuFolder
    {
        get { return Path.Combine(AppPaths.MyDocumentsLogFolder, "TestMenus"); }
    }

    /// <summary>
    /// Automotive mode: the Vehicle item and one menu per test-menu file, before Help; a test item
    /// opens its GarraRio file.
    /// </summary>
    private void AddAutomotiveMenus()
    {
        int at = menu.Items.Count - 1;
        ToolStripMenuItem vehicleItem = new ToolStripMenuItem(AppConfig.GetString("vehicleLabel"), null, delegate { new VehicleSelectionDialog().ShowDialog(this); });
        vehicleItem.Name = "Vehicle";
        menu.Items.Insert(at++, vehicleItem);
        foreach (ToolStripMenuItem testMenu in TestMenu.CreateMenus(TestMenuFolder, OpenTestItem))
        {
            menu.Items.Insert(at++, testMenu);
        }
    }

    private void OpenTestItem(ITestMenuItem item)
    {
        if (!string.IsNullOrEmpty(item.GarraRioFile))
        {
            OpenFile(Path.Combine(TestMenuFolder, item.GarraRioFile));
        }
    }
}
