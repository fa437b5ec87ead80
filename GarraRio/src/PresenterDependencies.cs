/*
 * Bundles seventeen tool-strip parts into readonly fields, assigned once in the constructor, so a
 * presenter can receive them as one object. Constructor arguments map one to one onto fields of
 * the same name, and none is checked for null.
 */
using System.Windows.Forms;

/// <summary>
/// The packet table's tool-strip items that its FilterPresenter drives, in ColumnFilterPanel's order.
/// </summary>
internal class PresenterDependencies
{
    public readonly ToolStripComboBox ProtocolFileBox;
    public readonly ToolStripDropDownButton FrameTypesButton;
    public readonly ToolStripButton ResetButton;
    /// <summary>
    /// A drop-down surface rather than an item on the strip.
    /// </summary>
    public readonly ToolStripDropDown ColumnsDropDown;
    public readonly ToolStripComboBox TriggerFieldBox;
    public readonly ToolStripTextBox TriggerValueBox;
    public readonly ToolStripComboBox ScaleBox;
    public readonly ToolStripComboBox ProtocolBox;
    public readonly ToolStripMenuItem FilterRowItem;
    public readonly ToolStripMenuItem StatisticsItem;
    public readonly ToolStripMenuItem NumberingItem;
    public readonly ToolStripMenuItem PauseItem;
    /// <summary>
    /// The two labels are display-only targets the presenter can write text into.
    /// </summary>
    public readonly ToolStripLabel StatusLabel;
    public readonly ToolStripLabel PacketTypeLabel;
    public readonly ToolStripMenuItem DecodingItem;
    public readonly ToolStripMenuItem ClearItem;
    public readonly ToolStripDropDownButton OptionsButton;

    /// <summary>
    /// Several arguments share a type, such as the four ToolStripComboBox boxes, so swapping two at
    /// the call site still compiles but hands the presenter the wrong controls.
    /// </summary>
    public PresenterDependencies(ToolStripComboBox protocolFileBox, ToolStripDropDownButton frameTypesButton, ToolStripButton resetButton, ToolStripDropDown columnsDropDown, ToolStripComboBox triggerFieldBox, ToolStripTextBox triggerValueBox, ToolStripComboBox scaleBox, ToolStripComboBox protocolBox, ToolStripMenuItem filterRowItem, ToolStripMenuItem statisticsItem, ToolStripMenuItem numberingItem, ToolStripMenuItem pauseItem, ToolStripLabel statusLabel, ToolStripLabel packetTypeLabel, ToolStripMenuItem decodingItem, ToolStripMenuItem clearItem, ToolStripDropDownButton optionsButton)
    {
        ProtocolFileBox = protocolFileBox;
        FrameTypesButton = frameTypesButton;
        ResetButton = resetButton;
        ColumnsDropDown = columnsDropDown;
        TriggerFieldBox = triggerFieldBox;
        TriggerValueBox = triggerValueBox;
        ScaleBox = scaleBox;
        ProtocolBox = protocolBox;
        FilterRowItem = filterRowItem;
        StatisticsItem = statisticsItem;
        NumberingItem = numberingItem;
        PauseItem = pauseItem;
        StatusLabel = statusLabel;
        PacketTypeLabel = packetTypeLabel;
        DecodingItem = decodingItem;
        ClearItem = clearItem;
        OptionsButton = optionsButton;
    }
}
