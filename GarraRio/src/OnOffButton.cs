using System;
using System.Windows.Forms;

/// <summary>
/// A push-on, push-off button of a digital line.
/// </summary>
internal class OnOffButton : CheckBox
{
    public event EventHandler ValueChanged;

    public OnOffButton()
    {
        Appearance = Appearance.Button;
        TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
    }

    /// <summary>
    /// Shows the line's setting as the button's text.
    /// </summary>
    public void DigitalOutputValue(string text)
    {
        Text = text;
    }

    protected override void OnCheckedChanged(EventArgs e)
    {
        base.OnCheckedChanged(e);
        if (ValueChanged != null)
        {
            ValueChanged(this, e);
        }
    }
}
