using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// WaveformPropertiesDialog's controls: the reference waveform's title and a button showing its
/// colour that opens the colour picker.
/// </summary>
internal partial class WaveformPropertiesDialog
{
    private readonly DecoratedTextBox textBoxTitle = new DecoratedTextBox { Width = 200 };
    private readonly Button colourButton = new Button { Width = 60 };
    private readonly string myTitle;
    private Color myColour;
    private int mySelectionStart;
    private int mySelectionLength;

    public WaveformPropertiesDialog(string title, Color colour)
    {
        myTitle = title;
        myColour = colour;
        SetApplyVisible(false);
        FlowLayoutPanel panel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown };
        panel.Controls.AddRange(new Control[] { textBoxTitle, colourButton });
        mainPanel.Controls.Add(panel);
        ClientSize = new Size(240, 120);
        colourButton.Click += OnColourClick;
        textBoxTitle.KeyUp += OnTitleKeyUp;
    }

    private void InitialiseControls()
    {
        textBoxTitle.Text = myTitle;
        colourButton.BackColor = myColour;
    }

    /// <summary>
    /// Picks a new colour; the title's selection is put back afterwards.
    /// </summary>
    private void ChooseColour()
    {
        using (ColorDialog dialog = new ColorDialog { Color = myColour })
        {
            if (dialog.ShowDialog(this) == DialogResult.OK)
            {
                myColour = dialog.Color;
                colourButton.BackColor = myColour;
            }
        }
        textBoxTitle.SetSelectionStart(mySelectionStart);
        textBoxTitle.SetSelectionLength(mySelectionLength);
    }
}
