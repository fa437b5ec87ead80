/*
 * Shows digital port statistics in a box whose width is fixed at 170 pixels by equal minimum and
 * maximum sizes. A heading label spans both columns of the first table row. Below it, rows 1 and 2
 * hold port 0 and port 1, with channels in column 0 and threshold in column 1. Callers fill these
 * labels and show or hide the box only through the IPortStatsView members.
 */
using System.ComponentModel;
using System.Windows.Forms;

/// <summary>
/// Properties box showing the digital port statistics.
/// </summary>
internal class MsoPropertiesBox : PropertiesBoxBase, IPortStatsView
{
    
    private Label _port0ChannelsLbl;
	private Label _digitalChannelsLbl;
	private Label _port0ThresholdLbl;
	private Label _port1ChannelsLbl;
	private Label _port1ThresholdLbl;
	private TableLayoutPanel tableLayoutPanel1;
	private IContainer components;

	public MsoPropertiesBox()
	{
		InitializeComponent();
	}

	#region Designer-generated code
	protected override void Dispose(bool disposing)
	{
		if (disposing && (components != null))
			components.Dispose();

		base.Dispose(disposing);
	}

	private void InitializeComponent()
	{
		ComponentResourceManager resources = new ComponentResourceManager(typeof(MsoPropertiesBox));
		this._port0ChannelsLbl = new Label();
		this._digitalChannelsLbl = new Label();
		this._port0ThresholdLbl = new Label();
		this._port1ChannelsLbl = new Label();
		this._port1ThresholdLbl = new Label();
		this.tableLayoutPanel1 = new TableLayoutPanel();
		this.tableLayoutPanel1.SuspendLayout();
		this.SuspendLayout();
		// 
		// _port0ChannelsLbl
		// 
		resources.ApplyResources(this._port0ChannelsLbl, "_port0ChannelsLbl");
		this._port0ChannelsLbl.BackColor = System.Drawing.Color.White;
		this._port0ChannelsLbl.Name = "_port0ChannelsLbl";
		// 
		// _digitalChannelsLbl
		// 
		resources.ApplyResources(this._digitalChannelsLbl, "_digitalChannelsLbl");
		this.tableLayoutPanel1.SetColumnSpan(this._digitalChannelsLbl, 2);
		this._digitalChannelsLbl.Name = "_digitalChannelsLbl";
		// 
		// _port0ThresholdLbl
		// 
		resources.ApplyResources(this._port0ThresholdLbl, "_port0ThresholdLbl");
		this._port0ThresholdLbl.BackColor = System.Drawing.Color.White;
		this._port0ThresholdLbl.Name = "_port0ThresholdLbl";
		// 
		// _port1ChannelsLbl
		// 
		resources.ApplyResources(this._port1ChannelsLbl, "_port1ChannelsLbl");
		this._port1ChannelsLbl.BackColor = System.Drawing.Color.White;
		this._port1ChannelsLbl.Name = "_port1ChannelsLbl";
		// 
		// _port1ThresholdLbl
		// 
		resources.ApplyResources(this._port1ThresholdLbl, "_port1ThresholdLbl");
		this._port1ThresholdLbl.BackColor = System.Drawing.Color.White;
		this._port1ThresholdLbl.Name = "_port1ThresholdLbl";
		// 
		// tableLayoutPanel1
		// 
		resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
		this.tableLayoutPanel1.Controls.Add(this._digitalChannelsLbl, 0, 0);
		this.tableLayoutPanel1.Controls.Add(this._port0ThresholdLbl, 1, 1);
		this.tableLayoutPanel1.Controls.Add(this._port1ThresholdLbl, 1, 2);
		this.tableLayoutPanel1.Controls.Add(this._port0ChannelsLbl, 0, 1);
		this.tableLayoutPanel1.Controls.Add(this._port1ChannelsLbl, 0, 2);
		this.tableLayoutPanel1.Name = "tableLayoutPanel1";
		// 
		// MsoPropertiesBox
		// 
		resources.ApplyResources(this, "$this");
		this.Controls.Add(this.tableLayoutPanel1);
		this.MaximumSize = new System.Drawing.Size(170, 0);
		this.MinimumSize = new System.Drawing.Size(170, 0);
		this.Name = "MSOPropertiesBox";
		this.tableLayoutPanel1.ResumeLayout(false);
		this.tableLayoutPanel1.PerformLayout();
		this.ResumeLayout(false);
		this.PerformLayout();

	}
	#endregion

	#region IPortStatsView Members

	/// <summary>
	/// Forwards to the control's own Visible, so hiding the view hides the whole box and its table.
	/// </summary>
	bool IPortStatsView.Visible
	{
		get
		{
			return Visible;
		}
		set
		{
			Visible = value;
		}
	}

	#endregion
	
	#region IPortStatsView Members

	
	/// <summary>
	/// Each argument replaces its label's text as given, with no formatting.
	/// </summary>
	public void SetPort0Stats(string channels, string threshold)
	{
		_port0ChannelsLbl.Text = channels; 
		_port0ThresholdLbl.Text = threshold;
	}

	public void SetPort1Stats(string channels, string threshold)
	{
		_port1ChannelsLbl.Text = channels; 
		_port1ThresholdLbl.Text = threshold;
	}
	#endregion
}
