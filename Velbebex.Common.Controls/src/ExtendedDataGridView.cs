/*
 * A DataGridView with a fixed compact look that paints Color values as small swatches, draws its
 * own flat headers, and lays separate scroller controls over its native scroll bars. The native
 * bars remain the reference: on resize, scroll, sort, row or column changes and visibility changes
 * of the native bars, Refresh3DS and RefreshButtons copy their size, position and value onto the
 * overlays, while the overlays' ScrollChanged handlers turn an overlay value back into a first
 * displayed row or column. A corner panel covers the native vertical bar strip while that bar
 * shows. With auto fit height on, the grid resizes to its rows and the vertical overlay and corner
 * stay hidden. Cell editing starts only from a click on a non read-only cell, through a flag
 * shared by the click and edit overrides.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

/// <summary>
/// DataGridView permettant le rendu des couleurs dans ses cellules
/// </summary>
public class ExtendedDataGridView : DataGridView
{
    #region Constructor

    /// <summary>
    /// Constructeur
    /// </summary>
    public ExtendedDataGridView()
    {
        // Double buffering reduces flicker from the custom header and swatch painting done in the
        // CellPainting handler.
        DoubleBuffered = true;
        // On modifie des paramètres graphiques
        AllowUserToResizeColumns = false;
        AllowUserToAddRows = false;
        AllowUserToDeleteRows = false;
        AllowUserToResizeRows = false;
        AllowUserToOrderColumns = false;

        // Body cells use a smaller font than the default, matching the 13 pixel header height and
        // 15 pixel row header width set below.
        DefaultCellStyle.Font = new Font("Tahoma", 6.5f);

        BorderStyle = BorderStyle.None;
        ShowCellToolTips = false;
        ShowCellErrors = false;
        ShowEditingIcon = false;
        ShowRowErrors = false;
        MultiSelect = false;
        SelectionMode = DataGridViewSelectionMode.CellSelect;

        RowHeadersWidth = 15;
        RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.DisableResizing;
        RowHeadersBorderStyle = DataGridViewHeaderBorderStyle.None;
        RowHeadersDefaultCellStyle.BackColor = SystemColors.ControlDark;

        AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.None;

        ColumnHeadersVisible = true;
        AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
        ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
        ColumnHeadersHeight = 13;
        ColumnHeadersDefaultCellStyle.Font = new Font("Tahoma", 6f);
        ColumnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.TopLeft;
        ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.None;
        ColumnHeadersDefaultCellStyle.BackColor = SystemColors.ControlDark;
        ColumnHeadersDefaultCellStyle.ForeColor = Color.White;

        ScrollBars = ScrollBars.Both;

        // The overlay scrollers start hidden; RefreshButtons and Refresh3DS show them only while
        // the matching native bar is visible.
        m_downButton = new VerticalScrollBar();
        m_downButton.Visible = false;
        Controls.Add(m_downButton);

        m_rightButton = new HorizontalScroller();
        m_rightButton.Visible = false;
        Controls.Add(m_rightButton);

        // The corner panel uses the same dark color as the headers so that it blends with them
        // when it covers the native vertical bar.
        m_corner = new Panel();
        m_corner.BackColor = SystemColors.ControlDark;
        m_corner.BorderStyle = BorderStyle.None;
        m_corner.Visible = true;
        Controls.Add(m_corner);

        m_autoAdjustSize = false;

        // Visibility and location changes of each native bar go to one handler, so the overlay
        // follows the bar whether it appears, disappears or moves.
        CellPainting += new DataGridViewCellPaintingEventHandler(DataGridViewColorSelector_CellPainting);
        VerticalScrollBar.VisibleChanged += new EventHandler(VScrollBar_VisibleChanged);
        VerticalScrollBar.LocationChanged += new EventHandler(VScrollBar_VisibleChanged);
        HorizontalScrollBar.VisibleChanged += new EventHandler(HScrollBar_VisibleChanged);
        HorizontalScrollBar.LocationChanged += new EventHandler(HScrollBar_VisibleChanged);
        m_downButton.ScrollChanged += new ScrollEventHandler(m_downButton_ScrollChanged);
        m_rightButton.ScrollChanged += new ScrollEventHandler(m_rightButton_ScrollChanged);

        // Both refreshes run once so the overlays match the initial state of the native bars
        // before the first layout event.
        RefreshButtons();
        Refresh3DS();

        // Backup des couleurs de sélection
        m_cellSelectionBackColor = DefaultCellStyle.SelectionBackColor;
        // The unfocused selection color averages the selection and cell background, then darkens
        // it by dividing the sum by 2.5 instead of 2; for instance (0,120,215) with white
        // (255,255,255) gives (102,150,188). Each channel is at most 510 / 2.5 = 204, so it stays
        // in range.
        m_cellSelectionBackColor2 = Color.FromArgb(
            (int)((m_cellSelectionBackColor.R + DefaultCellStyle.BackColor.R) / 2.5),
            (int)((m_cellSelectionBackColor.G + DefaultCellStyle.BackColor.G) / 2.5),
            (int)((m_cellSelectionBackColor.B + DefaultCellStyle.BackColor.B) / 2.5));
        DefaultCellStyle.SelectionBackColor = this.Focused ? m_cellSelectionBackColor : m_cellSelectionBackColor2;
    }
    #endregion

    #region Events handlers

    protected override void OnScroll(ScrollEventArgs e)
    {
        // The overlay handlers are detached while the overlays are resynced, so any ScrollChanged
        // raised by setting their values here reaches neither handler and cannot set the first
        // displayed row or column again.
        m_downButton.ScrollChanged -= new ScrollEventHandler(m_downButton_ScrollChanged);
        m_rightButton.ScrollChanged -= new ScrollEventHandler(m_rightButton_ScrollChanged);

        Refresh3DS();
        RefreshButtons();

        m_downButton.ScrollChanged += new ScrollEventHandler(m_downButton_ScrollChanged);
        m_rightButton.ScrollChanged += new ScrollEventHandler(m_rightButton_ScrollChanged);
        base.OnScroll(e);
    }

    protected override void Dispose(bool disposing)
    {
        // Releases the subscriptions made in the constructor before the base class disposes the
        // grid and its child controls.
        VerticalScrollBar.VisibleChanged -= new EventHandler(VScrollBar_VisibleChanged);
        HorizontalScrollBar.VisibleChanged -= new EventHandler(HScrollBar_VisibleChanged);
        m_downButton.ScrollChanged -= new ScrollEventHandler(m_downButton_ScrollChanged);
        m_rightButton.ScrollChanged -= new ScrollEventHandler(m_rightButton_ScrollChanged);
        base.Dispose(disposing);
    }


    /// <summary>
    /// Swaps to the paler selection color so the selected cell looks inactive while another control
    /// has focus.
    /// </summary>
    protected override void OnLostFocus(EventArgs e)
    {
        DefaultCellStyle.SelectionBackColor = m_cellSelectionBackColor2;
        base.OnLostFocus(e);
    }

    protected override void OnGotFocus(EventArgs e)
    {
        DefaultCellStyle.SelectionBackColor = m_cellSelectionBackColor;
        base.OnGotFocus(e);
    }

    protected override void OnCellMouseClick(DataGridViewCellMouseEventArgs e)
    {
        // Clicks on row or column headers have no cell to inspect, so they skip the edit logic.
        if (e.RowIndex == -1 || e.ColumnIndex == -1)
        {
            base.OnCellMouseClick(e);
            return;
        }
        // This is set before the base call so OnCellBeginEdit, whether it runs inside the base
        // call or from BeginEdit below, sees whether this cell may be edited. Clicks on headers
        // reach the base handler above and start no edit.
        m_allowCreateCurrentCell = !this[e.ColumnIndex, e.RowIndex].ReadOnly;
        base.OnCellMouseClick(e);
        if (m_allowCreateCurrentCell)
        {
            // Passing true selects the whole cell content, so a single click opens an editable
            // cell ready to type over.
            BeginEdit(true);
        }
    }

    protected override void OnCellBeginEdit(DataGridViewCellCancelEventArgs e)
    {
        base.OnCellBeginEdit(e);
        // Cancels every edit start that was not preceded by a click on an editable cell; the flag
        // is cleared on end of edit and on leaving a cell, so keyboard or later edit starts on the
        // same cell are refused too.
        e.Cancel = !m_allowCreateCurrentCell;
    }

    protected override void OnCellEndEdit(DataGridViewCellEventArgs e)
    {
        m_allowCreateCurrentCell = false;
        base.OnCellEndEdit(e);
    }

    protected override void OnCellLeave(DataGridViewCellEventArgs e)
    {
        m_allowCreateCurrentCell = false;
        base.OnCellLeave(e);
    }
    #endregion

    #region Properties
    /// <summary>
    /// Obtient la valeur indiquant si la grille ajuste sa taille en hauteur automatiquement en fonction de celles des lignes.
    /// </summary>
    public bool GetAutoFitHeight()
    {
        // The flag is read by RefreshHeight and RefreshButtons.
        return m_autoAdjustSize;
    }

    /// <summary>
    /// Définit la valeur indiquant si la grille ajuste sa taille en hauteur automatiquement en fonction de celles des lignes.
    /// </summary>
    public void SetAutoFitHeight(bool value)
    {
        // Setting the flag changes nothing at once; the height and overlays follow at the next row
        // change, resize or scroll that calls RefreshHeight or RefreshButtons.
        m_autoAdjustSize = value;
    }

    /// <summary>
    /// Récupère le bouton vertical
    /// </summary>
    public VerticalScrollBar GetVerticalScroller()
    {
        // Returns the overlay instance itself, so callers can change its look or subscribe to its
        // events.
        return m_downButton;
    }

    /// <summary>
    /// Récupère le bouton horizontal
    /// </summary>
    public HorizontalScroller GetHorizontalScroller()
    {
        return m_rightButton;
    }
    #endregion

    #region Private methods

    /// <summary>
    /// Overlay sizes and positions derive from the grid size and the native bar positions, so both
    /// are refreshed after the base layout.
    /// </summary>
    protected override void OnResize(EventArgs e)
    {
        base.OnResize(e);

        RefreshButtons();
        Refresh3DS();
    }

    private void VScrollBar_VisibleChanged(object sender, EventArgs e)
    {
        RefreshButtons();
    }

    private void HScrollBar_VisibleChanged(object sender, EventArgs e)
    {
        Refresh3DS();
    }

    /// <summary>
    /// Row changes alter the total row height, which feeds both the auto fit height and the
    /// vertical overlay range.
    /// </summary>
    protected override void OnRowsAdded(DataGridViewRowsAddedEventArgs e)
    {
        base.OnRowsAdded(e);
        RefreshHeight();
    }

    protected override void OnRowsRemoved(DataGridViewRowsRemovedEventArgs e)
    {
        base.OnRowsRemoved(e);
        RefreshHeight();
        // When the removed block reached the end of the list in full row mode, the new last row is
        // selected; for instance with 5 rows, removing index 4 with count 1 leaves 4 rows and 4 +
        // 1 >= 4 selects row 3.
        if (e.RowIndex + e.RowCount >= Rows.Count && Rows.Count > 0 && SelectionMode == DataGridViewSelectionMode.FullRowSelect)
        {
            this.SetSelectedRowCore(this.Rows.Count - 1, true);
        }
    }

    /// <summary>
    /// Column changes alter the total column width that sets the horizontal overlay range.
    /// </summary>
    protected override void OnColumnAdded(DataGridViewColumnEventArgs e)
    {
        base.OnColumnAdded(e);
        Refresh3DS();
    }

    protected override void OnColumnRemoved(DataGridViewColumnEventArgs e)
    {
        base.OnColumnRemoved(e);
        Refresh3DS();
    }

    /// <summary>
    /// Re-syncs the vertical overlay's range and value with the native bar once rows have been
    /// reordered.
    /// </summary>
    protected override void OnSorted(EventArgs e)
    {
        base.OnSorted(e);
        RefreshButtons();
    }

    private void DataGridViewColorSelector_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
    {
        // A Color value is drawn as a centered 6 by 6 black square with the color filling its
        // inner 4 by 4; for a 20 by 10 cell at (0,0) the square starts at (7,2).
        if (e.Value is Color) // Peinture de la cellule contenant un Color
        {
            e.Graphics.FillRectangle(SystemBrushes.ControlDark, e.CellBounds);
            var cadre = new Rectangle(e.CellBounds.X + (e.CellBounds.Width - 6) / 2, e.CellBounds.Y + (e.CellBounds.Height - 6) / 2, 6, 6);
            e.Graphics.FillRectangle(Brushes.Black, cadre);
            cadre.Inflate(-1, -1);
            using (var b = new SolidBrush((Color)e.Value))
            {
                e.Graphics.FillRectangle(b, cadre);
            }
            e.Handled = true;
        }
        else if (e.RowIndex == -1 && e.ColumnIndex < ColumnCount - 1 && e.ColumnIndex > -1)
        {
            e.Graphics.FillRectangle(SystemBrushes.ControlDark, e.CellBounds);
            e.PaintContent(e.CellBounds);
            e.Graphics.DrawLine(Pens.White, e.CellBounds.Right - 1, e.CellBounds.Top + 1, e.CellBounds.Right - 1, e.CellBounds.Bottom - 2);
            e.Handled = true;
        }
        else if (e.RowIndex == -1 || e.ColumnIndex == -1)
        {
            e.Graphics.FillRectangle(SystemBrushes.ControlDark, e.CellBounds);
            e.PaintContent(e.CellBounds);
            e.Handled = true;
        }
    }

    private void RefreshHeight()
    {
        if (m_autoAdjustSize)
        {
            // The target height is the sum of all row heights plus the header height; three rows
            // of 22 pixels with 13 pixel headers give 79.
            int newHeight = RowsHeight + ColumnHeadersHeight;

            if (Height != newHeight)
            {
                Height = newHeight;
            }
        }
        RefreshButtons();
    }

    private int RowsHeight
    {
        get
        {
            // Adds the Height of every row in Rows, hidden ones included.
            int height = 0;
            if (RowCount > 0)
            {
                foreach (DataGridViewRow row in Rows)
                {
                    height += row.Height;
                }
            }
            return height;
        }
    }

    private int ColumnsWidth
    {
        get
        {
            // Adds the Width of every column, hidden ones included; this total is the horizontal
            // overlay maximum.
            int width = 0;
            if (ColumnCount > 0)
            {
                foreach (DataGridViewColumn col in Columns)
                {
                    width += col.Width;
                }
            }
            return width;
        }
    }

    private void Refresh3DS()
    {
        // Boutons à placer en fonction de ceux masqués par la suite
        SuspendLayout();
        if (HorizontalScrollBar.Visible)
        {
            // The horizontal overlay takes the native bar's bounds and works in pixels: 4 columns
            // totaling 400 pixels give a maximum of 400, a small change of 100 and a large change
            // of 300.
            m_rightButton.Width = HorizontalScrollBar.Width;
            m_rightButton.MinimumSize = new Size(0, HorizontalScrollBar.Height);
            m_rightButton.Height = HorizontalScrollBar.Height;
            m_rightButton.Location = HorizontalScrollBar.Location;
            m_rightButton.Maximum = ColumnsWidth;
            m_rightButton.Minimum = 0;
            m_rightButton.SmallChange = ColumnCount > 0 ? m_rightButton.Maximum / ColumnCount : 1;
            m_rightButton.LargeChange = 3 * m_rightButton.SmallChange;
            m_rightButton.Value = HorizontalScrollBar.Value;
            m_rightButton.BringToFront();
        }
        // Mise à jour des tailles des Boutons.
        bool oldState = m_rightButton.Visible;
        m_rightButton.Visible = HorizontalScrollBar.Visible;
        // When the horizontal overlay appears or disappears, the vertical overlay is shortened or
        // lengthened by its height.
        if (oldState != m_rightButton.Visible && m_downButton.Visible)
        {
            m_downButton.Height = Height - ColumnHeadersHeight - (m_rightButton.Visible ? m_rightButton.Height : 0);
        }
        ResumeLayout();
    }

    private void m_rightButton_ScrollChanged(object sender, ScrollEventArgs e)
    {
        // Finds the first column whose starting offset is at least the overlay value; with widths
        // 50, 80 and 60 and a value of 100, the sums are 0, 50 and 130, so index 2 is chosen.
        int value = 0, newValue = 0;
        for (; value < ColumnCount; value++)
        {
            if (newValue >= m_rightButton.Value)
            {
                break;
            }
            newValue += Columns[value].Width;
        }

        // Hidden columns cannot be the first displayed column, so the search moves on to the next
        // visible one.
        while (value < Columns.Count && !Columns[value].Visible)
        {
            value++;
        }

        if (value < ColumnCount)
        {
            FirstDisplayedScrollingColumnIndex = value;
        }
    }

    private void RefreshButtons()
    {
        // The overlays are laid out only when the grid does not fit its height to its rows;
        // otherwise the vertical overlay and the corner are hidden below.
        if (!m_autoAdjustSize) // Si on ajuste aux tailles, on doit gérer automatiquement ces tailles.
        {
            SuspendLayout();
            // Boutons à placer en fonction de ceux masqués par la suite
            if (VerticalScrollBar.Visible)
            {
                // The corner panel covers the native vertical bar over the full grid height, and
                // the overlay is then placed over it below the column headers.
                m_corner.Left = VerticalScrollBar.Left;
                m_corner.Top = 0;
                m_corner.Height = Height;
                m_corner.Width = VerticalScrollBar.Width;

                m_downButton.MinimumSize = new Size(VerticalScrollBar.Width, 0);
                m_downButton.Width = VerticalScrollBar.Width;
                m_downButton.Location = new Point(Width - m_downButton.Width, ColumnHeadersVisible ? ColumnHeadersHeight : 0);
                m_downButton.Height = Height - (ColumnHeadersVisible ? ColumnHeadersHeight : 0) - (m_rightButton.Visible ? m_rightButton.Height : 0);
                // The maximum is the row height not covered by the overlay once two overlay widths
                // are kept back; 500 pixels of rows, a 200 pixel overlay and a 17 pixel width give
                // 500 - 166 = 334, and it never goes below 0.
                m_downButton.Maximum = Math.Max(this.RowsHeight - (m_downButton.Height - 2 * m_downButton.Width), 0);
                m_downButton.Minimum = 0;
                // The small change is the average row height, and a large change is three of them.
                m_downButton.SmallChange = RowCount > 0 ? this.RowsHeight / RowCount : 1;
                m_downButton.LargeChange = 3 * m_downButton.SmallChange;
                m_downButton.Value = VerticalScrollBar.Value;
            }
            // The panel is hidden while the z order changes, then shown again with the native
            // bar's visibility, with the overlay kept above it.
            m_corner.Visible = false;
            m_corner.BringToFront();
            m_downButton.BringToFront();
            // Mise à jour des tailles des Boutons.
            bool oldState = m_downButton.Visible;
            m_downButton.Visible = VerticalScrollBar.Visible;
            // When the vertical overlay appears or disappears, the horizontal overlay is narrowed
            // or widened by its width.
            if (m_downButton.Visible != oldState && m_rightButton.Visible)
            {
                m_rightButton.Width = Width - (m_downButton.Visible ? m_downButton.Width : 0);
            }
            m_corner.Visible = VerticalScrollBar.Visible;
            ResumeLayout();
            return;
        }
        m_downButton.Visible = false;
        m_corner.Visible = false;
    }


    private void m_downButton_ScrollChanged(object sender, ScrollEventArgs e)
    {

        // Uses the same offset walk as the column handler, summing row heights until the sum
        // reaches the overlay value.
        int value = 0, newValue = 0;
        for (; value < RowCount; value++)
        {
            if (newValue >= m_downButton.Value)
            {
                break;
            }
            newValue += Rows[value].Height;
        }
        while (value < Rows.Count && !Rows[value].Visible)
        {
            value++;
        }
        // Clamps to the last row; with no rows the index becomes -1 and is still assigned below.
        if (value >= this.Rows.Count)
        {
            value = Rows.Count - 1;
        }
        if (value < 0 || Rows[value].Visible)
        {
            FirstDisplayedScrollingRowIndex = value;
        }
    }

    #endregion

    #region Attributes
    /// <summary>
    /// Panel placed over the native vertical scroll bar strip, under the vertical overlay.
    /// </summary>
    private Panel m_corner;
    private VerticalScrollBar m_downButton;
    private HorizontalScroller m_rightButton;
    private readonly Color m_cellSelectionBackColor;
    private readonly Color m_cellSelectionBackColor2;
    /// <summary>
    /// Set from the clicked cell's ReadOnly state and cleared on end of edit or cell leave;
    /// OnCellBeginEdit cancels edits while it is false.
    /// </summary>
    private bool m_allowCreateCurrentCell; // Permet de gérer l'appel à BeginEdit
    /// <summary>
    /// When true, RefreshHeight sets the grid height to its rows plus headers and RefreshButtons
    /// keeps the vertical overlay and corner hidden.
    /// </summary>
    private bool m_autoAdjustSize;
    #endregion

}
