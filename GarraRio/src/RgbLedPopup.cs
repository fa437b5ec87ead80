/*
 * Popup with an Enable checkbox above a colour picker. It sends user edits to its RgbLedBinding
 * and takes state back through SetEnabledState and SetColour. The picker is enabled only while the
 * box is checked.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

internal partial class RgbLedPopup : UserControl
{
    private readonly RgbLedBinding binding;
    private IContainer components;
    private ColourPickerPanel colourPickerPanel;
    private VisualCheckBox checkBoxEnable;

    private void OnEnableCheckedChanged(object sender, EventArgs e)
    {
        colourPickerPanel.Enabled = checkBoxEnable.Checked;
        binding.EnabledState(checkBoxEnable.Checked);
    }

    private void OnColourChanged(Color colour)
    {
        // The picker's current colour is sent instead of the argument.
        binding.ControlColour(colourPickerPanel.Colour());
    }

    public void SetEnabledState(bool enabled, bool force)
    {
        if (force || checkBoxEnable.Checked != enabled)
        {
            // The checkbox and the picker's Enabled are set together, so the picker stays usable
            // only while the box is checked.
            checkBoxEnable.Checked = colourPickerPanel.Enabled = enabled;
        }
    }

    public void SetColour(Color colour, bool force)
    {
        if (force || colourPickerPanel.Colour() != colour)
        {
            colourPickerPanel.SetColour(colour);
        }
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// The picker starts red at (16,37), below the checkbox at (16,16). The two SetChildIndex calls
    /// to 0 run in order, which leaves the checkbox at the front of the z-order.
    /// </summary>
    private void InitializeComponent()
    {
        this.colourPickerPanel = new ColourPickerPanel();
        this.checkBoxEnable = new VisualCheckBox();
        this.SuspendLayout();
        // 
        // colourPickerPanel
        // 
        this.colourPickerPanel.Location = new Point(16, 37);
        this.colourPickerPanel.Name = "_colourPickerPanel";
        this.colourPickerPanel.SetColour(Color.FromArgb(255, 0, 0));
        this.colourPickerPanel.Size = new Size(217, 257);
        this.colourPickerPanel.TabIndex = 0;
        // 
        // checkBoxEnable
        // 
        this.checkBoxEnable.AutoSize = true;
        this.checkBoxEnable.Text = "Enable";
        this.checkBoxEnable.Font = new Font("Tahoma", 8f);
        this.checkBoxEnable.Location = new Point(16, 16);
        this.checkBoxEnable.Name = "_checkBoxEnable";
        this.checkBoxEnable.Size = new Size(117, 15);
        this.checkBoxEnable.TabIndex = 1;
        this.checkBoxEnable.UseVisualStyleBackColor = true;
        // 
        // RgbLedPopup
        // 
        this.AutoScaleDimensions = new SizeF(6f, 13f);
        this.AutoScaleMode = AutoScaleMode.Font;
        this.Controls.Add(this.checkBoxEnable);
        this.Controls.Add(this.colourPickerPanel);
        this.Name = "RgbLedPopup";
        this.Size = new Size(249, 314);
        this.Controls.SetChildIndex(this.colourPickerPanel, 0);
        this.Controls.SetChildIndex(this.checkBoxEnable, 0);
        this.ResumeLayout(false);
        this.PerformLayout();
    }
}
