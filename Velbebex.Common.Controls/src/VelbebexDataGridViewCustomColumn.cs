/*
 * Column filters for a grid. ColumnFilter exposes an editing control, an operator string, a filter
 * string and a FilterChanged event. NumericColumnFilter wraps a FilterOperatorControl (an operator
 * list plus a text box), and TextColumnFilter wraps a single DecoratedTextBox. An edit in either
 * control bubbles up from the control's change event through OnControlValueChanged to
 * RaiseFilterChanged and its subscribers. GetFilter returns the typed text as it is; neither
 * filter uses the columnName argument.
 */
using System.Drawing;
using System.Windows.Forms;
using Velbebex.Common.Controls;

/// <summary>
/// Operator list docked left and text box docked right. A change in either child raises this
/// control's ValueChanged, and both children's key events are re-raised as this control's own.
/// </summary>
internal class FilterOperatorControl : UserControl
{
    #region Data

    private CustomListBox m_ComboEdit;
    private DecoratedTextBox m_TextEdit;
    private System.ComponentModel.Container components;
    private System.EventHandler m_ValueChanged;

    #endregion

    #region Constructors

    public FilterOperatorControl() : base()
    {
        InitializeComponent();

        m_ComboEdit.ValueChanged(OnControlValueChanged);
        m_TextEdit.TextChanged += (s, e) => OnControlValueChanged();
        // Selects the first operator by default. This only works because InitializeComponent has
        // already added the items.
        m_ComboEdit.SetSelectedIndex(0);
    }

    #endregion

    public DecoratedTextBox GetValueEdit()
    {
        return m_TextEdit;
    }

    public CustomListBox GetOperatorBox()
    {
        return m_ComboEdit;
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }

        base.Dispose(disposing);
    }

    protected override void OnResize(System.EventArgs e)
    {
        base.OnResize(e);

        // Example: at the designer width of 107 with a 28-wide list, the text box becomes 81 wide.
        m_TextEdit.Width = Width - m_ComboEdit.Width + 2;
    }

    /// <summary>
    /// The operator items are added in a fixed order, "&amp;" and then "|", giving indices 0 and 1.
    /// NumericColumnFilter.Operator maps these indices to AND and OR.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults")]
    private void InitializeComponent()
    {
        m_ComboEdit = new CustomListBox();
        m_TextEdit = new DecoratedTextBox();
        
        m_ComboEdit.SuspendLayout();
        m_TextEdit.SuspendLayout();
        SuspendLayout();
        // 
        // m_ComboEdit
        // 
        m_ComboEdit.Dock = DockStyle.Left;
        m_ComboEdit.Location = new System.Drawing.Point(0, 0);
        m_ComboEdit.Name = "_comboBoxEdit";
        m_ComboEdit.GetItems().AddRange(new object[] { "&", "|" });
        m_ComboEdit.Size = new System.Drawing.Size(28, 20);
        m_ComboEdit.TabIndex = 0;
        m_ComboEdit.KeyPress += (s, e) => OnKeyPress(e);
        m_ComboEdit.KeyUp += (s, e) => OnKeyUp(e);
        m_ComboEdit.KeyDown += (s, e) => OnKeyDown(e);
        // 
        // m_TextEdit
        // 
        m_TextEdit.Dock = DockStyle.Right;
        m_TextEdit.Location = new System.Drawing.Point(24, 0);
        m_TextEdit.Name = "_textEdit";
        m_TextEdit.Size = new System.Drawing.Size(83, 20);
        m_TextEdit.TabIndex = 1;
        m_TextEdit.KeyPress += (s, e) => OnKeyPress(e);
        m_TextEdit.KeyUp += (s, e) => OnKeyUp(e);
        m_TextEdit.KeyDown += (s, e) => OnKeyDown(e);
        // 
        // FilterOperatorControl
        // 
        Controls.Add(m_TextEdit);
        Controls.Add(m_ComboEdit);
        Name = "CustomFilterControl";
        Size = new System.Drawing.Size(107, 20);

        m_ComboEdit.ResumeLayout(true);
        m_TextEdit.ResumeLayout(true);
        ResumeLayout(false);
    }

    #region Events

    public void AddValueChanged(System.EventHandler handler)
    {
        m_ValueChanged += handler;
    }

    public void RemoveValueChanged(System.EventHandler handler)
    {
        m_ValueChanged -= handler;
    }

    private void OnValueChanged()
    {
        if (m_ValueChanged != null)
        {
            m_ValueChanged.Invoke(this, System.EventArgs.Empty);
        }
    }

    /// <summary>
    /// These hide the base handlers and call them, so KeyPress, KeyUp and KeyDown fire on this
    /// control for keys typed into either child.
    /// </summary>
    private new void OnKeyPress(System.Windows.Forms.KeyPressEventArgs e)
    {
        base.OnKeyPress(e);
    }

    private new void OnKeyUp(System.Windows.Forms.KeyEventArgs e)
    {
        base.OnKeyUp(e);
    }

    private new void OnKeyDown(System.Windows.Forms.KeyEventArgs e)
    {
        base.OnKeyDown(e);
    }

    /// <summary>
    /// Two overloads adapt the list box callback and the parameterless text-change lambda to the
    /// same ValueChanged raise.
    /// </summary>
    private void OnControlValueChanged(CustomListBox editor)
    {
        OnValueChanged();
    }

    private void OnControlValueChanged()
    {
        OnValueChanged();
    }

    #endregion
}

/// <summary>
/// A subclass supplies the control and the filter text, and calls RaiseFilterChanged whenever its
/// control's value changes. Dispose does nothing unless overridden.
/// </summary>
public abstract class ColumnFilter
{
    #region Events

    private System.EventHandler m_FilterChanged;

    public void AddFilterChanged(System.EventHandler handler)
    {
        m_FilterChanged += handler;
    }

    public void RemoveFilterChanged(System.EventHandler handler)
    {
        m_FilterChanged -= handler;
    }

    #endregion

    public abstract string Operator
    {
        get;
        set;
    }

    public abstract string Column
    {
        get;
    }

    public abstract bool IsFiltered
    {
        get;
    }

    public abstract void ClearFilter();

    public abstract System.Windows.Forms.Control Control
    {
        get;
    }

    public abstract string GetFilter(string columnName);

    public virtual void Dispose()
    {
    }

    protected void RaiseFilterChanged()
    {
        // No subscribers means a null delegate, so the raise is skipped.
        if (m_FilterChanged != null)
        {
            m_FilterChanged.Invoke(this, System.EventArgs.Empty);
        }
    }
}

public class NumericColumnFilter : ColumnFilter
{
    #region Data

    private FilterOperatorControl m_NumericControl;

    #endregion

    #region Constructors

    /// <summary>
    /// The private constructor creates the control and subscribes to it first; the column name is
    /// set afterwards.
    /// </summary>
    public NumericColumnFilter(string columnName)
        : this(new FilterOperatorControl())
    {
        m_Column = columnName;
    }

    private NumericColumnFilter(FilterOperatorControl numericControl)
        : base()
    {
        m_NumericControl = numericControl;

        m_NumericControl.AddValueChanged(new System.EventHandler(OnControlValueChanged));
    }
    #endregion

    public override string Operator
    {
        get
        {
            // Index 0 gives AND and index 1 gives OR. Any other index, such as -1 with nothing
            // selected, falls back to AND.
            if (m_NumericControl.GetOperatorBox().GetSelectedIndex() == 0)
            {
                return LogicalOperator.AND.ToString();
            }
            else if (m_NumericControl.GetOperatorBox().GetSelectedIndex() == 1)
            {
                return LogicalOperator.OR.ToString();
            }

            return LogicalOperator.AND.ToString();
        }

        set
        {
            if (value == LogicalOperator.AND.ToString())
            {
                m_NumericControl.GetOperatorBox().SetSelectedIndex(0);
            }
            else if (value == LogicalOperator.OR.ToString())
            {
                m_NumericControl.GetOperatorBox().SetSelectedIndex(1);
            }
            else
            {
                // An unrecognised operator string selects the first item, the same as AND.
                m_NumericControl.GetOperatorBox().SetSelectedIndex(0);
            }
        }
    }

    private string m_Column = string.Empty;
    public override string Column
    {
        get
        {
            return m_Column;
        }
    }

    public override System.Windows.Forms.Control Control
    {
        get
        {
            return m_NumericControl;
        }
    }

    public override bool IsFiltered
    {
        get
        {
            // Only typed text counts as a filter; an operator choice alone does not.
            return m_NumericControl.GetValueEdit().Text.Length > 0;
        }
    }

    public override void ClearFilter()
    {
        // Clearing resets both the operator and the text.
        m_NumericControl.GetOperatorBox().SetSelectedIndex(0);
        m_NumericControl.GetValueEdit().Text = string.Empty;
    }

    public override string GetFilter(string columnName)
    {
        if (!IsFiltered)
        {
            return string.Empty;
        }

        // Returns the raw text, with no column name or operator attached.
        return m_NumericControl.GetValueEdit().Text;
    }

    private void OnControlValueChanged(object sender, System.EventArgs e)
    {
        RaiseFilterChanged();
    }
}

public class TextColumnFilter : ColumnFilter
{
    #region Constructors

    public TextColumnFilter(string columnName)
        : this(new DecoratedTextBox())
    {
        m_Column = columnName;
    }

    private TextColumnFilter(DecoratedTextBox textEdit)
        : base()
    {
        m_TextEdit = textEdit;
        m_TextEdit.TextChanged += new System.EventHandler(OnControlValueChanged);
    }

    #endregion

    #region Data

    private readonly DecoratedTextBox m_TextEdit;
    private readonly string m_Column = string.Empty;

    #endregion

    #region Properties

    /// <summary>
    /// A text filter always reports AND, and setting the operator has no effect.
    /// </summary>
    public override string Operator
    {
        get
        {
            return LogicalOperator.AND.ToString();
        }

        set
        {
        }
    }

    public override string Column
    {
        get
        {
            return m_Column;
        }
    }

    /// <summary>
    /// This public member hides the base class's protected RaiseFilterChanged and returns the
    /// current text instead of raising the event. That is why OnControlValueChanged must call the
    /// base version explicitly.
    /// </summary>
    public new string RaiseFilterChanged()
    {
        return m_TextEdit.Text;
    }

    public void SetText(string value)
    {
        m_TextEdit.Text = value;
    }

    public override System.Windows.Forms.Control Control
    {
        get
        {
            return m_TextEdit;
        }
    }

    public override bool IsFiltered
    {
        get
        {
            return m_TextEdit.Text.Length > 0;
        }
    }

    #endregion

    public override void ClearFilter()
    {
        m_TextEdit.Text = string.Empty;
    }

    public override string GetFilter(string columnName)
    {
        // Empty text gives an empty string, the same as the numeric filter's IsFiltered check.
        return m_TextEdit.Text;
    }

    public override void Dispose()
    {
        // Removing a fresh delegate still detaches the handler, because delegates compare equal by
        // target and method. The text box is disposed afterwards.
        m_TextEdit.TextChanged -= new System.EventHandler(OnControlValueChanged);
        m_TextEdit.Dispose();
    }

    #region Events

    private void OnControlValueChanged(object sender, System.EventArgs e)
    {
        base.RaiseFilterChanged();
    }

    #endregion
}
