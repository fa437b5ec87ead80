using System.Drawing;
using System.Windows.Forms;

internal partial class SectionDivider
{
    private Panel digitalIOButtonPanel;
    private Panel digitalIOPanels;
    private OnOffButton onOffButton;

    public OnOffButton OnOffButton
    {
        get { return onOffButton; }
    }

    /// <summary>
    /// The output value the on/off button sets: 1 when on.
    /// </summary>
    public int? Value()
    {
        return onOffButton.Checked ? 1 : 0;
    }

    private void InitializeComponent()
    {
        this.digitalIOButtonPanel = new Panel();
        this.digitalIOPanels = new Panel();
        this.onOffButton = new OnOffButton();
        this.SuspendLayout();
        this.digitalIOButtonPanel.Location = new Point(0, 0);
        this.digitalIOButtonPanel.Size = new Size(24, 8);
        this.digitalIOPanels.Location = new Point(0, 0);
        this.digitalIOPanels.Size = new Size(150, 8);
        this.onOffButton.Location = new Point(40, 14);
        this.onOffButton.Size = new Size(80, 24);
        this.Controls.Add(this.onOffButton);
        this.Controls.Add(this.digitalIOPanels);
        this.Controls.Add(this.digitalIOButtonPanel);
        this.Name = "SectionDivider";
        this.Size = new Size(150, 44);
        this.ResumeLayout(false);
    }
}
