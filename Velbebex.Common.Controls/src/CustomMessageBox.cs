/*
 * Shows a themed modal message box that stands in for the standard one: it takes a text, a
 * caption, a button set, an icon, a default button and an optional checkbox. Each static Show
 * overload fills in defaults and forwards to one of two full overloads, which build a dialog and
 * call ShowMessage. The constructor first runs InitializeComponent, then places the icon and
 * message, builds the buttons, and finally runs SetupDialog. SetupDialog needs the buttons and the
 * label's final width before it can size the form. ShowMessage then plays the icon's sound, picks
 * an owner and shows the dialog modally.
 */
#region

using System;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;
using Velbebex.Common.Controls.Properties;

#endregion

public sealed class CustomMessageBox : Form {
    #region ** fields
    private ContentPanel panel;
    /// <summary>
    /// Filled by IntializeButtons in MessageBoxButtons order, so index 0 is the leftmost button;
    /// SetupDialog reads it to size the form and lay out the row.
    /// </summary>
    private CellButtonPainter[] buttons;
    private PictureBox iconPictureBox;
    private AutoSizeLabel messageLabel;
    private VisualCheckBox _cb;
    /// <summary>
    /// Chosen from the icon before the controls are built; it stays null only for icon values
    /// SelectSound does not map.
    /// </summary>
    private readonly System.Media.SystemSound _sysSound;
    #endregion

    #region ** factory methods

    /// <summary>
    /// Every shorter overload defaults to an empty caption, an OK button, no icon and the first
    /// button as default.
    /// </summary>
    public static DialogResult Show(string text) {
        return Show(null, text, "", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
    }

    public static DialogResult Show(IWin32Window owner, string text) {
        return Show(owner, text, "", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
    }

    public static DialogResult Show(string text, string caption) {
        return Show(null, text, caption, MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
    }

    public static DialogResult Show(IWin32Window owner, string text, string caption) {
        return Show(owner, text, caption, MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
    }

    public static DialogResult Show(string text, string caption, MessageBoxButtons messageBoxButtons) {
        return Show(null, text, caption, messageBoxButtons, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
    }

    public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons messageBoxButtons) {
        return Show(owner, text, caption, messageBoxButtons, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
    }

    public static DialogResult Show(string text, string caption, MessageBoxButtons messageBoxButtons, MessageBoxIcon icon) {
        return Show(null, text, caption, messageBoxButtons, icon, MessageBoxDefaultButton.Button1);
    }

    public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons messageBoxButtons, MessageBoxIcon icon) {
        return Show(owner, text, caption, messageBoxButtons, icon, MessageBoxDefaultButton.Button1);
    }

    public static DialogResult Show(string text, string caption, MessageBoxButtons messageBoxButtons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton) {
        return Show(null, text, caption, messageBoxButtons, icon, defaultButton);
    }

    public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons messageBoxButtons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton) {
        var dlg = new CustomMessageBox(text, caption, messageBoxButtons, icon, defaultButton, null, false);
        return dlg.ShowMessage(owner);
    }

    public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons messageBoxButtons, string cbText, ref bool cbChecked) {
        return Show(owner, text, caption, messageBoxButtons, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, cbText, ref cbChecked);
    }

    public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons messageBoxButtons, MessageBoxIcon icon, string cbText, ref bool cbChecked) {
        return Show(owner, text, caption, messageBoxButtons, icon, MessageBoxDefaultButton.Button1, cbText, ref cbChecked);
    }

    /// <summary>
    /// The checkbox state is read back only after ShowDialog returns; closing a form shown with
    /// ShowDialog hides it without disposing it, so _cb is still readable here.
    /// </summary>
    public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons messageBoxButtons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton, string cbText, ref bool cbChecked) {
        var dlg = new CustomMessageBox(text, caption, messageBoxButtons, icon, defaultButton, cbText, cbChecked);
        DialogResult result = dlg.ShowMessage(owner);
        cbChecked = dlg.GetDontAskAgain();
        return result;
    }

    public bool GetDontAskAgain() {
        return _cb.Checked;
    }
    #endregion


    #region ** ctor
    /// <summary>
    /// The order matters: the label's width must be final before SetupDialog runs, and the buttons
    /// must exist before SetupDialog reads them.
    /// </summary>
    public CustomMessageBox(string text, string caption, MessageBoxButtons messageBoxButtons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButtonIndex, string cbText, bool cbChecked) {
        _sysSound = SelectSound(icon);

        InitializeComponent();

        messageLabel.Text = text;
        iconPictureBox.Image = GetIconBitmap(icon);
        // With no icon the picture box shrinks to zero size, and later steps use Width > 0 as the
        // "has icon" test.
        iconPictureBox.Size = (iconPictureBox.Image == null) ? Size.Empty : iconPictureBox.Image.Size;
        iconPictureBox.Left = 24;
        iconPictureBox.Top = 24;

        messageLabel.AutoSize = false;
        messageLabel.WordWrap = true;

        // With a 32-pixel icon at left 24 the message starts at 24 + 32 + 12 = 68; without an icon
        // it starts at 24.
        messageLabel.Left = (iconPictureBox.Width > 0) ? iconPictureBox.Left + iconPictureBox.Width + 12 : 24;

        // Half the working area is passed to MeasureText as the proposed size, and only the
        // measured width is kept.
        messageLabel.MaximumSize = new Size(SystemInformation.WorkingArea.Width / 2, SystemInformation.WorkingArea.Height / 2);

        Size messageSize = TextRenderer.MeasureText(text, messageLabel.Font, messageLabel.MaximumSize);
        messageLabel.Width = messageSize.Width;

        // Centres the label vertically on the icon: for a 32-pixel icon at top 24 the centre is at
        // 40, so a 13-pixel label gets top 40 - 6 = 34.
        messageLabel.Top = (iconPictureBox.Width > 0) ? iconPictureBox.Top + (iconPictureBox.Height / 2) - (messageLabel.Height / 2) : 24;

        // A null or empty cbText hides the checkbox, and SetupDialog then skips moving it below
        // the message.
        _cb.Visible = !string.IsNullOrEmpty(cbText);
        _cb.Text = cbText;
        _cb.Checked = cbChecked;

        DialogResult[] buttonsToShow = GetButtons(messageBoxButtons);
        IntializeButtons(buttonsToShow, GetDefaultButtonIndex(defaultButtonIndex));

        Text = caption;

        SetupDialog();

        // A Cancel button exists only if the set includes Cancel or has exactly one button; in
        // every other case the window handle is created by reading Handle and passed to
        // SystemMenuCleaner.
        if (CancelButton == null) {
            SystemMenuCleaner.ClearSystemMenu(Handle);
        }
    }

    /// <summary>
    /// Builds the controls with placeholder positions and sizes; the constructor and SetupDialog
    /// later replace most of them.
    /// </summary>
    private void InitializeComponent() {
        var resources = new System.ComponentModel.ComponentResourceManager(typeof(CustomMessageBox));
        _cb = new VisualCheckBox();
        iconPictureBox = new PictureBox();
        messageLabel = new AutoSizeLabel();
        panel = new ContentPanel();
        ((System.ComponentModel.ISupportInitialize)(iconPictureBox)).BeginInit();
        panel.SuspendLayout();
        SuspendLayout();
        // 
        // _cb
        // 
        _cb.AutoSize = true;
        _cb.Font = new Font("Tahoma", 8F);
        _cb.Location = new Point(56, 35);
        _cb.MaximumSize = new Size(1000, 15);
        _cb.MinimumSize = new Size(15, 15);
        _cb.Name = "_cb";
        _cb.Size = new Size(97, 15);
        _cb.TabIndex = 0;
        _cb.Text = "Dont ask again";
        _cb.UseVisualStyleBackColor = false;
        // 
        // iconPictureBox
        // 
        iconPictureBox.Location = new Point(12, 12);
        iconPictureBox.Name = "_iconPictureBox";
        iconPictureBox.Size = new Size(32, 32);
        iconPictureBox.TabIndex = 1;
        iconPictureBox.TabStop = false;
        // 
        // messageLabel
        // 
        messageLabel.AutoSize = true;
        messageLabel.Location = new Point(56, 12);
        messageLabel.Name = "_messageLabel";
        messageLabel.Size = new Size(49, 13);
        messageLabel.TabIndex = 2;
        messageLabel.Text = "Message";
        // 
        // panel
        // 
        panel.Controls.Add(_cb);
        panel.Controls.Add(iconPictureBox);
        panel.Controls.Add(messageLabel);
        panel.Location = new Point(0, 0);
        panel.Name = "_panel";
        panel.Size = new Size(242, 70);
        panel.TabIndex = 3;
        // 
        // CustomMessageBox
        // 
        BackColor = Theme.Background;
        ClientSize = new Size(243, 103);
        Controls.Add(panel);
        FormBorderStyle = FormBorderStyle.FixedDialog;
        MaximizeBox = false;
        MinimizeBox = false;
        Name = "MessageBox";
        ((System.ComponentModel.ISupportInitialize)(iconPictureBox)).EndInit();
        panel.ResumeLayout(false);
        panel.PerformLayout();
        AutoScaleMode = AutoScaleMode.Dpi;
        AutoScaleDimensions = new SizeF(96F, 96F);
        ResumeLayout(false);

    }
    #endregion

    /// <summary>
    /// Maps the button set to the results in on-screen order; any value not listed throws
    /// ArgumentException.
    /// </summary>
    static DialogResult[] GetButtons(MessageBoxButtons messageBoxButtons) {
        switch (messageBoxButtons) {
            case MessageBoxButtons.OK:
                return new DialogResult[] { DialogResult.OK };

            case MessageBoxButtons.OKCancel:
                return new DialogResult[] { DialogResult.OK, DialogResult.Cancel };

            case MessageBoxButtons.AbortRetryIgnore:
                return new DialogResult[] { DialogResult.Abort, DialogResult.Retry, DialogResult.Ignore };

            case MessageBoxButtons.RetryCancel:
                return new DialogResult[] { DialogResult.Retry, DialogResult.Cancel };

            case MessageBoxButtons.YesNo:
                return new DialogResult[] { DialogResult.Yes, DialogResult.No };

            case MessageBoxButtons.YesNoCancel:
                return new DialogResult[] { DialogResult.Yes, DialogResult.No, DialogResult.Cancel };

            default:
                throw new ArgumentException("buttons");
        }
    }

    /// <summary>
    /// Error and Stop share Hand's enum value, Warning shares Exclamation's, and Information shares
    /// Asterisk's, so each of them takes the matching branch here.
    /// </summary>
    static Bitmap GetIconBitmap(MessageBoxIcon icon) {
        switch (icon) {
            case MessageBoxIcon.None:
                return null;

            case MessageBoxIcon.Hand:
                return SystemIcons.Error.ToBitmap();

            case MessageBoxIcon.Exclamation:
                return SystemIcons.Exclamation.ToBitmap();

            case MessageBoxIcon.Asterisk:
                return SystemIcons.Information.ToBitmap();

            case MessageBoxIcon.Question:
                return SystemIcons.Question.ToBitmap();

            default:
                throw new ArgumentException("icon");
        }
    }

    /// <summary>
    /// Turns the enum into a zero-based index; IntializeButtons falls back to 0 when the index
    /// exceeds the number of buttons, for example Button3 with OK only.
    /// </summary>
    static int GetDefaultButtonIndex(MessageBoxDefaultButton defaultButton) {
        switch (defaultButton) {
            case MessageBoxDefaultButton.Button1:
                return 0;

            case MessageBoxDefaultButton.Button2:
                return 1;

            case MessageBoxDefaultButton.Button3:
                return 2;

            default:
                throw new ArgumentException("defaultButton");
        }
    }

    /// <summary>
    /// Unlike GetIconBitmap, an unmapped icon value does not throw here; it yields null, and
    /// ShowMessage then plays no sound.
    /// </summary>
    static System.Media.SystemSound SelectSound(MessageBoxIcon icon) {
        switch (icon) {
            case MessageBoxIcon.None:
                return System.Media.SystemSounds.Beep;

            case MessageBoxIcon.Hand:
                return System.Media.SystemSounds.Hand;

            case MessageBoxIcon.Question:
                return System.Media.SystemSounds.Question;

            case MessageBoxIcon.Exclamation:
                return System.Media.SystemSounds.Exclamation;

            case MessageBoxIcon.Asterisk:
                return System.Media.SystemSounds.Asterisk;

            default:
                return null;
        }
    }

    /// <summary>
    /// Button captions come from the project resources; results with no caption, such as None,
    /// throw.
    /// </summary>
    static string GetDialogResultButtonText(DialogResult diaglogResult) {
        switch (diaglogResult) {
            case DialogResult.Abort:
                return Resources.DialogCommandAbort;

            case DialogResult.Cancel:
                return Resources.DialogCommandCancel;

            case DialogResult.Ignore:
                return Resources.DialogCommandIgnore;

            case DialogResult.No:
                return Resources.DialogCommandNo;

            case DialogResult.OK:
                return Resources.DialogCommandOk;

            case DialogResult.Retry:
                return Resources.DialogCommandRetry;

            case DialogResult.Yes:
                return Resources.DialogCommandYes;

            default:
                throw new ArgumentException("diaglogResult");
        }
    }



    public DialogResult ShowMessage(IWin32Window owner) {
        // play a sound
        if (_sysSound != null) {
            _sysSound.Play();
        }

        // find out the owner
        if (owner == null) {
            // InvokeRequired is false only on the thread that owns the active form, so a form from
            // another UI thread is never adopted as owner.
            var activeForm = ActiveForm;
            if ((activeForm != null) && (!activeForm.InvokeRequired)) {
                owner = activeForm;
            }
        }

        // if the owner is not visible we might have problem - show this as standalone
        if (owner != null) {
            var control = owner as Control;
            if (control != null) {
                // check if the owner control (or any of it's parent) is visible
                if (!control.Visible) {
                    // An invisible owner control is dropped, so the dialog opens on its own and
                    // centred on the screen.
                    owner = null;
                } else {
                    // detect unconfortable situation when the owner window is collapsed,but the control is visible
                    var form = control.FindForm();
                    if ((form != null) && (!form.Visible || form.WindowState == FormWindowState.Minimized)) {
                        // A hidden or minimized owner form is restored so the modal dialog does
                        // not appear over a window the user cannot see.
                        form.WindowState = FormWindowState.Normal;
                    }
                }
            }
        }

        // now, if we do not have any owner, show in taskbar
        if (owner == null) {
            ShowInTaskbar = true;
            StartPosition = FormStartPosition.CenterScreen;
        } else {
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
        }

        // ReSharper disable once SuspiciousTypeConversion.Global
        var ownerForm = owner as Form;
        // A topmost owner would otherwise cover its own modal dialog, so the dialog takes on that
        // flag.
        if ((ownerForm != null) && ownerForm.TopMost) {
            TopMost = true;
        }

        return ShowDialog(owner);
    }

    /// <summary>
    /// The loop declares currentButton inside its body, so each Clicked handler captures its own
    /// button and returns that button's result.
    /// </summary>
    void IntializeButtons(DialogResult[] buttonsToShow, int defaultButtonIndex) {
        // create the buttons
        buttons = new CellButtonPainter[buttonsToShow.Length];

        for (int i = 0; i < buttonsToShow.Length; i++) {
            var currentButton = new CellButtonPainter {
                Size = new Size(72, 24)
            };
            buttons[i] = currentButton;
            currentButton.DialogResult = buttonsToShow[i];
            // If Cancel is present, Escape triggers it; with a single button, that button becomes
            // the cancel button instead.
            if (currentButton.DialogResult == DialogResult.Cancel) {
                CancelButton = currentButton;
            }
            currentButton.Text = GetDialogResultButtonText(currentButton.DialogResult);
            currentButton.Clicked += (sender, ev) => {
                DialogResult = currentButton.DialogResult;
                Close();
            };
            Controls.Add(currentButton);
        }

        if (buttons.Length == 1) {
            CancelButton = buttons[0] as IButtonControl;
        }
        // The default index is clamped to 0 when it points past the last button.
        buttons[(defaultButtonIndex < buttons.Length) ? defaultButtonIndex : 0].Select();

    }


    /// <summary>
    /// Scales the system caption height by 3/5 once it is 8 or more, so a 23-pixel caption gives a
    /// 13-pixel bold font; smaller heights are used unchanged.
    /// </summary>
    static Font GetCaptionFont() {
        int captionFontSize = SystemInformation.CaptionHeight;
        if (captionFontSize >= 8) {
            captionFontSize = (captionFontSize * 3) / 5;
        }

        return new Font("Arial", captionFontSize, FontStyle.Bold, GraphicsUnit.Pixel);
    }

    /// <summary>
    /// Works in client coordinates: the widest of the minimum window width, message, button row,
    /// checkbox and caption text wins, and the button row sits below the lowest of the message,
    /// checkbox or icon.
    /// </summary>
    void SetupDialog() {
        // calculate the total width of all buttons
        int controlsWidth = 0;
        foreach (CellButtonPainter c in buttons) {
            // Two 72-pixel buttons count as 72 + 3 + 72 = 147.
            if (controlsWidth != 0) {
                controlsWidth += 3;
            }
            controlsWidth += c.Width;
        }

        // calculate the top for all buttons
        int top = messageLabel.Bottom + 24 + 3;
        if (!string.IsNullOrEmpty(_cb.Text)) {
            top += _cb.Height + 12;
            _cb.Location = new Point(messageLabel.Left, messageLabel.Bottom + 12);
        }

        if (iconPictureBox.Width > 0) {
            // With an icon at top 24 and height 32, the row starts at least at 56 + 24 = 80.
            int newTop = iconPictureBox.Bottom + 24;
            if (newTop > top) {
                top = newTop;
            }
        }

        // put controls together & calulate the plausible dialog width
        int dlgWidth = MinimumSize.Width;
        if (dlgWidth == 0) {
            dlgWidth = SystemInformation.MinimumWindowSize.Width;
        }

        if (dlgWidth < (messageLabel.Right + 24)) {
            dlgWidth = (messageLabel.Right + 24);
        }
        if (dlgWidth < (controlsWidth + 12 + 12)) {
            dlgWidth = (controlsWidth + 12 + 12);
        }

        // The checkbox's right edge plus a 12-pixel margin also sets a lower bound on the width.
        if ((_cb != null) && (dlgWidth < _cb.Right + 12)) {
            dlgWidth = _cb.Right + 12;
        }


        // dialog width should not exceed 2/3 of screen width
        int maxWidth = (SystemInformation.WorkingArea.Width / 3) * 2;

        // calculate dialog width
        using (var fmt = StringFormat.GenericDefault) {
            fmt.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
            int captionWidth;
            using (Graphics g = CreateGraphics())
                captionWidth = 5 + (int)g.MeasureString(Text, GetCaptionFont(), 0, fmt).Width;
            // The caption text plus 5 pixels, plus 5/4 of one caption button, e.g. 200 + 5 + 45 =
            // 250, raises the width, but never above two thirds of the working area.
            int totalWidth = captionWidth + ((SystemInformation.CaptionButtonSize.Width * 5) / 4);
            int minWidth = Math.Min(maxWidth, totalWidth);
            if (dlgWidth < minWidth)
                dlgWidth = minWidth;
        }

        // set the dialog size
        Width = dlgWidth + (2 * SystemInformation.FixedFrameBorderSize.Width);
        // The client height is the row top plus the first button's height and 3 pixels; frame
        // borders and the caption bar are added on top.
        Height = top + buttons[0].Height + 3 + (2 * SystemInformation.FixedFrameBorderSize.Height) + SystemInformation.CaptionHeight;

        // line up the buttons
        int left = (dlgWidth - controlsWidth) / 2;
        for (int i = 0; i < buttons.Length; i++) {
            buttons[i].Location = new Point(left, top);
            left += buttons[i].Width + 12;
        }
        // The content panel ends 3 pixels above the buttons and spans the full client width.
        panel.Height = top - 3;
        panel.Width = ClientSize.Width;

        if (iconPictureBox.Width > 0) {
            // With an icon, the label moves right by half the spare width: for a dialog 300 wide
            // and a label ending at 200, that is (300 - 224) / 2 = 38.
            messageLabel.Left += (dlgWidth - (messageLabel.Right + 24)) / 2;
        }

        if (iconPictureBox.Width > 0 && (messageLabel.Height < iconPictureBox.Height)) {
            // A label shorter than the icon grows by half the gap, e.g. 13 against 32 becomes 22.
            messageLabel.Height += (iconPictureBox.Height - messageLabel.Height) / 2;
        }
    }

    protected override void OnVisibleChanged(EventArgs e) {
        base.OnVisibleChanged(e);

        // Activates the dialog when it becomes visible without holding focus, so keyboard input
        // reaches the selected default button.
        if (Visible && !ContainsFocus) {
            Activate();
        }
    }
}
