/*
 * Part of a binding that links an LED model, a toolbar button and an RgbLedPopup. It opens the
 * popup, controls the button's visibility and enablement, and pushes LED state into the popup.
 * Colour and enabled changes come back from the popup through it.
 */
using System.Drawing;
using System.Windows.Forms;

internal partial class RgbLedBinding
{
    private RgbLedPopup popup;

    public void Show()
    {
        button.ShowPopup();
    }

    public bool ControlVisible
    {
        set
        {
            button.Visible = value;
        }
    }

    public bool ControlEnabled
    {
        set
        {
            button.Enabled = value;
        }
    }

    public void ApplyState(bool force)
    {
        // Returns without doing anything until both the popup and the LED exist.
        if (popup == null || led == null)
        {
            return;
        }
        // With force false the popup changes only the values that differ; with force true it
        // rewrites both.
        popup.SetEnabledState(led.Enabled, force);
        popup.SetColour(led.Colour, force);
    }

    public void ControlColour(Color colour)
    {
        // The LED is written only when the value differs, so repeated identical updates from the
        // popup leave it untouched.
        if (colour != led.Colour)
        {
            led.Colour = colour;
        }
    }

    public void EnabledState(bool enabled)
    {
        if (enabled != led.Enabled)
        {
            led.Enabled = enabled;
        }
    }
}
