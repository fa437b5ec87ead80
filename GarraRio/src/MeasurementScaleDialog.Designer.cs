using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// The lookup table editor of the probe wizard's scaling step: rows of input and scaled values.
/// </summary>
internal partial class MeasurementScaleDialog
{
    private enum ErrorType
    {
        None,
        IncompleteError,
        TurningPointDownError,
        TurningPointUpError,
        TurningPointDownWarning,
        TurningPointUpWarning,
        RepetitionError,
        RepetitionWarning
    }

    private enum TrendDirection
    {
        None,
        Increasing,
        Decreasing
    }

    private partial class LookupEntry
    {
        private decimal input;
        private decimal scaled;
        public bool isValidInput;
        public bool isValidScaled;
    }

    /// <summary>
    /// A balloon tooltip telling the error of a cell.
    /// </summary>
    private sealed class ErrorBalloon : IDisposable
    {
        private readonly ToolTip tip = new ToolTip { IsBalloon = true, ToolTipIcon = ToolTipIcon.Error };
        private Control shownOn;

        public bool IsVisible()
        {
            return shownOn != null;
        }

        public void Show(string title, string text, Control control)
        {
            tip.ToolTipTitle = title;
            shownOn = control;
            tip.Show(text, control, control.PointToClient(Control.MousePosition));
        }

        public void SetActive(bool active)
        {
            tip.Active = active;
        }

        public void Hide()
        {
            if (shownOn != null)
            {
                tip.Hide(shownOn);
                shownOn = null;
            }
        }

        public void Dispose()
        {
            tip.Dispose();
        }
    }

    private readonly ScalingTable configLUT;
    private readonly BindingList<LookupEntry> lut = new BindingList<LookupEntry>();
    private DataGridView lutGrid;
    private ContextMenuStrip contextMenu;
    private Button updateButton;
    private ToolTip toolTip;
    private ErrorBalloon errorBalloon;
    private Point contextCell = new Point(-1, -1);
    private Point errorCell = new Point(-2, -2);
    private ScalingTable scaling;

    public MeasurementScaleDialog(WizardSequencer wizardData, ScalingTable table)
    {
        configLUT = table;
        InitializeComponent();
        FillLUT();
        lutGrid.DataSource = lut;
        UpdateErrors();
    }

    private void InitializeComponent()
    {
        lutGrid = new DataGridView();
        contextMenu = new ContextMenuStrip();
        updateButton = new Button();
        toolTip = new ToolTip();
        SuspendLayout();
        lutGrid.AutoGenerateColumns = false;
        lutGrid.Dock = DockStyle.Fill;
        lutGrid.RowHeadersVisible = false;
        lutGrid.Columns.Add(new DataGridViewTextBoxColumn { Name = "Left", Width = 16, ReadOnly = true });
        lutGrid.Columns.Add(new DataGridViewTextBoxColumn { Name = "Input", DataPropertyName = "Input", HeaderText = "Input" });
        lutGrid.Columns.Add(new DataGridViewTextBoxColumn { Name = "Scaled", DataPropertyName = "Scaled", HeaderText = "Scaled" });
        lutGrid.Columns.Add(new DataGridViewTextBoxColumn { Name = "Right", Width = 16, ReadOnly = true });
        lutGrid.ContextMenuStrip = contextMenu;
        lutGrid.MouseDown += lutGrid_MouseDown;
        lutGrid.CellValueChanged += lutGrid_CellValueChanged;
        lutGrid.CellFormatting += lutGrid_CellFormatting;
        lutGrid.CellPainting += lutGrid_CellPainting;
        lutGrid.CellEnter += lutGrid_CellEnter;
        lutGrid.CellMouseMove += lutGrid_CellMouseMove;
        lutGrid.CellMouseLeave += lutGrid_CellMouseLeave;
        contextMenu.Items.Add("Add row");
        contextMenu.Items.Add("Insert row above");
        contextMenu.Items.Add("Insert row below");
        contextMenu.Items.Add("Delete row");
        contextMenu.ItemClicked += contextMenu_ItemClicked;
        updateButton.Text = "Update";
        updateButton.Dock = DockStyle.Bottom;
        updateButton.Click += updateButton_Click;
        mainPanel.Controls.Add(lutGrid);
        mainPanel.Controls.Add(updateButton);
        ClientSize = new Size(420, 320);
        Text = "Lookup table";
        SetApplyVisible(false);
        ResumeLayout(false);
    }

    /// <summary>
    /// Marks rows whose input breaks the trend or repeats (errors: no table can be made) and
    /// rows whose scaled value turns or repeats (warnings: the scaling cannot be undone).
    /// </summary>
    private void UpdateErrors()
    {
        int left = lutGrid.Columns["Left"].Index;
        int right = lutGrid.Columns["Right"].Index;
        TrendDirection trend = GetTrend();
        int previous = -1;
        for (int i = 0; i < lut.Count && i < lutGrid.Rows.Count; i++)
        {
            ErrorType inputError = ErrorType.None;
            ErrorType scaledError = ErrorType.None;
            if (!lut[i].IsComplete && (lut[i].isValidInput || lut[i].isValidScaled))
            {
                inputError = ErrorType.IncompleteError;
            }
            else if (lut[i].IsComplete && previous >= 0)
            {
                decimal step = lut[i].Input - lut[previous].Input;
                if (step == 0)
                    inputError = ErrorType.RepetitionError;
                else if (trend == TrendDirection.Increasing && step < 0)
                    inputError = ErrorType.TurningPointDownError;
                else if (trend == TrendDirection.Decreasing && step > 0)
                    inputError = ErrorType.TurningPointUpError;

                decimal scaledStep = lut[i].Scaled - lut[previous].Scaled;
                decimal previousScaledStep = previous > 0 ? lut[previous].Scaled - lut[PreviousComplete(previous)].Scaled : 0;
                if (scaledStep == 0)
                    scaledError = ErrorType.RepetitionWarning;
                else if (previousScaledStep != 0 && Math.Sign(scaledStep) != Math.Sign(previousScaledStep))
                    scaledError = scaledStep > 0 ? ErrorType.TurningPointUpWarning : ErrorType.TurningPointDownWarning;
            }
            ShowError(lutGrid[left, i], inputError, inputError == ErrorType.None ? string.Empty : inputError.ToString());
            ShowError(lutGrid[right, i], scaledError, scaledError == ErrorType.None ? string.Empty : scaledError.ToString());
            if (lut[i].IsComplete)
            {
                previous = i;
            }
        }
    }

    private int PreviousComplete(int index)
    {
        for (int i = index - 1; i >= 0; i--)
        {
            if (lut[i].IsComplete)
                return i;
        }
        return index;
    }

    /// <summary>
    /// Makes the scaling of the complete rows, when they are enough and their inputs run one way.
    /// </summary>
    private void UpdateScaling()
    {
        UpdateErrors();
        scaling = null;
        List<decimal> input = new List<decimal>();
        List<decimal> scaled = new List<decimal>();
        int left = lutGrid.Columns["Left"].Index;
        for (int i = 0; i < lut.Count; i++)
        {
            if (i < lutGrid.Rows.Count && lutGrid[left, i].Value is ErrorType)
                return;
            if (lut[i].IsComplete)
            {
                input.Add(lut[i].Input);
                scaled.Add(lut[i].Scaled);
            }
        }
        if (HasEnoughRows() && input.Count > 1)
        {
            scaling = new ScalingTable(input.ToArray(), scaled.ToArray(), 0, 0);
        }
    }

    /// <summary>
    /// The table made of the rows, or null when they make none.
    /// </summary>
    public ScalingTable GetLookUpTable()
    {
        UpdateScaling();
        return scaling;
    }

    private static void PaintErrorImage(Graphics g, Rectangle cellBounds)
    {
        int size = Math.Min(cellBounds.Width, cellBounds.Height) - 4;
        Rectangle r = new Rectangle(cellBounds.X + (cellBounds.Width - size) / 2, cellBounds.Y + (cellBounds.Height - size) / 2, size, size);
        g.FillEllipse(Brushes.Tomato, r);
        g.DrawEllipse(Pens.Black, r);
    }
}
