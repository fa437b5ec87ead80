using System;
using System.Windows.Forms;

/// <summary>
/// MenuController's other half: the buffer navigator strip (first, previous, the buffer number,
/// "of N", next, last) driven by its BufferNavigatorPresenter.
/// </summary>
internal partial class MenuController
{
	private readonly ToolbarButtons ewo = new ToolbarButtons();
	private readonly ToolStrip ewp = new ToolStrip();
	private readonly NumericUpDown bufferNumber = new NumericUpDown { MinimumSize = new System.Drawing.Size(50, 0) };
	private readonly ToolStripLabel elementCount = new ToolStripLabel();

	public MenuController(InterfaceManager interfaceManager)
	{
		this.ewo.a.Click += new EventHandler(this.OnPreviousClicked);
		this.ewo.b.Click += new EventHandler(this.OnNextClicked);
		this.ewo.c.Click += delegate { this.bufferNavigator.SeekTo(BufferPosition.First); };
		this.ewo.ewt.Click += delegate { this.bufferNavigator.SeekTo(BufferPosition.Last); };
		this.ewp.Items.AddRange(new ToolStripItem[] { this.ewo.c, this.ewo.a, new ControlHostItem(this.bufferNumber), this.elementCount, this.ewo.b, this.ewo.ewt });
		this.bufferNavigator = new BufferNavigatorPresenter(this, interfaceManager);
		this.bufferNumber.DataBindings.Add("Value", this.bufferNavigator, "CurrentBuffer", false, DataSourceUpdateMode.OnPropertyChanged);
		// Mono's binding does not listen to INotifyPropertyChanged, so the number is read back here
		// (not while no buffer is held: the box's maximum is then 0).
		this.bufferNavigator.PropertyChanged += delegate { if (this.bufferNavigator.CurrentBuffer <= this.bufferNumber.Maximum) this.bufferNumber.DataBindings[0].ReadValue(); };
	}

	public ToolStrip Strip
	{
		get { return this.ewp; }
	}

	/// <summary> The number of buffers, the highest one the buffer number takes </summary>
	public void SetElementCountValue(int value)
	{
		this.bufferNumber.Maximum = value;
	}

	public void SetElementCountText(string text)
	{
		this.elementCount.Text = text;
	}
}
