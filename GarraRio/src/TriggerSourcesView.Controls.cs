/*
 * Lays out the trigger source tabs beside a list of logic operations. Picking an operation hands
 * it to pagesController, and CreateSourcePages asks that controller to refresh its model.
 */
using Velbebex.GarraRio.DeviceConfiguration.Adapters.TriggerAdapters;
using System.Drawing;
using System.Windows.Forms;

internal partial class TriggerSourcesView
{
    private TabControl Source_Tabs;
    private CustomListBox LogicOperation_Selector;

    private void InitializeComponent()
    {
        Source_Tabs = new TabControl { Location = new Point(0, 0), Size = new Size(330, 260) };
        LogicOperation_Selector = new CustomListBox { Location = new Point(336, 20), Size = new Size(80, 100) };
        foreach (SimpleLogicOperation operation in logicOperations)
        {
            LogicOperation_Selector.GetItems().Add(operation);
        }
        LogicOperation_Selector.ValueChanged(delegate(CustomListBox box)
        {
            int index = box.GetSelectedIndex();
            if (index >= 0)
            {
                pagesController.SetLogicOperation(logicOperations[index]);
            }
        });
        Controls.Add(Source_Tabs);
        Controls.Add(LogicOperation_Selector);
        Size = new Size(420, 264);
    }

    /// <summary>
    /// Shows the built pages with the logic state of the trigger.
    /// </summary>
    private void CreateSourcePages()
    {
        pagesController.ModelUpdate();
    }
}
