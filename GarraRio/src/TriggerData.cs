using System.Windows.Forms;

internal partial class TriggerController2
{
	/// <summary>
	/// The toolbar's trigger items, which the toolbar host places (Items); d is the drop-down of the
	/// advanced button, which shows the advanced trigger dialog.
	/// </summary>
	internal class TriggerData
	{
		public readonly ToolStripComboBox Mode = new ToolStripComboBox { DropDownStyle = ComboBoxStyle.DropDownList };

		public readonly ToolStripComboBox Source = new ToolStripComboBox { DropDownStyle = ComboBoxStyle.DropDownList };

		public readonly ToolStripComboBox Direction = new ToolStripComboBox { DropDownStyle = ComboBoxStyle.DropDownList };

		/// <summary>
		/// The threshold in volts.
		/// </summary>
		public readonly NumericUpDown Threshold = new NumericUpDown { DecimalPlaces = 3, Increment = 0.01m, Minimum = -1000m, Maximum = 1000m, Width = 70 };

		/// <summary>
		/// The pre-trigger in percent of the capture.
		/// </summary>
		public readonly NumericUpDown PreTrigger = new NumericUpDown { Maximum = 100m, Width = 50 };

		public readonly ToolStripButton DelaySwitch = new ToolStripButton { CheckOnClick = true, Text = "Delay" };

		/// <summary>
		/// The trigger delay in µs.
		/// </summary>
		public readonly NumericUpDown Delay = new NumericUpDown { DecimalPlaces = 1, Minimum = -1000000000m, Maximum = 1000000000m, Width = 80 };

		/// <summary>
		/// The number of rapid captures.
		/// </summary>
		public readonly NumericUpDown Rapid = new NumericUpDown { Minimum = 1m, Maximum = 100000m, Width = 60 };

		public readonly ToolStripDropDownButton Advanced = new ToolStripDropDownButton { Text = "Advanced" };

		public readonly ToolStripDropDown d = new ToolStripDropDown();

		public readonly ToolStripItem[] Items;

		public TriggerData()
		{
			this.Advanced.DropDown = this.d;
			this.Items = new ToolStripItem[]
			{
				this.Mode, this.Source, this.Direction, new ControlHostItem(this.Threshold), new ControlHostItem(this.PreTrigger),
				this.DelaySwitch, new ControlHostItem(this.Delay), new ControlHostItem(this.Rapid), this.Advanced
			};
		}
	}
}
