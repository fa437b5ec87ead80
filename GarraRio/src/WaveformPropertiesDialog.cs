/*
 * Edits a waveform's title and colour. After the dialog closes, the caller reads the typed title
 * through GetTitle and the chosen colour through GetColor. The title box's selection is recorded
 * on each key release.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

internal partial class WaveformPropertiesDialog : DialogBase
{
    public string GetTitle()
    {
        return textBoxTitle.Text;
    }

    public Color GetColor()
    {
        return myColour;
    }

    protected override void OnLoad(EventArgs e)
    {
        InitialiseControls();
        base.OnLoad(e);
    }

    private void OnColourClick(object sender, EventArgs e)
    {
        ChooseColour();
    }

    private void OnTitleKeyUp(object sender, KeyEventArgs e)
    {
        mySelectionStart = textBoxTitle.GetSelectionStart();
        mySelectionLength = textBoxTitle.GetSelectionLength();
    }
}
