using System.Drawing;
using System.Windows.Forms;
using Velbebex.Common.Dal.Settings;

internal partial class DigitalIoPanel
{
    private readonly IDigitalIo portControl;
    private OnOffButton onOff;
    private Panel panelDisabled;

    /// <summary>
    /// The panel of one digital I/O line of the device.
    /// </summary>
    public DigitalIoPanel(IDigitalIo port)
    {
        portControl = port;
        channelSettings = ChannelSettings.Create(typeof(DigitalIoDirection));
        InitializeComponent();
        digitalStaticPanel.SetDutyCycle(port.PwmDutyCycle);
        UpdateDisplay();
    }

    private void InitializeComponent()
    {
        this.components = new System.ComponentModel.Container();
        this.digitalPulsePanel = new SectionDivider();
        this.digitalStaticPanel = new PwmPanel();
        this.panelDisabled = new Panel();
        this.SuspendLayout();
        this.onOff = this.digitalPulsePanel.OnOffButton;
        this.onOff.ValueChanged += new System.EventHandler(this.onOff_ValueChanged);
        this.digitalPulsePanel.Dock = DockStyle.Top;
        this.digitalStaticPanel.Dock = DockStyle.Top;
        this.digitalStaticPanel.DutyCycleChanged += this.PulsePanelPwmDutyCycleChanged;
        this.panelDisabled.Dock = DockStyle.Top;
        this.panelDisabled.Height = 44;
        this.panelDisabled.BackColor = SystemColors.ControlDark;
        this.Controls.Add(this.panelDisabled);
        this.Controls.Add(this.digitalStaticPanel);
        this.Controls.Add(this.digitalPulsePanel);
        this.Name = "DigitalIoPanel";
        this.Size = new Size(150, 90);
        this.ResumeLayout(false);
    }
}
