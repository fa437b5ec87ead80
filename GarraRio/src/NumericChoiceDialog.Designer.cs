using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

internal partial class NumericChoiceDialog
{
	private readonly IntSpinner ark = new IntSpinner { Location = new Point(12, 12), Width = 120 };
	private readonly IntSpinner arl = new IntSpinner { Location = new Point(12, 44), Width = 120 };

	/// <summary>
	/// Each value is chosen from its own list, starting at the list's first value.
	/// </summary>
	public NumericChoiceDialog(IList<int> firstChoices, IList<int> secondChoices)
	{
		SetChoices(ark, firstChoices);
		SetChoices(arl, secondChoices);
		Button okButton = new Button { Text = "OK", Location = new Point(150, 12) };
		okButton.Click += OkButton_Click;
		Button cancelButton = new Button { Text = "Cancel", Location = new Point(150, 44), DialogResult = DialogResult.Cancel };
		AcceptButton = okButton;
		CancelButton = cancelButton;
		FormBorderStyle = FormBorderStyle.FixedDialog;
		ClientSize = new Size(240, 80);
		Controls.AddRange(new Control[] { ark, arl, okButton, cancelButton });
		ark.Value = firstChoices[0];
		arl.Value = secondChoices[0];
	}

	private static void SetChoices(IntSpinner spinner, IList<int> choices)
	{
		spinner.SetMaximum(choices.Max());
		spinner.SetMinimum(choices.Min());
		spinner.List = new ReadOnlyCollection<int>(choices);
	}
}
