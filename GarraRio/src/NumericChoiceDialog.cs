/*
 * Form exposing two integers read from and written to its ark and arl controls; OK sets
 * DialogResult and closes.
 */
using System;
using System.Windows.Forms;
using Velbebex.GarraRio.Properties;

/// <summary>
/// Dialog for choosing two numeric values.
/// </summary>
internal partial class NumericChoiceDialog : Form
{
	#region Member functions

	public int FirstValue
	{
		get { return ark.Value; }
		set
		{
			// A value absent from the control's List throws ArgumentException and leaves the
			// current value unchanged.
			if (!ark.List.Contains(value)) { throw new ArgumentException(); }
			ark.Value = value;
		}
	}

	public int SecondValue
	{
		get { return arl.Value; }
		set
		{
			if (!arl.List.Contains(value)) { throw new ArgumentException(); }
			arl.Value = value;
		}
	}

	private void OkButton_Click(object sender, EventArgs e)
	{
		DialogResult = DialogResult.OK;
		Close();
	} // OkButton_Click

	#endregion
} // NumericChoiceDialog
