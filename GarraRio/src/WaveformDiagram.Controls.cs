using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// WaveformDiagram's controls: the sketch panel, the minus (upper) and plus (lower) limit buttons at
/// its right and the offset panel with its value.
/// </summary>
internal partial class WaveformDiagram
{
    private Panel pnlDrawLines;
    private Panel pnlOffset;
    private Label lblOffsetValue;
    private Button btnPlus;
    private Button btnMinus;
    private TitledToolTip toolTip;
    private WaveformHandle waveformHandle;

    /// <summary>
    /// A tooltip whose title depends on the control it shows for.
    /// </summary>
    private sealed class TitledToolTip : ToolTip
    {
        private readonly System.Collections.Generic.Dictionary<Control, string> titles = new System.Collections.Generic.Dictionary<Control, string>();

        public TitledToolTip(IContainer container)
            : base(container)
        {
            Popup += delegate(object sender, PopupEventArgs e)
            {
                string title;
                ToolTipTitle = titles.TryGetValue(e.AssociatedControl, out title) ? title : string.Empty;
            };
        }

        public void SetToolTipTitle(Control control, string title)
        {
            titles[control] = title;
        }
    }

    private void InitializeComponent()
    {
        components = new Container();
        toolTip = new TitledToolTip(components);
        pnlDrawLines = new Panel { Dock = DockStyle.Fill };
        btnMinus = new Button { Text = "-", Size = new Size(24, 24), Location = new Point(150, 20) };
        btnPlus = new Button { Text = "+", Size = new Size(24, 24), Location = new Point(150, 76) };
        lblOffsetValue = new Label { AutoSize = true, Location = new Point(4, 4) };
        pnlOffset = new Panel { Dock = DockStyle.Right, Width = 60 };
        pnlOffset.Controls.Add(lblOffsetValue);
        pnlDrawLines.Controls.AddRange(new Control[] { btnMinus, btnPlus });
        Controls.Add(pnlDrawLines);
        Controls.Add(pnlOffset);
        Size = new Size(240, 120);
    }
}
