using System.Windows.Forms;

internal partial class BinaryHexDialog
{
    private TextBox txtBinary;
    private TextBox txtHex;
    private bool bTextBoxEntered;

    /// <summary>Told false when the dialog closes.</summary>
    public ValueChangedHandler<bool> ChangeNotifier;

    public BinaryHexDialog(PatternData data, ValueChangedHandler<bool> changeNotifier)
    {
        ChangeNotifier = changeNotifier;
        txtBinary = new TextBox();
        txtHex = new TextBox();
        txtBinary.KeyPress += txtBinary_KeyPress;
        txtBinary.TextChanged += txtBinary_TextChanged;
        txtHex.KeyPress += txtHex_KeyPress;
        txtHex.TextChanged += txtHex_TextChanged;
        FlowLayoutPanel layout = new FlowLayoutPanel();
        layout.Dock = DockStyle.Fill;
        layout.FlowDirection = FlowDirection.TopDown;
        layout.Controls.AddRange(new Control[] { txtBinary, txtHex });
        mainPanel.Controls.Add(layout);
        FormClosed += OnDialogClosed;
        LoadPattern(data);
    }
}
