/*
 * Sets up the alarm action dialog: an action list, a path box with a browse button, a port list
 * and a two-choice list. It then shows the given values and hooks up the events. OnActionChanged
 * runs once at the end of the constructor and again whenever the action changes, and it enables
 * only the controls that the chosen action uses. The browse button opens a save dialog for the two
 * save actions and an open dialog for the others. DigitalOutPort reads back the port list's index,
 * which is -1 when nothing is chosen.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Velbebex.Common.Dal;

/// <summary>
/// AlarmActionDialog's controls: the action, the file or command line it takes, the digital output
/// port and the two-way choice (high/low for a digital output, overwrite or not for a save).
/// </summary>
internal partial class AlarmActionDialog
{
    private readonly ActionComboBox AlarmActionStore = new ActionComboBox();
    private readonly TextBox FilePathBox = new TextBox { Width = 220 };
    private readonly CustomListBox OverwriteSetting = new CustomListBox { Height = 36, Width = 120 };
    private readonly ComboBox portBox = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
    private readonly Button browseButton = new Button { Text = "...", Width = 30 };

    public AlarmActionDialog(AlarmRegistry.AlarmAction action, string filePath, int digitalOutPort, bool replaceExisting, IDeviceModel deviceSettings)
    {
        SetApplyVisible(false);
        // None is never offered, and the listed actions keep their enum order.
        foreach (AlarmRegistry.AlarmAction value in Enum.GetValues(typeof(AlarmRegistry.AlarmAction)))
        {
            // A digital output is offered only by a unit that has digital I/O ports to set.
            if (value != AlarmRegistry.AlarmAction.None && (value != AlarmRegistry.AlarmAction.DigitalOut || deviceSettings.DigitalIoConfigs.Count > 0))
            {
                AlarmActionStore.Items.Add(value);
            }
        }
        // Ports are numbered from 0, so with three configs the list holds 0, 1 and 2, and a port's
        // index equals its number.
        for (int port = 0; port < deviceSettings.DigitalIoConfigs.Count; port++)
        {
            portBox.Items.Add(port);
        }
        OverwriteSetting.GetItems().AddRange(new object[] { "High / Overwrite", "Low / New file" });

        FlowLayoutPanel panel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, WrapContents = false };
        FlowLayoutPanel pathRow = new FlowLayoutPanel { AutoSize = true };
        pathRow.Controls.AddRange(new Control[] { FilePathBox, browseButton });
        panel.Controls.AddRange(new Control[] { AlarmActionStore, pathRow, portBox, OverwriteSetting });
        mainPanel.Controls.Add(panel);
        ClientSize = new Size(300, 220);

        // The values are set before any handler is attached, so loading them fires none of this
        // dialog's handlers. The explicit OnActionChanged call below then sets the enabled states.
        Action = action;
        FilePath = filePath;
        ReplaceExisting = replaceExisting;
        // An out-of-range port, such as -1, or 4 when there are four ports, leaves no port
        // selected.
        if (digitalOutPort >= 0 && digitalOutPort < portBox.Items.Count)
        {
            portBox.SelectedIndex = digitalOutPort;
        }
        AlarmActionStore.SelectedIndexChanged += OnActionChanged;
        FilePathBox.TextChanged += ctlSetOptions_CheckedChanged;
        browseButton.Click += OnBrowseClick;
        GetOkButton().Click += BtnOKClick;
        OnActionChanged(this, EventArgs.Empty);
    }

    public int DigitalOutPort
    {
        get { return portBox.SelectedIndex; }
    }

    private void OnActionChanged(object sender, EventArgs e)
    {
        AlarmRegistry.AlarmAction action = Action;
        FilePathBox.Enabled = browseButton.Enabled = !AlarmActionNeedsNoFileName(action);
        portBox.Enabled = action == AlarmRegistry.AlarmAction.DigitalOut;
        // The two-choice list applies only to a digital output and the two save actions.
        OverwriteSetting.Enabled = action == AlarmRegistry.AlarmAction.DigitalOut || action == AlarmRegistry.AlarmAction.SaveCurrent || action == AlarmRegistry.AlarmAction.SaveAll;
        ctlSetOptions_CheckedChanged(sender, e);
    }

    private void OnBrowseClick(object sender, EventArgs e)
    {
        bool save = Action == AlarmRegistry.AlarmAction.SaveCurrent || Action == AlarmRegistry.AlarmAction.SaveAll;
        using (FileDialog dialog = save ? (FileDialog)new SaveFileDialog() : new OpenFileDialog())
        {
            dialog.FileName = FilePathBox.Text;
            // The file dialog is owned by the main form when ApplicationMainForm returns one, and
            // by this dialog otherwise; cancelling it leaves the path unchanged.
            if (dialog.ShowDialog(ApplicationMainForm() ?? this) == DialogResult.OK)
            {
                FilePathBox.Text = dialog.FileName;
            }
        }
    }

    /// <summary>
    /// A drop-down list, so the user can only pick an action already in the list and can never type
    /// one.
    /// </summary>
    private class ActionComboBox : ComboBox
    {
        public ActionComboBox()
        {
            DropDownStyle = ComboBoxStyle.DropDownList;
        }

        public object GetSelectedItem()
        {
            return SelectedItem;
        }

        public void SelectItem(object item)
        {
            SelectedItem = item;
        }
    }
}
