using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Velbebex.GarraRio.Properties;

internal partial class MeasurementScaleDialog : DialogBase
{
    /// <summary>
    /// Represents a single cell in the lookup table.
    /// </summary>
    private partial class LookupEntry
    {
        /// <summary>
        /// Creates a new LUT element with no values assigned to it.
        /// </summary>
        public LookupEntry()
        {
            // A cell made this way counts as empty in both columns; the grid shows blanks until a
            // value is set.
            isValidInput = false;
            isValidScaled = false;
        }

        /// <summary>
        /// Creates a new LUT element with the specified scaled value at the
        /// specified unscaled value.
        /// </summary>
        /// <param name="input">The unscaled value this scaled value represents.</param>
        /// <param name="scaled">The scaled value this element represents.</param>
        public LookupEntry(decimal input, decimal scaled)
        {
            this.input = input;
            this.scaled = scaled;

            // Values passed in are taken as entered, so rows loaded from the config start
            // complete.
            isValidInput = true;
            isValidScaled = true;
        }

        /// <summary>
        /// The scaled value this LUT element represents.
        /// </summary>
        public decimal Scaled
        {
            [DebuggerStepThrough]
            get => scaled;

            [DebuggerStepThrough]
            set
            {
                scaled = value;

                // Setting a value, even zero, marks it as entered; nothing clears the flag again.
                isValidScaled = true;
            }
        }

        /// <summary>
        /// The unscaled value that this LUT element represents.
        /// </summary>
        public decimal Input
        {
            [DebuggerStepThrough]
            get => input;

            [DebuggerStepThrough]
            set
            {
                input = value;

                isValidInput = true;
            }
        }


        /// <summary>
        /// A row is only complete once both the unscaled and scaled values have been entered.
        /// </summary>
        public bool IsComplete => isValidInput && isValidScaled;
    }


    /// <summary>
    /// Remembers which cell was right-clicked so the context menu can act on its row.
    /// </summary>
    private void lutGrid_MouseDown(object sender, MouseEventArgs e)
    {
        if (e.Button == MouseButtons.Right)
        {
            DataGridView.HitTestInfo hit = lutGrid.HitTest(e.X, e.Y);
            if (hit.Type == DataGridViewHitTestType.Cell)
            {
                // X is the column and Y the row; a Y of -1 means no row was clicked, and the menu
                // handler resets it to that after each use.
                contextCell = new Point(hit.ColumnIndex, hit.RowIndex);
            }
        }
    }


    /// <summary>
    /// Adds, inserts or removes a row, depending on the context menu item chosen.
    /// </summary>
    private void contextMenu_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
    {
        ContextMenuStrip menu = (ContextMenuStrip)sender;
        // The column is looked up by name so the handler keeps working if columns are reordered.
        int inputColumn = lutGrid.Columns["Input"].Index;

        switch (menu.Items.IndexOf(e.ClickedItem))
        {
            // Menu items are matched by position, so reordering the menu changes which case runs.
            case 0:
                // Add a row at the end.
                lut.Add(new LookupEntry());
                lutGrid.ClearSelection();
                // The new row is last, so its index is Count - 1; editing starts at once in its
                // input cell.
                lutGrid[inputColumn, lut.Count - 1].Selected = true;
                lutGrid.BeginEdit(true);
                break;

            case 1:
                // Insert a row above the clicked one.
                if (contextCell.Y >= 0)
                {
                    lut.Insert(contextCell.Y, new LookupEntry());
                    lutGrid.ClearSelection();
                    lutGrid[inputColumn, contextCell.Y].Selected = true;
                    lutGrid.BeginEdit(true);
                }
                break;

            case 2:
                // Insert a row below the clicked one.
                if (contextCell.Y >= 0 && contextCell.Y + 1 < lut.Count)
                {
                    lut.Insert(contextCell.Y + 1, new LookupEntry());
                    lutGrid.ClearSelection();
                    lutGrid[inputColumn, contextCell.Y + 1].Selected = true;
                    lutGrid.BeginEdit(true);
                }
                break;

            case 3:
                // Delete the clicked row.
                if (contextCell.Y >= 0 && contextCell.Y < lut.Count)
                {
                    // Selection is cleared before removal so no selected cell points past the
                    // shrunken list.
                    lutGrid.ClearSelection();
                    lut.RemoveAt(contextCell.Y);
                }
                break;
        }

        menu.Close();
        // Resetting the row stops a later click on empty space from reusing an old row.
        contextCell.Y = -1;
    }


    private void lutGrid_CellValueChanged(object sender, DataGridViewCellEventArgs e)
    {
        // Errors are rechecked on every edit because one changed value can alter the trend and the
        // marks on other rows.
        UpdateErrors();
        lutGrid.Invalidate();
        lutGrid.Refresh();
    }


    /// <summary>
    /// Shows a prompt in the empty row and blanks values that were never entered.
    /// </summary>
    private void lutGrid_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
    {
        // A null value or a row past the list is the grid's new-row line, which shows a prompt in
        // the input column.
        if (e.Value == null || e.RowIndex >= lut.Count)
        {
            if (e.ColumnIndex == lutGrid.Columns["Input"].Index)
            {
                e.Value = Resources.NewRowText;
                e.FormattingApplied = true;
            }
            return;
        }

        // Values never entered are shown blank rather than as zero, so an empty cell is not read
        // as 0.
        bool blankInput = e.ColumnIndex == lutGrid.Columns["Input"].Index && !lut[e.RowIndex].isValidInput;
        bool blankScaled = e.ColumnIndex == lutGrid.Columns["Scaled"].Index && !lut[e.RowIndex].isValidScaled;
        if (blankInput || blankScaled)
        {
            e.Value = "";
            e.FormattingApplied = true;
        }
    }


    /// <summary>
    /// Paints the marker columns and moves the error icon of cells in error.
    /// </summary>
    private void lutGrid_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
    {
        int leftColumn = lutGrid.Columns["Left"].Index;
        int rightColumn = lutGrid.Columns["Right"].Index;

        // Row -1 is the header, which keeps its normal painting.
        if ((e.ColumnIndex == leftColumn || e.ColumnIndex == rightColumn) && e.RowIndex > -1)
        {
            e.Handled = true;

            using (Brush background = new SolidBrush(lutGrid.BackColor))
            {
                e.Graphics.FillRectangle(background, e.CellBounds);
            }

            if (e.ColumnIndex == leftColumn)
            {
                using (Pen gridPen = new Pen(lutGrid.GridColor))
                {
                    // Only the left marker column draws its right edge, which divides it from the
                    // value columns.
                    e.Graphics.DrawLine(gridPen, e.CellBounds.Right - 1, e.CellBounds.Top, e.CellBounds.Right - 1, e.CellBounds.Bottom - 1);
                }
            }

            if (e.Value is ErrorType)
            {
                PaintImage(e.Graphics, (ErrorType)e.Value, e.CellBounds);
            }
        }

        if (!string.IsNullOrEmpty(e.ErrorText))
        {
            // The cell is painted without its error icon first, then the icon alone is drawn 18
            // pixels to the right.
            e.Paint(e.CellBounds, DataGridViewPaintParts.All & ~DataGridViewPaintParts.ErrorIcon);

            // The container keeps the shift from leaking into later painting with the same
            // Graphics.
            GraphicsContainer container = e.Graphics.BeginContainer();
            e.Graphics.TranslateTransform(18f, 0f);
            e.Paint(ClientRectangle, DataGridViewPaintParts.ErrorIcon);
            e.Graphics.EndContainer(container);

            e.Handled = true;
        }
    }


    /// <summary>
    /// Clears the error of a cell and restores its padding.
    /// </summary>
    private void lutGrid_CellEnter(object sender, DataGridViewCellEventArgs e)
    {
        // Entering a cell in error clears the error so the user can correct it.
        if (lutGrid[e.ColumnIndex, e.RowIndex].ErrorText != string.Empty)
        {
            DataGridViewCell cell = lutGrid[e.ColumnIndex, e.RowIndex];
            cell.ErrorText = string.Empty;
            // (-2, -2) matches no cell, since grid indices are never below -1.
            errorCell = new Point(-2, -2);
            // Tag holds the padding the cell had before the error changed it; it must be set
            // whenever an error is shown.
            cell.Style.Padding = (Padding)cell.Tag;

            if (errorBalloon != null)
            {
                errorBalloon.Hide();
                errorBalloon.Dispose();
                errorBalloon = null;
            }
        }
    }


    /// <summary>
    /// Shows the error balloon while the mouse is over the cell in error.
    /// </summary>
    private void lutGrid_CellMouseMove(object sender, DataGridViewCellMouseEventArgs e)
    {
        if (errorCell.X == e.ColumnIndex && errorCell.Y == e.RowIndex)
        {
            DataGridViewCell cell = lutGrid[e.ColumnIndex, e.RowIndex];
            if (cell.ErrorText != string.Empty)
            {
                // Show is only called once; later mouse moves just keep the balloon active.
                if (!errorBalloon.IsVisible())
                {
                    errorBalloon.Show("Error", cell.ErrorText, lutGrid);
                }
                errorBalloon.SetActive(true);
            }
        }
    }


    private void lutGrid_CellMouseLeave(object sender, DataGridViewCellEventArgs e)
    {
        if (errorCell.X == e.ColumnIndex && errorCell.Y == e.RowIndex && errorBalloon.IsVisible())
        {
            errorBalloon.Hide();
            errorBalloon.SetActive(false);
        }
    }


    /// <summary>
    /// Whether the table holds enough rows to be used.
    /// </summary>
    private bool HasEnoughRows()
    {
        // One row alone cannot define a scale.
        bool enough = lut.Count > 1;
        if (enough)
        {
            int last = lut.Count - 1;
            // With two rows, a last row that is wholly blank is the one just added, so only one
            // real row exists.
            if (lut.Count < 3 && !lut[last].isValidInput && !lut[last].isValidScaled)
            {
                enough = false;
            }
        }
        return enough;
    }


    /// <summary>
    /// Rounds a number down to a multiple of three.
    /// </summary>
    private static int RoundDown(int x)
    {
        // C# % keeps the sign of x, so negatives need their own branch: -4 % 3 is -1, and -4 - 3 -
        // (-1) gives -6.
        int xMod = x % 3;
        if (xMod != 0)
        {
            if (x > 0)
                x = x - xMod;
            else
                x = x - 3 - xMod;
        }
        return x;
    }
    private static int RoundUp(int x)
    {
        // For negatives, subtracting the negative remainder moves toward zero: -4 - (-1) gives -3.
        // Positive 4 gives 4 + 3 - 1 = 6.
        int xMod = x % 3;
        if (xMod != 0)
        {
            if (x > 0)
                x = x + 3 - xMod;
            else
                x = x - xMod;
        }
        return x;
    }
    private static bool Multiple(int x)
    {
        int xMod = x % 3;
        return xMod == 0;
    }

    /// <summary>
    /// Populates the look up table with values from the config.
    /// </summary>
    private void FillLUT()
    {
        lut.Clear();
        if (configLUT != null)
        {
            // Inputs and Scaled are read at the same index, so both must be at least as long as
            // Inputs.
            for (int i = 0; i < configLUT.Input.Length; i++)
            {
                lut.Add(new LookupEntry((decimal)configLUT.Input.GetValue(i), (decimal)configLUT.Scaled.GetValue(i)));
            }
        }
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            toolTip?.Dispose();
        }

        base.Dispose(disposing);
    }


    private static void ShowError(DataGridViewCell cell, ErrorType error, string errorText)
    {
        // None stores null so the marker column paints nothing for that row.
        cell.Value = (error == ErrorType.None) ? null : (object)error;
        cell.ToolTipText = errorText;
    }


    /// <summary>
    /// Works out whether the defined inputs mostly rise or mostly fall.
    /// </summary>
    /// <returns>The direction most steps between inputs take.</returns>
    private TrendDirection GetTrend()
    {
        int numGoodRows = 0;
        int numBadRows = 0;

        decimal prevValue = 0;
        bool prevDefined = false;
        for (int i = 0; i < lut.Count; i++)
        {
            // Rows without an input are skipped, so steps are counted between neighbouring defined
            // inputs.
            if (prevDefined && lut[i].isValidInput)
            {
                // Equal inputs count neither way. Inputs 1, 2, 3, 2 give two rising steps and one
                // falling, so the trend is increasing.
                if (prevValue < lut[i].Input)
                    numGoodRows++;
                else if (prevValue > lut[i].Input)
                    numBadRows++;
            }
            if (lut[i].isValidInput)
            {
                prevValue = lut[i].Input;
                prevDefined = lut[i].isValidInput;
            }
        }

        // A tie is taken as increasing; no steps at all gives None.
        if (numGoodRows + numBadRows == 0)
            return TrendDirection.None;
        else if (numGoodRows < numBadRows)
            return TrendDirection.Decreasing;
        else
            return TrendDirection.Increasing;
    }


    private void updateButton_Click(object sender, EventArgs e)
    {
        UpdateScaling();
    }


    protected override void OnHelpRequested(HelpEventArgs hevent)
    {
        base.OnHelpRequested(hevent);

        hevent.Handled = true;

        HelpService.ShowHelp(HelpNavigator.Topic, "LookupTableScalingDialog.htm");

        UiLog.Write("Lookup table dialog: Help requested");
    }


    /// <summary>
    /// Uses the input parameters to refer to one of the warning sybols and draws the warning symbol
    /// onto the base cell image.
    /// </summary>
    /// <param name="g">Device Context of the graphics image.</param>
    /// <param name="error">Name of the symbol image.</param>
    /// <param name="cellBounds">Cell Boundry rectangle.</param>
    private static void PaintImage(Graphics g, ErrorType error, Rectangle cellBounds)
    {
        bool isTurningPoint =
            error == ErrorType.TurningPointDownError ||
            error == ErrorType.TurningPointUpError ||
            error == ErrorType.TurningPointDownWarning ||
            error == ErrorType.TurningPointUpWarning;

        bool isRepetition =
            error == ErrorType.RepetitionError ||
            error == ErrorType.RepetitionWarning;

        // Every type not listed here is drawn with the general error image.
        if (!isTurningPoint && !isRepetition)
        {
            PaintErrorImage(g, cellBounds);
            return;
        }

        if (isRepetition)
        {
            bool isWarning = error == ErrorType.RepetitionWarning;
            PaintRepetitionImage(g, cellBounds, isWarning);
            return;
        }

        bool isDine = error == ErrorType.TurningPointUpError || error == ErrorType.TurningPointUpWarning;
        bool isWarningTurningPoint = error == ErrorType.TurningPointDownWarning || error == ErrorType.TurningPointUpWarning;
        PaintTurningPointImage(g, cellBounds, isWarningTurningPoint, isDine);
    }


    private static void PaintRepetitionImage(Graphics g, Rectangle cellBounds, bool isWarning)
    {
        int height = cellBounds.Height - 2;
        // The Y sum equals Y - Height/2 + 1, above the cell's top.
        Point pt = new Point(cellBounds.X + (cellBounds.Width - 4) / 2, cellBounds.Y + cellBounds.Height / 2 + 1 - cellBounds.Height);
        var brush = isWarning ? Brushes.Yellow : Brushes.Tomato;
        var r = new Rectangle(pt.X, pt.Y, 4, height);
        g.FillRectangle(brush, r);
        g.DrawRectangle(Pens.Black, r);
    }

    private static void PaintTurningPointImage(Graphics g, Rectangle cellBounds, bool isWarnTurningPoint, bool isDine)
    {
        int height = cellBounds.Height - 2;
        // 8 pixels are left for the arrow head; the bar takes the rest.
        int adHeight = height - 8;
        Point centre = new Point(cellBounds.X + (cellBounds.Width - 10) / 2, cellBounds.Y + cellBounds.Height / 2 + 1 - cellBounds.Height);
        int left = centre.X + 3;

        Point[] p;
        Rectangle rs;
        Rectangle rl;
        int t;
        if (isDine)
        {
            p = new Point[]{ new Point(centre.X, centre.Y + 8), new Point(centre.X + 5, centre.Y), new Point(centre.X + 10, centre.Y + 8) };
            t = centre.Y + 8;

            rs = new Rectangle(left, t, 4, adHeight);
            // The fill is one pixel narrower and shifted right so the black outline drawn later
            // stays visible.
            rl = rs;
            rl.X += 1;
            rl.Width -= 1;
        }
        else
        {
            // Here the head sits at the bottom, pointing down, and the bar runs above it.
            t = centre.Y + (height - 8);
            p = new Point[] { new Point(centre.X, t), new Point(centre.X + 5, centre.Y + height), new Point(centre.X + 10, t) };

            rs = new Rectangle(left, centre.Y, 4, adHeight);
            rl = rs;
            rl.X += 1;
            rl.Y += 1;
            rl.Width -= 1;
        }

        var brush = isWarnTurningPoint ? Brushes.Yellow : Brushes.Tomato;
        g.FillPolygon(brush, p);
        g.DrawPolygon(Pens.Black, p);
        g.DrawRectangle(Pens.Black, rs);
        g.FillRectangle(brush, rl);
    }
}
