/*
 * Keeps three views of a logic trigger pattern in step. The first is a grid with one row per
 * channel, whose check cells in columns 1 to 4 stand for '1', '0', 'R' and 'F'. The second is a
 * text field showing the pattern per channel or as hex. The third is the device trigger
 * configuration, reached through TriggerPresenter. Grid clicks rebuild the pattern with LogicState
 * and write it to the field and the presenter. Text edits decode the field, re-check the grid and
 * push it the same way. UpdateCheckboxOption follows every change and supplies a default when no
 * channel has a direction.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Velbebex.Common.Dal;
using Velbebex.GarraRio.Properties;

internal partial class LogicTriggerPanel : UserControl
{
    private IContainer components;
    private DataGridViewTextBoxColumn Probe;
    private DataGridViewTextBoxColumn Column5;
    private IDeviceModelProvider modelProvider;

    private readonly TriggerPresenter controller;

    private readonly ColourConfig colours;
    /// <summary>
    /// Device channel for each pattern position: UpdateTriggerState sends character i to
    /// channelNumbers[i].
    /// </summary>
    private readonly List<int> channelNumbers = new List<int>();
    private readonly List<Color> digitalColours = new List<Color>();
    /// <summary>
    /// Its count is the pattern width in characters; hex mode allows a quarter of that many digits,
    /// and DecodeTextToBase2 pads or cuts to it.
    /// </summary>
    private readonly List<string> digitalModeLabels = new List<string>();
    private ITabHost dataTabControl;

    private VisualCheckBox chkMrkDigChannels;

    public TriggerPresenter Presenter
    {
        get { return controller; }
    }

    public VisualCheckBox EnableCheckBox
    {
        get { return chkMrkDigChannels; }
    }

    public LogicTriggerPanel(IDeviceModelProvider modelProvider, SourcePagesController parentController, ColourConfig colours)
    {
        this.modelProvider = modelProvider;
        this.colours = colours;

        // Must run before the presenter is built, because the TriggerPresenter constructor may
        // call SetEditorsEnabled, which touches the designer controls.
        InitializeComponent();

        chkMrkDigChannels.Text = Resources.musView;
        chkMrkDigChannels.AddCheckedChangedHandler(ChkMarkDigitalChannelsCheckChanged);

        this.mixedSignalTriggerDatagrid.Rows.Clear();
        this.channelNumbers.Clear();
        this.digitalModeLabels.Clear();
        this.digitalModeLabels.Clear();
        // The presenter reads the device channels and any saved pattern in its constructor, so
        // ChannelNumbers, TriggerState and TriggerMode are ready to hand to the grid setup below.
        controller = new TriggerPresenter(this, modelProvider, parentController);
        SetupTriggerDatagrid(controller.ChannelNumbers, 
            modelProvider, controller.TriggerState, 
            controller.TriggerMode);
    }

    /// <summary>
    /// Called by TriggerPresenter with false when the device offers no logic channels, disabling
    /// grid, text field and format selector together.
    /// </summary>
    public void SetEditorsEnabled(bool setEnabled)
    {
        mixedSignalTriggerDatagrid.Enabled = setEnabled;
        txtDigitalLevels.Enabled = setEnabled;
        txtTriggerText.Enabled = setEnabled;
    }

    /// <summary>
    /// Re-applies the pattern currently in the text field, decoded to one character per channel
    /// when hex is selected, then lets UpdateCheckboxOption forward the new checked state. Does
    /// nothing while the device has no trigger configuration.
    /// </summary>
    private void ChkMarkDigitalChannelsCheckChanged(object sender, EventArgs e)
    {
        var checkbox = (VisualCheckBox) sender;

        if ((modelProvider != null) && (modelProvider.DeviceModelAdapters != null) &&
            (modelProvider.DeviceModelAdapters.a() != null) && (modelProvider.DeviceModelAdapters.a().TriggerConfig != null))
        {
            string decode = string.Empty;
            if (txtTriggerText.GetSelectedIndex() == 0)
                decode = txtDigitalLevels.Text;
            else
            {
                decode = DecodeTextToBase2(txtDigitalLevels.Text);
            }
            
            UpdateTriggerState(decode);
            UpdateCheckboxOption(checkbox.Checked);
        }
        
    }

    /// <summary>
    /// Handler for column 1 ('1'): when the cell becomes checked, the other three cells of the
    /// clicked row are cleared so a channel holds one condition. The RowIndex comparison limits
    /// clearing to that row.
    /// </summary>
    private void TriggerDGV_CellClick(bool value, TriggerCell clickedCell)
    {
        if (value)
        {
            foreach (DataGridViewRow row in mixedSignalTriggerDatagrid.Rows)
            {
                TriggerCell cellCheckBox = row.Cells[2] as TriggerCell;
                if(clickedCell.RowIndex == cellCheckBox.RowIndex && cellCheckBox.Checked)
                {
                    cellCheckBox.Checked = false;
                }
                cellCheckBox = row.Cells[3] as TriggerCell;
                if(clickedCell.RowIndex == cellCheckBox.RowIndex && cellCheckBox.Checked)
                {
                    cellCheckBox.Checked = false;
                }
                cellCheckBox = row.Cells[4] as TriggerCell;
                if(clickedCell.RowIndex == cellCheckBox.RowIndex && cellCheckBox.Checked)
                {
                    cellCheckBox.Checked = false;
                }
            }

        }
        {
            // This block runs whether the cell was checked or unchecked, so an unchecked row falls
            // back to 'X' in the rebuilt pattern.
            string returnedCondition = LogicState();
            UpdateTextBox(returnedCondition);
            UpdateTriggerState(returnedCondition);
            UpdateCheckboxOption(chkMrkDigChannels.Checked);
        }
    }

    /// <summary>
    /// Same as TriggerDGV_CellClick for column 2 ('0'): clears columns 1, 3 and 4 of the clicked
    /// row.
    /// </summary>
    private void TriggeredDGV_CellClick_1(bool value, TriggerCell clickedCell)
    {
        if (value)
        {
            foreach (DataGridViewRow row in mixedSignalTriggerDatagrid.Rows)
            {
                TriggerCell cellCheckBox = row.Cells[1] as TriggerCell;
                if(clickedCell.RowIndex == cellCheckBox.RowIndex && cellCheckBox.Checked)
                {
                    cellCheckBox.Checked = false;
                }
                cellCheckBox = row.Cells[3] as TriggerCell;
                if(clickedCell.RowIndex == cellCheckBox.RowIndex && cellCheckBox.Checked)
                {
                    cellCheckBox.Checked = false;
                }
                cellCheckBox = row.Cells[4] as TriggerCell;
                if(clickedCell.RowIndex == cellCheckBox.RowIndex && cellCheckBox.Checked)
                {
                    cellCheckBox.Checked = false;
                }
            }

        }
        {
            string returnedCondition = LogicState();
            UpdateTextBox(returnedCondition);
            UpdateTriggerState(returnedCondition);
            UpdateCheckboxOption(chkMrkDigChannels.Checked);
        }
    }

    /// <summary>
    /// Handler for column 3 ('R'). It clears '0' and '1' in the clicked row, and also every 'F'
    /// cell and every other row's 'R' cell. At most one edge condition therefore exists in the
    /// whole grid.
    /// </summary>
    private void TriggersDGV_CellClick_2(bool value, TriggerCell clickedCell)
    {
        if (value)
        {
            foreach (DataGridViewRow row in mixedSignalTriggerDatagrid.Rows)
            {
                TriggerCell cellCheckBox = row.Cells[2] as TriggerCell;
                if (clickedCell.RowIndex == cellCheckBox.RowIndex && cellCheckBox.Checked)
                {
                    cellCheckBox.Checked = false;
                }
                cellCheckBox = row.Cells[1] as TriggerCell;
                if (clickedCell.RowIndex == cellCheckBox.RowIndex && cellCheckBox.Checked)
                {
                    cellCheckBox.Checked = false;
                }
                cellCheckBox = row.Cells[4] as TriggerCell;
                if (cellCheckBox.Checked)
                {
                    cellCheckBox.Checked = false;
                }
                cellCheckBox = row.Cells[3] as TriggerCell;
                if (clickedCell.RowIndex != cellCheckBox.RowIndex && cellCheckBox.Checked)
                {
                    cellCheckBox.Checked = false;
                }
            }
        }
        {
            string returnedCondition = LogicState();
            UpdateTextBox(returnedCondition);
            UpdateTriggerState(returnedCondition);
            UpdateCheckboxOption(chkMrkDigChannels.Checked);
        }
    }

    /// <summary>
    /// Mirror of the column 3 handler for 'F': clears every 'R' cell and the 'F' cells of other
    /// rows.
    /// </summary>
    private void TriggersDGV_CellClick_3(bool value, TriggerCell clickedCell)
    {
        if (value)
        {
            foreach (DataGridViewRow row in mixedSignalTriggerDatagrid.Rows)
            {
                TriggerCell cellCheckBox = row.Cells[2] as TriggerCell;
                if (clickedCell.RowIndex == cellCheckBox.RowIndex && cellCheckBox.Checked)
                {
                    cellCheckBox.Checked = false;
                }
                cellCheckBox = row.Cells[1] as TriggerCell;
                if (clickedCell.RowIndex == cellCheckBox.RowIndex && cellCheckBox.Checked)
                {
                    cellCheckBox.Checked = false;
                }
                cellCheckBox = row.Cells[3] as TriggerCell;
                if (cellCheckBox.Checked)
                {
                    cellCheckBox.Checked = false;
                }
                cellCheckBox = row.Cells[4] as TriggerCell;
                if (clickedCell.RowIndex != cellCheckBox.RowIndex && cellCheckBox.Checked)
                {
                    cellCheckBox.Checked = false;
                }
            }
        }
        {
            string returnedCondition = LogicState();
            UpdateTextBox(returnedCondition);
            UpdateTriggerState(returnedCondition);
            UpdateCheckboxOption(chkMrkDigChannels.Checked);
        }
    }

    /// <summary>
    /// Filters keys for the pattern field, and backspace always passes. Per-channel mode (index 0)
    /// allows '0', '1' and 'X', plus a single 'R' or 'F' in the whole text, forced to upper case to
    /// match the single-edge rule of the grid handlers. Hex mode (index 1) allows hex digits and
    /// 'X'.
    /// </summary>
    private void txtTriggerText_KeyPress(object sender, KeyPressEventArgs e)
    {
        if (e.KeyChar == 8)
        {
            e.Handled = false;
            return;
        }

        if (txtTriggerText.GetSelectedIndex() == 0)
        {
            // Rejects keys once the text has one character per channel, unless a selection exists
            // that the key will replace. Example: with 8 channels and 8 characters typed and no
            // selection, the key is dropped.
            if ((txtDigitalLevels.Text.Length >= digitalModeLabels.Count) && (txtDigitalLevels.GetSelectionLength() == 0))
            {
                e.Handled = true;
                return;
            }
            

            if (DigitalChannel0Char().Contains(e.KeyChar.ToString().ToUpper()) == true)
            {
                e.Handled = false;
                return;
            }

            if (DigitalChannel1Char().Contains(e.KeyChar.ToString().ToUpper()) == true)
            {
                e.Handled = false;
                return;
            }

            if ((ClockChannelChar().Contains(e.KeyChar.ToString().ToUpper()) == true) &&
                (txtDigitalLevels.Text.IndexOfAny(ClockChannelChar().ToCharArray()) == -1))
            {
                e.KeyChar = char.ToUpper(e.KeyChar);
                e.Handled = false;
                return;
            }
            else
            {
                e.Handled = true;
                return;
            }
        }
        // HEX value
        else if (txtTriggerText.GetSelectedIndex() == 1)
        {
            // The cap uses integer division by four: 16 channels allow 4 hex digits, 8 allow 2.
            if ((txtDigitalLevels.Text.Length >= (digitalModeLabels.Count / 4)) && (txtDigitalLevels.GetSelectionLength() == 0))
            {
                e.Handled = true;
                return;
            }
            else
            {
                if(HexChar().Contains(e.KeyChar.ToString().ToUpper()) == true)
                {
                    e.Handled = false;
                    return;
                }
                else
                {
                    if (DigitalChannel1Char().Contains(e.KeyChar.ToString().ToUpper()) == true)
                    {
                        e.Handled = false;
                        return;
                    }
                    else
                    {
                        e.Handled = true;
                        return;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Rebuilds grid and device state from the typed text. Clearing comes first because
    /// UpdateSelectedChannelsCheckboxes only sets cells; an empty text therefore leaves every row
    /// unchecked.
    /// </summary>
    private void altDigitalLevelField_TextChanged(object sender, EventArgs e)
    {
        ClearChannels(); // Clear channels for new input.

        // Modify the config on the fly based on the field.
        string decode = string.Empty;
        if (txtTriggerText.GetSelectedIndex() == 0)
            decode = txtDigitalLevels.Text;
        else
        {
            decode = DecodeTextToBase2(txtDigitalLevels.Text);
        }

        UpdateSelectedChannelsCheckboxes(decode);
        UpdateTriggerState(decode);
        UpdateCheckboxOption(chkMrkDigChannels.Checked);
    }

    /// <summary>
    /// Maps a pattern character to the grid column that represents it: '1'→1, '0'→2, 'R'→3, 'F'→4.
    /// Any other character, including 'X' and lowercase letters, gives 0, which callers treat as no
    /// cell to check.
    /// </summary>
    private int ChannelUnitFromChar(char c)
    {
        if (c == '1')
        {
            return 0x01;
        }
        else if (c == '0')
        {
            return 0x02;
        }
        else if (c == 'R')
        {
            return 0x03;
        }
        else if (c == 'F')
        {
            return 0x04;
        }

        return 0;
    }

    /// <summary>
    /// Builds one character per grid row in row order, defaulting to 'X'. Columns are tested in the
    /// order 2, 1, 3, 4, so if several cells in a row are checked the later one wins. Example: rows
    /// with column 1, nothing, and column 3 checked give "1XR".
    /// </summary>
    private string LogicState()
    {
        var returnedData = new StringBuilder();
        foreach (DataGridViewRow row in mixedSignalTriggerDatagrid.Rows)
        {
            char value = 'X';

            TriggerCell cell = row.Cells[2] as TriggerCell;
            if (cell.Checked)
            {
                value = '0';
            }
            cell = row.Cells[1] as TriggerCell;
            if (cell.Checked)
            {
                value = '1';
            }
            cell = row.Cells[3] as TriggerCell;
            if (cell.Checked)
            {
                value = 'R';
            }
            cell = row.Cells[4] as TriggerCell;
            if (cell.Checked)
            {
                value = 'F';
            }
            returnedData.Append(value);
        }
        return returnedData.ToString().ToUpper();
    }

    private void ClearChannels()
    {
        foreach (DataGridViewRow row in mixedSignalTriggerDatagrid.Rows)
        {
            TriggerCell cell = row.Cells[1] as TriggerCell;
            if (cell.Checked)
            {
                cell.Checked = false;
            }

            cell = row.Cells[2] as TriggerCell;
            if (cell.Checked)
            {
                cell.Checked = false;
            }

            cell = row.Cells[3] as TriggerCell;
            if (cell.Checked)
            {
                cell.Checked = false;
            }

            cell = row.Cells[4] as TriggerCell;
            if (cell.Checked)
            {
                cell.Checked = false;
            }

        }
    }

    /// <summary>
    /// TextChanged is detached while writing so that setting the text does not run
    /// altDigitalLevelField_TextChanged, which would clear the grid and push the same pattern back.
    /// It is reattached afterwards.
    /// </summary>
    private void UpdateTextBox(string value)
    {
        txtDigitalLevels.TextChanged -= altDigitalLevelField_TextChanged;

        if (txtTriggerText.GetSelectedIndex() == 0)
        {
            txtDigitalLevels.Text = value;
        }
        else
        {
            txtDigitalLevels.Text = EncodeTextToBase16(value);
        }
        txtDigitalLevels.TextChanged += altDigitalLevelField_TextChanged;
    }

    /// <summary>
    /// Checks, for each character of state, the matching cell in the row with the same index; rows
    /// past the end of state and 'X' characters are left untouched. Example: "1X0" checks column 1
    /// of row 0 and column 2 of row 2.
    /// </summary>
    private void UpdateSelectedChannelsCheckboxes(string state)
    {
        if (string.IsNullOrEmpty(state))
        {
            return; // Don't wanna get caught out by junk; don't make the channels disappear.
        }

        int value = 0;

        for(int counter = 0; counter < mixedSignalTriggerDatagrid.Rows.Count; counter++)
        {
            if (counter < state.Length)
            {
                value = ChannelUnitFromChar(state[counter]);

                if (value > 0)
                    ((TriggerCell)mixedSignalTriggerDatagrid[value, counter]).Checked = true;
            }
        }
    }

    /// <summary>
    /// Writes a per-channel pattern to the device: character i sets the direction of
    /// channelNumbers[i], then the whole string is stored as the simple pattern. The string must
    /// not be longer than channelNumbers.
    /// </summary>
    private void UpdateTriggerState(string triggerDigitalSelections)
    {
        if (triggerDigitalSelections == controller.BuildPattern())
        {
            return; // If the result is the same as the current state, no point.
        }

        for(int counter = 0; counter < triggerDigitalSelections.Length; counter++)
        {
            controller.SetChannelDirection(triggerDigitalSelections[counter], channelNumbers[counter]);
        }

        controller.SetSimplePattern(triggerDigitalSelections);
    }


    /// <summary>
    /// Runs after every pattern change. If all channels are DontCare, it installs the presenter's
    /// default pattern with its first character set to '1', updating grid, text (without firing
    /// TextChanged) and device. It then forwards the enable state for the logic analyser source and
    /// the selected format index.
    /// </summary>
    private void UpdateCheckboxOption(bool value)
    {
        if ((modelProvider == null) || (modelProvider.DeviceModelAdapters == null) ||
                (modelProvider.DeviceModelAdapters.a() == null) || (modelProvider.DeviceModelAdapters.a().TriggerConfig == null))
        {
            return;
        }

        bool verify = false;
        for (int i = 0; i < channelNumbers.Count; i++)
        {
            if (modelProvider.DeviceModelAdapters.a().TriggerConfig.GetLogicAnalyserTriggerProperties(channelNumbers[i]).Direction
                != LogicAnalyserTriggerDirection.DontCare)
            {
                verify = true;
                break;
            }
        }

        if (!verify)
        {
            StringBuilder newstuff = new StringBuilder(controller.GetDefaultPattern(digitalModeLabels.Count));
            // Example: with 8 channels "XXXXXXXX" becomes "1XXXXXXX", shown as "XX" in hex mode
            // because each four-character group holding an 'X' encodes to 'X'.
            newstuff[0] = '1';

            UpdateSelectedChannelsCheckboxes(newstuff.ToString());

            txtDigitalLevels.TextChanged -= altDigitalLevelField_TextChanged;
            switch (txtTriggerText.GetSelectedIndex())
            {
                case 0:
                    {
                        txtDigitalLevels.Text = newstuff.ToString();
                        break;
                    }
                default:
                    {
                        txtDigitalLevels.Text = EncodeTextToBase16(newstuff.ToString());
                        break;
                    }
            }
            txtDigitalLevels.TextChanged += altDigitalLevelField_TextChanged;

            UpdateTriggerState(newstuff.ToString());

        }
        controller.SetChannelTrigger(modelProvider.DeviceModelAdapters.a().TriggerConfig.GetLogicAnalyserSourceIndex(), value);
        controller.SetSimpleMode(txtTriggerText.GetSelectedIndex());
    }

    /// <summary>
    /// Converts a per-channel pattern to hex, four characters per digit, working from the right
    /// end. A group containing 'X', 'R' or 'F' becomes a single 'X', and binary groups go through
    /// Convert.ToByte base 2. Example: "101101" gives "1101"→D and leftover "10"→2, so "2D".
    /// </summary>
    private string EncodeTextToBase16(string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            // Empty input gives the all-X hex width: 2 digits for up to 8 channels, 4 otherwise.
            return controller.GetSeparatorPattern(digitalModeLabels.Count);
        }

        string returnValue = string.Empty;

        int length = 0;
        for (length = text.Length - 4; length >= 0;
            length -= 4)
        {
            if (text.Substring(length, 4).IndexOfAny(NotApplicableChar().ToCharArray()) >= 0)
            {
                returnValue = 'X' + returnValue;
            }
            else
            {
                returnValue = Convert.ToString(Convert.ToByte(text.Substring(length, 4), 2), 16) + returnValue;
            }
        }

        // The loop leaves length between -4 and -1. Anything above -4 means 1 to 3 leading
        // characters did not fill a group and are encoded on their own.
        if (length > -4)
        {
            if (text.Substring(0, length + 4).IndexOfAny(NotApplicableChar().ToCharArray()) >= 0)
            {
                returnValue = 'X' + returnValue;
            }
            else
            {
                returnValue = Convert.ToString(Convert.ToByte(text.Substring(0, length + 4), 2), 16) + returnValue;
            }
        }
        

        returnValue = returnValue.Trim();

        if (string.IsNullOrEmpty(returnValue))
        {
            return controller.GetSeparatorPattern(digitalModeLabels.Count);
        }

        return returnValue.ToUpper();
    }

    /// <summary>
    /// Expands hex text to one character per channel, turning each digit into four binary
    /// characters and each 'X' into "XXXX". The result is then left-padded with '0' to the channel
    /// count, or cut to its rightmost channel-count characters. Example with 8 channels:
    /// "5"→"00000101", "1A2"→"10100010".
    /// </summary>
    private string DecodeTextToBase2(string base16Text)
    {
        string returnValue = string.Empty;

        if (string.IsNullOrEmpty(base16Text))
        {
            return returnValue; // Empty string for checks
        }
        string base2 = string.Empty;
        foreach (char c in base16Text)
        {
            if (c.ToString().ToUpper() == 'X'.ToString())
            {
                base2 += "XXXX";
            }
            else
            {
                base2 += Base16ToBase2(c);
            }
        }

        if ((base2.Length > 0) && (base2.Length < digitalModeLabels.Count))
        {
            // Need to pad.
            string padding = "";

            for (int counter = 0; counter < digitalModeLabels.Count - base2.Length; counter++)
            {
                padding += '0';
            }

            base2 = padding + base2;
            returnValue = base2.ToUpper();
        }
        else if (base2.Length >= digitalModeLabels.Count)
        {
            returnValue = base2.Substring(base2.Length - digitalModeLabels.Count).ToUpper();
        }

        return returnValue;
    }

    /// <summary>
    /// Converts one hex digit to four binary characters, left-padding with zeros: '3' gives "11",
    /// then "0011". Convert.ToInt32 throws FormatException for a character that is not a hex digit.
    /// </summary>
    private string Base16ToBase2(char input)
    {
        string returnValue = String.Empty;

        returnValue = Convert.ToString(Convert.ToInt32(input.ToString(), 16), 2);

        if (returnValue.Length > 0 && returnValue.Length < 4)
        {
            string padding = "";

            for (int counter = 0; counter < 4 - returnValue.Length; counter++)
            {
                padding += '0';
            }

            returnValue = padding + returnValue;
        }

        return returnValue;
    }

    private string DigitalChannel0Char()
    {
        return "01";
    }

    private string DigitalChannel1Char()
    {
        return "Xx";
    }

    private string ClockChannelChar()
    {
        return "FfRr";
    }

    private string NotApplicableChar()
    {
        return "XxFfRr";
    }

    private string HexChar()
    {
        return "0123456789AaBbCcDdEeFf";
    }


    #region WindowsFormsDesigner generated code
    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    #endregion
}
