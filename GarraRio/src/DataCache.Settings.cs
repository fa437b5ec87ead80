using System.Windows.Forms;

/// <summary>
/// The decoder's settings screen, shown through the settings' own hand-off: Setup, its Control in
/// a plain OK/Cancel window, then OnAccept or OnCancel. The next decode takes the accepted values.
/// </summary>
internal partial class DataCache
{
    /// <summary>Shows the settings of the chosen protocol; true when they were accepted.</summary>
    public bool EditSettings(IWin32Window owner)
    {
        if (settings == null)
            return false;
        using (Form host = new Form())
        {
            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, AutoSize = true };
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, AutoSize = true };
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true };
            buttons.Controls.AddRange(new Control[] { cancel, ok });
            Control control = BeginSettings();
            control.Dock = DockStyle.Fill;
            host.Controls.Add(control);
            host.Controls.Add(buttons);
            host.AcceptButton = ok;
            host.CancelButton = cancel;
            host.Text = settings.ChannelTitle;
            host.MinimizeBox = host.MaximizeBox = host.ShowInTaskbar = false;
            host.StartPosition = FormStartPosition.CenterParent;
            host.ClientSize = new System.Drawing.Size(640, 200);
            bool accepted = host.ShowDialog(owner) == DialogResult.OK;
            EndSettings(accepted);
            return accepted;
        }
    }

    /// <summary>A new settings control, showing the settings' values.</summary>
    public Control BeginSettings()
    {
        settings.Setup();
        settings.UpdateControls();
        return settings.Control;
    }

    /// <summary>Takes the control's values into the settings, or drops them; closes its pop-ups.</summary>
    public void EndSettings(bool accepted)
    {
        lock (sync)
        {
            if (accepted)
                settings.OnAccept();
            else
                settings.OnCancel();
        }
        settings.HidePopup();
    }
}
