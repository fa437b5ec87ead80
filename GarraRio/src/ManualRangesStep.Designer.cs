using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;
using Velbebex.Common.Dal;
using Velbebex.Common.DalDefinitions;

internal partial class ManualRangesStep
{
	private ProbeTranslation.Entry _editedRange;
	private ListView _rangesListBox;
	private VariantComboBox _variantsList;
	private NumericUpDown _minimumBox;
	private NumericUpDown _maximumBox;

	private void InitializeComponent()
	{
		this._addRemoveRangesLabel = new Label();
		this._variantsList = new VariantComboBox();
		this._rangesListBox = new ListView();
		this._rangesLayoutPanel = new LayoutPanel();
		this._editRangesLabel = new Label();
		this._minimumBox = new NumericUpDown();
		this._maximumBox = new NumericUpDown();
		this._newRangeButton = new Button();
		this._editRangeButton = new Button();
		this._deleteRangeButton = new Button();
		this._additionalButton = new Button();
		this._volatilityNote = new Label();
		this.SuspendLayout();
		this._addRemoveRangesLabel.Text = "Ranges of the probe:";
		this._addRemoveRangesLabel.Dock = DockStyle.Top;
		this._variantsList.Dock = DockStyle.Top;
		this._rangesListBox.Dock = DockStyle.Fill;
		this._rangesListBox.View = View.List;
		this._rangesListBox.MultiSelect = false;
		this._rangesListBox.HideSelection = false;
		this._rangesListBox.KeyUp += new KeyEventHandler(this.OnRangesListKeyUp);
		this._rangesListBox.SelectedIndexChanged += delegate { UpdateRangeControls(); };
		this._editRangesLabel.Text = "Minimum / maximum:";
		this._editRangesLabel.AutoSize = true;
		foreach (NumericUpDown box in new[] { this._minimumBox, this._maximumBox })
		{
			box.DecimalPlaces = 3;
			box.Minimum = -1000000m;
			box.Maximum = 1000000m;
		}
		this._newRangeButton.Text = "New";
		this._newRangeButton.Click += new EventHandler(this.OnNewRangeButtonClick);
		this._editRangeButton.Text = "Edit";
		this._editRangeButton.Click += new EventHandler(this.OnEditRangeButtonClick);
		this._deleteRangeButton.Text = "Delete";
		this._deleteRangeButton.Click += new EventHandler(this.OnDeleteRangeButtonClick);
		this._additionalButton.Visible = false;
		this._volatilityNote.AutoSize = true;
		FlowLayoutPanel edit = new FlowLayoutPanel();
		edit.Dock = DockStyle.Bottom;
		edit.Height = 64;
		edit.Controls.AddRange(new Control[] { this._editRangesLabel, this._minimumBox, this._maximumBox, this._newRangeButton, this._editRangeButton, this._deleteRangeButton, this._additionalButton, this._volatilityNote });
		this._rangesLayoutPanel.Dock = DockStyle.Fill;
		this._rangesLayoutPanel.Controls.Add(this._rangesListBox);
		this._rangesLayoutPanel.Controls.Add(edit);
		this.Controls.Add(this._rangesLayoutPanel);
		this.Controls.Add(this._variantsList);
		this.Controls.Add(this._addRemoveRangesLabel);
		this.Controls.SetChildIndex(this._rangesLayoutPanel, 0);
		this.Name = "ManualRangesStep";
		this.StepTitle = "Manual ranges";
		this.StepHelpRequested += new HelpEventHandler(this.OnHelpRequested);
		this.ResumeLayout(false);
	}

	private void PopulateRangeLists(ProbeTranslation ranges)
	{
		_rangesListBox.Items.Clear();
		foreach (ProbeTranslation.Entry range in ranges)
		{
			_rangesListBox.Items.Add(String.Format(CultureInfo.CurrentCulture, "{0} .. {1}", range.ScaledMin, range.ScaledMax));
		}
	}

	/// <summary>
	/// Marks the range at index of the given probe as the one being edited; another probe's id or
	/// an index of -1 clears it.
	/// </summary>
	private void SetEditingRange(Guid probeId, int index)
	{
		ProbeTranslation ranges = _sequencer.CurrentRanges();
		_editedRange = probeId == _sequencer.a().Guid && index >= 0 && index < ranges.Count ? ranges[index] : null;
		_rangeEntryEditRangeCount = _editedRange == null ? -1 : index;
	}

	private void UpdateRangeControls()
	{
		ProbeTranslation.Entry range = SelectedRange();
		if (range != null)
		{
			_minimumBox.Value = (decimal)range.ScaledMin;
			_maximumBox.Value = (decimal)range.ScaledMax;
			SetEditingRange(_sequencer.a().Guid, _rangesListBox.SelectedIndices[0]);
		}
		EnableListBoxButtons();
	}

	private ProbeTranslation.Entry SelectedRange()
	{
		return _rangesListBox.SelectedIndices.Count == 0 ? null : _sequencer.CurrentRanges()[_rangesListBox.SelectedIndices[0]];
	}

	private ProbeTranslation.Entry EnteredRange()
	{
		return new ProbeTranslation.Entry((float)Math.Min(_minimumBox.Value, _maximumBox.Value), (float)Math.Max(_minimumBox.Value, _maximumBox.Value));
	}

	private void NewRange()
	{
		_sequencer.CurrentRanges().Add(EnteredRange());
		RaiseUpdateRequired(true);
	}

	private void EditRange()
	{
		if (_editedRange != null)
		{
			_sequencer.CurrentRanges()[_rangeEntryEditRangeCount] = EnteredRange();
		}
	}

	private void DeleteRange()
	{
		ProbeTranslation.Entry range = SelectedRange();
		if (range != null)
		{
			_sequencer.CurrentRanges().Remove(range);
			SetEditingRange(Guid.Empty, -1);
		}
	}

	/// <summary>
	/// Shows the probe's ranges again, selecting the last one when selectLast.
	/// </summary>
	private void RaiseUpdateRequired(bool selectLast)
	{
		int selected = selectLast ? _sequencer.CurrentRanges().Count - 1 : _rangeEntryEditRangeCount;
		PopulateRangeLists(_sequencer.CurrentRanges());
		if (selected >= 0 && selected < _rangesListBox.Items.Count)
		{
			_rangesListBox.Items[selected].Selected = true;
		}
		UpdateRangeControls();
	}

	private class VariantComboBox : ComboBox
	{
		public VariantComboBox()
		{
			DropDownStyle = ComboBoxStyle.DropDownList;
		}

		public void AddItems(IEnumerable<DeviceVariant> variants)
		{
			foreach (DeviceVariant variant in variants)
			{
				Items.Add(variant);
			}
		}

		public void SelectItem(object item)
		{
			SelectedItem = item;
		}
	}
}
