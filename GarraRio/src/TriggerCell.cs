using System;
using System.Windows.Forms;

/// <summary>
/// A tick cell of the logic trigger grid: a click toggles it and tells the column's handler.
/// </summary>
internal class TriggerCell : DataGridViewCheckBoxCell
{
	public Action<bool, TriggerCell> Clicked;

	public bool Checked
	{
		get { return Value is bool && (bool)Value; }
		set { Value = value; }
	}

	protected override void OnClick(DataGridViewCellEventArgs e)
	{
		base.OnClick(e);
		Checked = !Checked;
		if (Clicked != null)
		{
			Clicked(Checked, this);
		}
	}

	public override object Clone()
	{
		TriggerCell cell = (TriggerCell)base.Clone();
		cell.Clicked = Clicked;
		return cell;
	}
}
