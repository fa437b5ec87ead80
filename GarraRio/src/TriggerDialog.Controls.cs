/*
 * Shows the advanced trigger types as a tile list with Close and Help buttons, and acts as the
 * view that a presenter drives. The presenter is attached through a, fills the list through
 * PopulateAdvTriggerTypes and moves the selection through SetTriggerType. When the user picks a
 * tile, the choice goes back to the presenter as an index. The suspendUpdates flag keeps a
 * selection set by the presenter from being sent straight back to it.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using AdvancedTriggerType = Velbebex.GarraRio.DeviceConfiguration.Adapters.TriggerAdapters.AdvancedTriggerType;

internal partial class TriggerDialog
{
	/// <summary>
	/// The list of trigger types.
	/// </summary>
	private ListView ipc;

	/// <summary>
	/// The drop-down that shows the dialog.
	/// </summary>
	private ToolStripDropDown iov;

	private Button closeButton;

	private Button helpButton;

	/// <summary>
	/// host may be null: the dialog is then built but placed in no drop-down, and iov stays null.
	/// </summary>
	public TriggerDialog(ToolStripDropDown host)
	{
		this.components = new System.ComponentModel.Container();
		this.imageList = new ImageList(this.components) { ImageSize = new Size(48, 32), ColorDepth = ColorDepth.Depth24Bit };
		this.ipc = new ListView { Location = new Point(4, 4), Size = new Size(330, 290), View = View.Tile, TileSize = new Size(306, 36), LargeImageList = this.imageList, MultiSelect = false, HideSelection = false };
		this.ipc.SelectedIndexChanged += this.TypeList_SelectedIndexChanged;
		this.closeButton = new Button { Text = "Close", Location = new Point(4, 300), Size = new Size(72, 23) };
		this.closeButton.Click += this.CloseButton_Click;
		this.helpButton = new Button { Text = "Help", Location = new Point(82, 300), Size = new Size(72, 23) };
		this.helpButton.Click += this.HelpButton_Click;
		this.Padding = new Padding(6);
		this.Size = new Size(820, 330);
		this.Controls.Add(this.ipc);
		this.Controls.Add(this.closeButton);
		this.Controls.Add(this.helpButton);
		this.iov = host;
		if (host != null)
		{
			// AutoSize is off, so the host item takes the dialog's fixed 820x330 size.
			host.Items.Add(new ControlHostItem(this) { AutoSize = false, Size = this.Size });
		}
	}

	public void a(AdvancedTriggerPresenter presenter)
	{
		this.presenter = presenter;
	}

	private void TypeList_SelectedIndexChanged(object sender, System.EventArgs e)
	{
		// A change is forwarded only if a presenter is attached, no SetTriggerType call is running
		// and something is selected. Clearing the selection sends nothing. MultiSelect is off, so
		// index 0 is the only selection.
		if (!this.suspendUpdates && this.presenter != null && this.ipc.SelectedIndices.Count > 0)
		{
			this.presenter.SelectTriggerType(this.ipc.SelectedIndices[0]);
		}
	}

	/// <summary>
	/// Images and items are rebuilt in step, so each item's image index is its own position: the
	/// third type gets image 2. The list order is the index later passed to SelectTriggerType.
	/// images must hold every listed type, or the dictionary lookup throws.
	/// </summary>
	void IAdvancedTriggerView.PopulateAdvTriggerTypes(List<AdvancedTriggerType> triggerTypes, ChannelSettings triggerNames, Dictionary<AdvancedTriggerType, Image> images)
	{
		this.ipc.BeginUpdate();
		this.ipc.Items.Clear();
		this.imageList.Images.Clear();
		foreach (AdvancedTriggerType type in triggerTypes)
		{
			this.imageList.Images.Add(images[type]);
			this.ipc.Items.Add(triggerNames.GetResourceString(type), this.imageList.Images.Count - 1);
		}
		this.ipc.EndUpdate();
	}

	void IAdvancedTriggerView.SetTriggerType(int typeIndex)
	{
		// The earlier flag is restored rather than cleared, so a call nested inside another
		// suspended update stays suspended. An index out of range leaves nothing selected.
		bool suspended = this.suspendUpdates;
		this.suspendUpdates = true;
		this.ipc.SelectedIndices.Clear();
		if (typeIndex >= 0 && typeIndex < this.ipc.Items.Count)
		{
			this.ipc.Items[typeIndex].Selected = true;
			this.ipc.Items[typeIndex].EnsureVisible();
		}
		this.suspendUpdates = suspended;
	}
}
