using System.Windows.Forms;

/// <summary>
/// The advanced dialog's view of the Digital trigger type: the pattern grid of the logic analyser
/// channels.
/// </summary>
internal class DigitalTriggerView : UserControl, IEnableable
{
	private readonly IDeviceModelProvider modelProvider;

	private readonly ColourConfig colours;

	private LogicTriggerPanel panel;

	public DigitalTriggerView(IDeviceModelProvider modelProvider, ColourConfig colours)
	{
		this.modelProvider = modelProvider;
		this.colours = colours;
		this.b();
	}

	public LogicTriggerPanel Panel => this.panel;

	/// <summary>
	/// The view's controller.
	/// </summary>
	public IEnableable a()
	{
		return this;
	}

	/// <summary>
	/// Rebuilds the grid from the device's current logic analyser channels.
	/// </summary>
	public void b()
	{
		if (this.panel != null)
		{
			this.Controls.Remove(this.panel);
			this.panel.Dispose();
		}
		this.panel = new LogicTriggerPanel(this.modelProvider, null, this.colours);
		this.Controls.Add(this.panel);
		this.Size = this.panel.Size;
	}

	public void ModelUpdate()
	{
		this.panel.Presenter.ModelUpdate();
	}
}
