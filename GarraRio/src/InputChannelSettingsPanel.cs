/*
 * Settings panel for one input channel's trigger threshold, built around a
 * TriggerThresholdPresenter that gets this control as its view. The presenter fills the direction
 * list and the selections through the public methods. It shows or hides the second-threshold and
 * hysteresis rows through the visibility properties. Those properties re-apply the layout only
 * when their value changes, while OnLoad applies the current state once, whatever it is.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Velbebex.Common.Dal;

internal partial class InputChannelSettingsPanel : UserControl, IThresholdTriggerView
{
    readonly TriggerThresholdPresenter controller;
    private readonly string originalThreshold2Text;
    private bool _threshold2Visible;
    private bool _hysteresisVisible;
    public InputChannelSettingsPanel(int source, IDeviceModelProvider modelProvider)
    {
        InitializeComponent();

        _threshold2Visible = true; // == set to true to enforce visibility state change on init
        // Captured from the designer text before anything changes it, so the label can be restored
        // when threshold 2 is shown again after being hidden.
        originalThreshold2Text = labelThreshold2.Text;
        _hysteresisVisible = HasHysteresis;   // == set to the same to enforce visibility state change on init

        controller = new TriggerThresholdPresenter(this, modelProvider, source);
        SetUpViewConditions();
        this.SuspendLayout();
        // DPI scaling against a 96 DPI baseline, set between SuspendLayout and ResumeLayout so the
        // rescale is done as one layout pass.
        AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
        AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
        this.ResumeLayout();
    }

    private void SetVisibilityConditions()
    {
        labelThreshold2Caption.Visible = _threshold2Visible;
        numericThreshold2.Visible = _threshold2Visible;
        // When threshold 2 is hidden, this label stays visible but its text becomes the
        // all-crossings resource string.
        labelThreshold2.Text = _threshold2Visible
            ? originalThreshold2Text 
            : Velbebex.GarraRio.Properties.Resources.trigConditionAllCrossings;
        labelHysteresis.Visible = _hysteresisVisible;
        numericHysteresis.Visible = _hysteresisVisible;
    }

    protected override void OnLoad(EventArgs e)
    {
        base.OnLoad(e);
        SetVisibilityConditions();
    }

    public TriggerThresholdPresenter Controller
    {
        get { return controller; }
    }

    #region Public Functions

    public void PopulateDirections(IEnumerable<string> directions)
    {
        // Clearing first makes repeated calls replace the list rather than append to it; indices
        // passed to SetDirection refer to this order.
        comboBoxDirection.Items.Clear();
        foreach (var directionMessage in directions)
        {
            comboBoxDirection.Items.Add(directionMessage);
        }
    }

    public void SetDirection(int index)
    {
        comboBoxDirection.SelectedIndex = index;
    }

    public void SetThresholdMode(TriggerThresholdMode thresholdMode)
    {
        // Level maps to index 0 and every other mode maps to index 1, so the combo box items must
        // be in that order.
        comboBoxThresholdMode.SelectedIndex = thresholdMode == TriggerThresholdMode.Level ? 0 : 1;
    }

    public bool Threshold2Visible
    {
        get { return _threshold2Visible; }
        set
        {
            // Equal values skip the relayout; OnLoad covers the first apply.
            if (value != _threshold2Visible)
            {
                _threshold2Visible = value;
                SetVisibilityConditions();
            }
        }
    }

    public bool HysteresisVisible
    {
        get { return _hysteresisVisible; }
        set
        {
            if (value != _hysteresisVisible)
            {
                _hysteresisVisible = value;
                SetVisibilityConditions();
            }
        }
    }

    public bool HasThresholdMode
    {
        get { return true; }
    }

    public bool HasThreshold2
    {
        get { return true; }
    }

    public bool HasHysteresis
    {
        get { return true; }
    }

    #endregion

    #region Component Designer generated code

    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        // The container is disposed only on explicit disposal, not on the finalizer path.
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    #endregion
}
