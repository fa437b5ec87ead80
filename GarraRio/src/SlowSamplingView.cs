/*
 * View side of the slow sampling page. Checkbox changes go to the controller, the controller sets
 * the checkbox back through SetSlowSamplingDisplay, and Refresh reloads through the controller's
 * Load.
 */
using System;

internal partial class SlowSamplingView : PreferenceControl, ISlowSamplingView
{
    private readonly VisualCheckBox slowSamplingCheckBox;
    private SlowSamplingController controller;

    public void Refresh()
    {
        this.controller.Load();
    }

    private void OnSlowSamplingCheckedChanged(object sender, EventArgs e)
    {
        // The sender is cast to VisualCheckBox, so only that checkbox may raise this handler.
        this.controller.SetSlowSamplingDisplayEnabled(((VisualCheckBox) sender).Checked);
    }

    public void SetSlowSamplingDisplay(bool enabled)
    {
        this.slowSamplingCheckBox.Checked = enabled;
    }

    public IPreferenceController Controller
    {
        get
        {
            return this.controller;
        }
    }
}
