/*
 * Draws a two-state push button inside a grid cell, and a mouse click toggles that state. Mouse
 * enter, leave, down and up only set the hot and pressed flags and ask the grid to repaint the
 * cell, and Paint turns those flags into a button state. Click or Space raises CheckChanged with
 * the new value and, when the grid's current column is a CheckBoxColumn, passes the value to that
 * column before repainting.
 */
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

public class ToggleButtonCell : DataGridViewButtonCell
{
    private bool isChecked;
    private System.Drawing.Image image;
    private string text;
    private bool showText;
    private bool isHot;
    private bool isPressed;

    // EVENTS

    // each time the state of the switch changes
    public event ChangeHandler2<bool> CheckChanged;

    // PROPERTIES

    public bool Checked
    {
        // Setting Checked from code only repaints, and raises no CheckChanged; only click and
        // Space raise it.
        get => isChecked;
        set
        {
            isChecked = value;

            // A cell not yet added to a grid has no DataGridView, so the repaint is skipped and
            // the value shows at the next paint.
            if (DataGridView != null)
            {
                DataGridView.InvalidateCell(this);
            }
        }
    }

    public void SetContent(string text, System.Drawing.Image image)
    {
        this.text = text;
        this.image = image;

        if (DataGridView != null)
        {
            DataGridView.InvalidateCell(this);
        }
    }

    /// <summary>
    /// Write-only: when true, Paint draws the stored text, and when false it draws the stored image
    /// with an empty caption.
    /// </summary>
    public bool ShowText
    {
        set => showText = value;
    }

    // METHODS

    protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex, DataGridViewElementStates dataGridViewElementState, object value, object formattedValue, string errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
    {
        graphics.FillRectangle(Brushes.White, cellBounds);
        // Moves the top and left edges out by one pixel and keeps the right and bottom edges, e.g.
        // (10,20,50,30) becomes (9,19,51,31), both ending at x 60, y 50.
        cellBounds = new Rectangle(cellBounds.Left - 1, cellBounds.Top - 1, cellBounds.Width + 1, cellBounds.Height + 1);

        PushButtonState state = ((this.isHot) ? PushButtonState.Hot : PushButtonState.Normal);

        // Pressed overrides hot, so a held button under the pointer draws as pressed.
        if (this.isPressed)
        {
            state = PushButtonState.Pressed;
        }

        if (showText)
        {
            CellButtonPainter.a(graphics, cellBounds, text, 0, isChecked, state);
        }
        else
        {
            CellButtonPainter.a(graphics, cellBounds, string.Empty, image, isChecked, state);
        }
    }

    protected override void OnMouseEnter(int rowIndex)
    {
        base.OnMouseEnter(rowIndex);

        this.isHot = true;

        if (DataGridView != null)
        {
            DataGridView.InvalidateCell(this);
        }
    }

    protected override void OnMouseLeave(int rowIndex)
    {
        base.OnMouseLeave(rowIndex);

        this.isHot = false;

        if (DataGridView != null)
        {
            DataGridView.InvalidateCell(this);
        }
    }

    protected override void OnMouseDown(DataGridViewCellMouseEventArgs e)
    {
        base.OnMouseDown(e);

        this.isPressed = true;

        if (DataGridView != null)
        {
            DataGridView.InvalidateCell(this);
        }
    }

    protected override void OnMouseUp(DataGridViewCellMouseEventArgs e)
    {
        base.OnMouseUp(e);

        this.isPressed = false;

        if (DataGridView != null)
        {
            DataGridView.InvalidateCell(this);
        }
    }

    protected override void OnMouseClick(DataGridViewCellMouseEventArgs e)
    {
        isChecked = !isChecked;

        if (CheckChanged != null)
        {
            CheckChanged(isChecked);
        }

        // The column checked here is the column of the grid's current cell, which need not be this
        // cell's column.
        if (DataGridView != null && DataGridView.CurrentCell != null)
        {
            if (DataGridView.Columns[DataGridView.CurrentCell.ColumnIndex] is CheckBoxColumn column)
            {
                column.a(isChecked);
            }

            DataGridView.InvalidateCell(this);
        }

        // The base handler runs only after the state, the event and the column update.
        base.OnMouseClick(e);
    }

    protected override void OnKeyUp(System.Windows.Forms.KeyEventArgs e, int rowIndex)
    {
        base.OnKeyUp(e, rowIndex);

        if (e.KeyCode == Keys.Space)
        {
            // Space always sets the state to checked instead of toggling it, so on a checked cell
            // the state stays checked and CheckChanged is still raised.
            isChecked = true;

            if (CheckChanged != null)
            {
                CheckChanged(isChecked);
            }

            if (DataGridView != null && DataGridView.CurrentCell != null)
            {
                if (DataGridView.Columns[DataGridView.CurrentCell.ColumnIndex] is CheckBoxColumn column)
                {
                    column.a(isChecked);
                }

                DataGridView.InvalidateCell(this);
            }
        }
    }
}
