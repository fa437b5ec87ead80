/*
 * Part of a user control that mirrors a digital I/O port's direction and availability on screen.
 * It writes the user's output value and PWM duty cycle back to the same port.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

internal partial class DigitalIoPanel : UserControl
{
    private readonly ChannelSettings channelSettings;
    private IContainer components = null;
    private SectionDivider digitalPulsePanel;
    private PwmPanel digitalStaticPanel;

    internal void UpdateDisplay()
    {
        // A call from another thread is queued onto the control's own thread with BeginInvoke,
        // because WinForms controls may only be changed on the thread that created them.
        if (base.InvokeRequired)
        {
            base.BeginInvoke(new MethodInvoker(this.UpdateDisplay));
        }
        else
        {
            onOff.DigitalOutputValue(channelSettings.GetResourceString(portControl.Direction));

            onOff.Enabled = portControl.Available;

            // The pulse panel shows only for Output, and the disabled overlay only for an Output
            // port that is unavailable. The static panel shows only for Pwm. For any other
            // direction all three are hidden.
            digitalPulsePanel.Visible = portControl.Direction == Velbebex.Common.Dal.Settings.DigitalIoDirection.Output;
            panelDisabled.Visible = portControl.Direction == Velbebex.Common.Dal.Settings.DigitalIoDirection.Output && !portControl.Available;
            digitalStaticPanel.Visible = portControl.Direction == Velbebex.Common.Dal.Settings.DigitalIoDirection.Pwm;
        }
    }

    private void onOff_ValueChanged(object sender, EventArgs e)
    {
        // Value() is unwrapped with .Value, so an empty value throws InvalidOperationException.
        portControl.OutputValue = digitalPulsePanel.Value().Value;
    }

    private void PulsePanelPwmDutyCycleChanged(int dutyCycle)
    {
        portControl.PwmDutyCycle = dutyCycle;
    }
}
