using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Velbebex.Common.DalDefinitions;

/// <summary>
/// The signal generator's menus that a SiggenPresenter fills; a menu left null is not shown.
/// </summary>
internal class SignalGenState
{
    /// <summary>
    /// A drop-down of choices; Options holds the entries as shown.
    /// </summary>
    internal class ChoiceMenu : ToolStripComboBox
    {
        public IList Options
        {
            get { return Items; }
        }

        public void Populate(IEnumerable<WaveType> choices)
        {
            // Filling the same choices again would reselect and so resend the wave type, round and round.
            if (Items.Cast<object>().SequenceEqual(choices.Cast<object>()))
                return;
            Items.Clear();
            foreach (WaveType choice in choices)
            {
                Items.Add(choice);
            }
        }

        public void SelectIndex(int index)
        {
            if (SelectedIndex != index)
            {
                SelectedIndex = index;
            }
        }
    }

    public VisualCheckBox SiggenOnMenu;
    public VisualCheckBox SweepOnMenu;
    public VisualCheckBox RepeatSignalMenu;
    public VisualCheckBox DualSlopeMenu;
    public ChoiceMenu WaveTypeMenu;
    public ChoiceMenu WaveTypeToolStripMenu;
    public NumericUpDown FrequencyMenu;
    public NumericUpDown AmplitudeMenu;
    public NumericUpDown OffsetMenu;
    public ToolStripItem FrequencyToolStripMenu;
    public ToolStripItem AmplitudeToolStripMenu;
    public ToolStripItem OffsetToolStripMenu;
    public Control SweepTypeMenu;
    public Control StopFrequencyMenu;
    public Control FrequencyIncrementMenu;
    public Control TimeIncrementMenu;
    public Control ModeMenu;
    public Control ImportMenu;
    public ToolStripItem ImportMenuToolStripMenu;
}
