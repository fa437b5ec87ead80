/*
 * Draws a small explanatory picture beside the offset controls: a shaded band between the vertical
 * centres of the minus and plus buttons, and a square pulse that crosses the band twice. The
 * constructor creates a WaveformHandle over the offset panel, value label and both buttons, and
 * attaches tooltip titles and texts from resources.
 */
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Velbebex.GarraRio.Properties;

internal partial class WaveformDiagram : UserControl
{
    #region Fields

    private IContainer components;

    #endregion
    #region Constructors

    public WaveformDiagram()
    {
        InitializeComponent();
        pnlDrawLines.Paint += PnlDrawLinesPaint;

        waveformHandle = new WaveformHandle(pnlOffset, lblOffsetValue, btnPlus, btnMinus);

        toolTip.SetToolTipTitle(btnMinus, Resources.MinusButtonToolTipTitle);
        toolTip.SetToolTip(btnMinus, Resources.MinusButtonToolTip);
        toolTip.SetToolTipTitle(btnPlus, Resources.PlusButtonToolTipTitle);
        toolTip.SetToolTip(btnPlus, Resources.PlusButtonToolTip);
        toolTip.SetToolTipTitle(lblOffsetValue, Resources.OffsetValueToolTipTitle);
        toolTip.SetToolTip(lblOffsetValue, Resources.OffsetValueToolTip);
        toolTip.SetToolTipTitle(pnlOffset, Resources.OffsetPanelToolTipTitle);
        toolTip.SetToolTip(pnlOffset, Resources.OffsetPanelToolTip);
    }

    #endregion
    #region Methods

    private void PnlDrawLinesPaint(object sender, PaintEventArgs e)
    {

        // The band's two lines sit at the vertical centres of btnMinus and btnPlus; the fill
        // height is positive only when btnPlus lies below btnMinus.
        Point locationPosition = btnMinus.Location;
        int positionYAnchor = locationPosition.Y + btnMinus.Height / 2;
        Point location = btnPlus.Location;
        int positionDataAnchor = location.Y + btnPlus.Height / 2;
        int controlLeft = 10;
        // Drawing spans from x 10 to 10 pixels left of the minus button, and the pulse edges sit
        // at one and two thirds of that span. Example: a right end of 310 puts the edges at x 110
        // and 210.
        int controlRight = btnMinus.Location.X - 10;
        int controlMiddleFirst = 10 + (controlRight - controlLeft) / 3;
        int controlMiddleSecond = 10 + 2 * (controlRight - controlLeft) / 3;
        e.Graphics.FillRectangle(new HatchBrush(HatchStyle.Percent90, Color.LightYellow), controlLeft, positionYAnchor, controlRight - controlLeft, positionDataAnchor - positionYAnchor);
        e.Graphics.DrawLine(Pens.Orange, controlLeft, positionYAnchor, controlRight, positionYAnchor);
        e.Graphics.DrawLine(Pens.Orange, controlLeft, positionDataAnchor, controlRight, positionDataAnchor);
        // The pulse runs 10 pixels beyond the band on both sides, so each edge crosses it fully.
        e.Graphics.DrawLine(Pens.Black, controlLeft + 10, positionDataAnchor + 10, controlMiddleFirst, positionDataAnchor + 10);
        e.Graphics.DrawLine(Pens.Black, controlMiddleFirst, positionDataAnchor + 10, controlMiddleFirst, positionYAnchor - 10);
        e.Graphics.DrawLine(Pens.Black, controlMiddleFirst, positionYAnchor - 10, controlMiddleSecond, positionYAnchor - 10);
        e.Graphics.DrawLine(Pens.Black, controlMiddleSecond, positionYAnchor - 10, controlMiddleSecond, positionDataAnchor + 10);
        e.Graphics.DrawLine(Pens.Black, controlMiddleSecond, positionDataAnchor + 10, controlRight - 10, positionDataAnchor + 10);
        
        // Green 7-pixel squares centred where the first edge meets the plus line and the second
        // edge meets the minus line.
        e.Graphics.FillRectangle(Brushes.LightGreen, controlMiddleFirst - 3, positionDataAnchor - 3, 7, 7);
        e.Graphics.FillRectangle(Brushes.LightGreen, controlMiddleSecond - 3, positionYAnchor - 3, 7, 7);
        e.Graphics.DrawRectangle(Pens.Green, controlMiddleFirst - 3, positionDataAnchor - 3, 7, 7);
        e.Graphics.DrawRectangle(Pens.Green, controlMiddleSecond - 3, positionYAnchor - 3, 7, 7);
        
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    #endregion
}
