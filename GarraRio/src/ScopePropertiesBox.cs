/*
 * A property panel that shows the sample interval, sample rate, sample count and
 * resolution-enhancement value as text in labels. Each setter writes a label only when the text
 * differs. The resolution row's caption and value labels are always shown or hidden together.
 * Caption labels call Label_Resize, which switches AutoSize off when the wrapped text would be too
 * tall.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

internal partial class ScopePropertiesBox : PropertiesBoxBase, IResEnhanceView
{

    public ScopePropertiesBox()
    {
        this.InitializeComponent();
    }

    #region Public Procedures and Functions

    public void SetSampleInterval(string interval)
    {
        // Skips the assignment when the text is unchanged, so an unchanged value triggers no Text
        // change on the label.
        if (this.sampleIntervalLbl.Text != interval)
        {
            this.sampleIntervalLbl.Text = interval;
        }
    }

    public void SetSampleRate(string rate)
    {
        if (this.sampleRateLbl.Text != rate)
        {
            this.sampleRateLbl.Text = rate;
        }
    }

    public void SetNumSamples(string samples)
    {
        if (this.numSamplesLbl.Text != samples)
        {
            this.numSamplesLbl.Text = samples;
        }
    }

    public void SetResEnhance(string resEnhance)
    {
        // Only the caption's visibility is checked, because both labels always change together.
        // Any call, even with an empty string, makes the row visible again after HideResEnhance.
        if (this.resEnhanceLabel.Visible == false)
        {
            this.resEnhanceLbl.Visible = true;
            this.resEnhanceLabel.Visible = true;
        }
        if (this.resEnhanceLbl.Text != resEnhance)
        {
            this.resEnhanceLbl.Text = resEnhance;
        }
    }

    public void HideResEnhance()
    {
        this.resEnhanceLbl.Visible = false;
        this.resEnhanceLabel.Visible = false;
    }

    #endregion

    #region IResEnhanceView Interface Procedures and Functions

    /// <summary>
    /// Explicit interface member that forwards to the control's own Visible property.
    /// </summary>
    bool IResEnhanceView.Visible
    {
        get { return base.Visible; }
        set { base.Visible = value; }
    }

    #endregion

    #region Private Procedures and Functions

    private void Label_Resize(object sender, System.EventArgs e)
    {
        System.Windows.Forms.Label label = sender as System.Windows.Forms.Label;
        if (label == null)
        {
            return;
        }
        using (System.Drawing.Graphics graphics = label.CreateGraphics())
        {
            System.Drawing.SizeF textSize = graphics.MeasureString(label.Text, label.Font, label.Width);
            // Example: PreferredHeight 13 gives a limit of 26. A measured height of 39 turns
            // AutoSize off, so the label keeps its size and AutoEllipsis cuts the text. A height
            // of 20 leaves AutoSize on.
            label.AutoSize = !(textSize.Height > label.PreferredHeight * 2);
        }
    }

    #endregion

}
