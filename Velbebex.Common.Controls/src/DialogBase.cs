/*
 * A Form base for dialogs that stacks the visible OK, Cancel, Apply and Help buttons down the
 * right edge and sizes a ContentPanel to fill the space left of them. Each layout pass places the
 * buttons first, and then the main panel reads their positions, so that order must hold. The
 * visibility setters keep a bool field in step with each button's Visible. While an interactive
 * resize is under way, the window's create parameters add the composited extended style.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Velbebex.Common.Controls.Properties;

/// <summary>
///   Form-derived class that provides skinning and the standard OK, Apply, Cancel, and Help buttons.
/// </summary>
public partial class DialogBase : Form
{
    #region Protected

    /// <summary>
    ///   Constructor.
    /// </summary>
    protected DialogBase()
    {
        // Painting everything in WM_PAINT into a double buffer reduces flicker while the dialog is
        // redrawn.
        SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);

        // Resizing repaints the whole client area rather than only the newly exposed strip.
        ResizeRedraw = true;

        InitializeComponent();
    }

    protected override void OnLoad(System.EventArgs e)
    {
        SuspendLayout();

        // InitializeComponent turns scaling off. Here it switches to DPI scaling against a 96-dpi
        // baseline, inside a suspended layout, so the designer sizes scale in a single layout
        // pass.
        AutoScaleMode = AutoScaleMode.Dpi;
        AutoScaleDimensions = new SizeF(96F, 96F);

        ResumeLayout(true);

        base.OnLoad(e);
    }

    protected override CreateParams CreateParams
    {
        get
        {
            var createParams = base.CreateParams;
            // The composited style is added only at run time and only while the resize flag set in
            // OnResizeBegin is on.
            if (!DesignMode && m_IsResizing)
            {
                createParams.ExStyle |= WS_EX_COMPOSITED;
            }

            return createParams;
        }
    }

    protected override void OnResizeBegin(System.EventArgs e)
    {
        m_IsResizing = true;
        base.OnResizeBegin(e);
    }

    protected override void OnResizeEnd(System.EventArgs e)
    {
        m_IsResizing = false;
        base.OnResizeEnd(e);
    }

    private void HelpButtonClick(object sender, System.EventArgs e)
    {
        // Raises HelpRequested at the current mouse position, as if help had been asked for over
        // the dialog.
        OnHelpRequested(new HelpEventArgs(MousePosition));
    }

    private void CancelButtonClick(object sender, System.EventArgs e)
    {
        Close();
    }

    private void OkButtonClick(object sender, System.EventArgs e)
    {
        // Copies the button's DialogResult, which InitializeComponent sets to OK, onto the form.
        DialogResult = m_OkButton.DialogResult;
    }

    private List<CellButtonPainter> Buttons
    {
        get
        {
            // A new list is built on each call, in a fixed order (OK, Cancel, Apply, Help).
            // LayoutButtons stacks them top to bottom in this order.
            return new List<CellButtonPainter> { m_OkButton, m_CancelButton, m_ApplyButton, m_HelpButton };
        }
    }

    /// <summary>
    /// Finds the smallest and largest positions among the visible buttons, or returns
    /// Rectangle.Empty when none is visible.
    /// </summary>
    private Rectangle getButtonArea()
    {
        var found = false;

        var minX = int.MaxValue;
        var minY = int.MaxValue;

        var maxX = int.MinValue;
        var maxY = int.MinValue;

        foreach (var b in Buttons)
        {
            if (!b.Visible)
                continue;

            minX = System.Math.Min(minX, b.Location.X);
            minY = System.Math.Min(minY, b.Location.Y);

            maxX = System.Math.Max(maxX, b.Location.X);
            maxY = System.Math.Max(maxY, b.Location.Y);

            found = true;
        }

        if (!found)
        {
            return Rectangle.Empty;
        }

        // Left is the smallest X of the visible buttons, and that is the value LayoutMainPanel
        // reads.
        return new Rectangle(minX, minY, maxX, maxY);
    }

    /// <summary>
    /// Stacks the visible buttons down the right-hand side, 8 px apart.
    /// </summary>
    private void LayoutButtons()
    {
        // Example: with a client width of 292 and 72×24 buttons, all four sit at x = 212 and y =
        // 8, 40, 72 and 104. A hidden button is skipped, so the ones below it move up.
        var y = 8;
        foreach (var b in Buttons)
        {
            if (!b.Visible)
                continue;
            b.Location = new Point(ClientSize.Width - b.Width - 8, y);
            y += b.Height + 8;
        }
    }

    /// <summary>
    /// The main panel fills the client area left of the buttons.
    /// </summary>
    private void LayoutMainPanel()
    {
        var area = getButtonArea();
        // Example: buttons at x = 212 give a panel width of 204. With no visible button the panel
        // takes the full client width.
        var width = area.IsEmpty ? ClientSize.Width : area.Left - 8;
        mainPanel.SetBounds(0, 0, width, ClientSize.Height);
    }

    protected override void OnLayout(LayoutEventArgs levent)
    {
        base.OnLayout(levent);

        // Buttons must be placed before the panel, because the panel's width is taken from the
        // buttons' new positions.
        LayoutButtons();
        LayoutMainPanel();
    }

    #endregion

    #region Public

    public bool GetCancelVisible()
    {
        return m_CancelVisible;
    }

    public void SetCancelVisible(bool value)
    {
        // The button is written only on a real change, except in the designer, where it is always
        // written so the button's Visible is forced back in step with the field.
        if (m_CancelVisible != value || DesignMode)
        {
            m_CancelVisible = m_CancelButton.Visible = value;
        }
    }

    public bool GetApplyVisible()
    {
        return m_ApplyVisible;
    }

    public void SetApplyVisible(bool value)
    {
        if (m_ApplyVisible != value || DesignMode)
        {
            m_ApplyVisible = m_ApplyButton.Visible = value;
        }
    }

    public bool GetOkVisible()
    {
        return m_OkVisible;
    }

    public void SetOkVisible(bool value)
    {
        if (m_OkVisible != value || DesignMode)
        {
            m_OkVisible = m_OkButton.Visible = value;
        }
    }

    public bool GetHelpVisible()
    {
        return m_HelpVisible;
    }

    public void SetHelpVisible(bool value)
    {
        if (m_HelpVisible != value || DesignMode)
        {
            m_HelpVisible = m_HelpButton.Visible = value;
        }
    }

    public OperatorMode GetMode()
    {
        return m_Mode;
    }

    protected Control GetOkButton()
    {
        return m_OkButton;
    }

    protected CellButtonPainter GetApplyButton()
    {
        return m_ApplyButton;
    }

    protected CellButtonPainter GetCancelButton()
    {
        return m_CancelButton;
    }

    protected CellButtonPainter GetHelpButton()
    {
        return m_HelpButton;
    }

    #endregion

    #region Data

    /// <summary>
    /// Win32 extended window style that composites the window and its children.
    /// </summary>
    private const int WS_EX_COMPOSITED = 0x02000000;

    private bool m_HelpVisible = true;
    private bool m_CancelVisible = true;
    private bool m_ApplyVisible = true;
    private bool m_OkVisible = true;
    private OperatorMode m_Mode;
    private CellButtonPainter m_OkButton;
    private CellButtonPainter m_CancelButton;
    private CellButtonPainter m_ApplyButton;
    private CellButtonPainter m_HelpButton;

    protected ContentPanel mainPanel;
    private bool m_IsResizing;
    #endregion

    /// <summary>
    /// Creates the main panel and the four buttons at their designer positions. OK and Cancel
    /// become the form's AcceptButton and CancelButton, so Enter and Escape trigger them. The Apply
    /// button gets no DialogResult and no click handler here. Scaling is off here and is switched
    /// on in OnLoad.
    /// </summary>
    private void InitializeComponent()
    {
        var resources = new ComponentResourceManager(typeof(DialogBase));
        mainPanel = new ContentPanel();
        m_OkButton = new CellButtonPainter();
        m_CancelButton = new CellButtonPainter();
        m_ApplyButton = new CellButtonPainter();
        m_HelpButton = new CellButtonPainter();
        SuspendLayout();
        // 
        // mainPanel
        // 
        mainPanel.Location = new Point(0, 0);
        mainPanel.Name = "MainPanel";
        mainPanel.Size = new Size(204, 266);
        mainPanel.TabIndex = 4;

        m_OkButton.DialogResult = DialogResult.OK;
        m_OkButton.Location = new Point(212, 8);
        m_OkButton.Name = "_okButton";
        m_OkButton.Size = new Size(72, 24);
        m_OkButton.TabIndex = 0;
        m_OkButton.Text = @Resources.DialogCommandOk;
        m_OkButton.UseVisualStyleBackColor = false;
        m_OkButton.AddClick(OkButtonClick);
        // 
        // m_cancelButton
        // 
        m_CancelButton.DialogResult = DialogResult.Cancel;
        m_CancelButton.Location = new Point(212, 40);
        m_CancelButton.Name = "_cancelButton";
        m_CancelButton.Size = new Size(72, 24);
        m_CancelButton.TabIndex = 1;
        m_CancelButton.Text = @Resources.DialogCommandCancel;
        m_CancelButton.UseVisualStyleBackColor = false;
        m_CancelButton.AddClick(CancelButtonClick);
        // 
        // m_applyButton
        // 
        m_ApplyButton.Location = new Point(212, 72);
        m_ApplyButton.Name = "_applyButton";
        m_ApplyButton.Size = new Size(72, 24);
        m_ApplyButton.TabIndex = 2;
        m_ApplyButton.Text = @Resources.DialogCommandApply;
        m_ApplyButton.UseVisualStyleBackColor = false;
        // 
        // m_helpButton
        // 
        m_HelpButton.Location = new Point(212, 104);
        m_HelpButton.Name = "_helpButton";
        m_HelpButton.Size = new Size(72, 24);
        m_HelpButton.TabIndex = 3;
        m_HelpButton.Text = @Resources.DialogCommandHelp;
        m_HelpButton.UseVisualStyleBackColor = false;
        m_HelpButton.AddClick(HelpButtonClick);
        // 
        // DialogBase
        //
        AutoScaleMode = AutoScaleMode.None;
        AcceptButton = m_OkButton;
        BackColor = Theme.Background;
        CancelButton = m_CancelButton;
        ClientSize = new Size(292, 266);
        Controls.Add(m_OkButton);
        Controls.Add(m_CancelButton);
        Controls.Add(m_ApplyButton);
        Controls.Add(m_HelpButton);
        Controls.Add(mainPanel);
        FormBorderStyle = FormBorderStyle.FixedDialog;
        MaximizeBox = false;
        MinimizeBox = false;
        Name = "XtraDialogBase";
        ShowInTaskbar = false;
        StartPosition = FormStartPosition.CenterParent;
        ResumeLayout(false);
    }
}
