/*
 * Lays the spectrum settings out as a two-column grid of caption and control rows and wires each
 * change back into the cloned settings. A change in any drop-down first reads all five selections
 * into the clone, then updates which controls are enabled and resets the drop-downs. The scale
 * selector then calls OnSelectionChanged instead of OnSettingChanged. The reference box reacts to
 * key presses and to losing focus.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Velbebex.Common;

/// <summary>
/// SpectrumSettingsPanel's other half: its controls. The panel edits a copy of the active window's
/// spectrum settings; each change is stored in the copy and pushed to the window (ApplySettings).
/// </summary>
internal partial class SpectrumSettingsPanel
{
	/// <summary>
	/// This list follows FFTMode's declaration order, so a selected index casts straight to the
	/// enum.
	/// </summary>
	private static readonly string[] DisplayModeNames = Enum.GetNames(typeof(FftProcessor.FFTMode));
	/// <summary>
	/// StoreSelections casts the selected index to FFTWindow, so this order must match that enum's
	/// values.
	/// </summary>
	private static readonly string[] WindowTypeNames = { "Rectangle", "Bartlett", "Blackman", "Hamming", "Hann", "Gauss", "Triangle", "Blackman-Harris", "Flat top" };
	private static readonly string[] LogUnitNames = { "dBV", "dBu", "dBm", "Arbitrary dB" };

	private SettingComboBox displayModeComboBox;
	private SettingComboBox frequencyBandComboBox;
	private SettingComboBox windowTypeComboBox;
	private SettingComboBox scaleTypeSelector;
	private SettingComboBox logUnitComboBox;
	private TextBox referenceTextBox;
	private CloseButton actionButton;

	public SpectrumSettingsPanel(InterfaceManager interfaceManager)
	{
		InitializeComponent();
		this.interfaceManager = interfaceManager;
		spectrumSettings = interfaceManager.a().SpectrumConfig.Clone();
		// The lists are filled before any handler is attached, so populating them stores nothing.
		PopulateControls();
		foreach (SettingComboBox comboBox in new[] { displayModeComboBox, frequencyBandComboBox, windowTypeComboBox, logUnitComboBox })
		{
			// StoreSelections is attached first, and handlers run in the order they were added, so
			// the clone already holds the new value when OnSettingChanged runs.
			comboBox.SelectedIndexChanged += new EventHandler(StoreSelections);
			comboBox.SelectedIndexChanged += new EventHandler(OnSettingChanged);
		}
		scaleTypeSelector.SelectedIndexChanged += new EventHandler(StoreSelections);
		scaleTypeSelector.SelectedIndexChanged += new EventHandler(OnSelectionChanged);
		referenceTextBox.KeyDown += new KeyEventHandler(OnReferenceKeyDown);
		referenceTextBox.Leave += new EventHandler(OnReferenceLeave);
		actionButton.Click += new EventHandler(OnActionClick);
	}

	private void StoreSelections(object sender, EventArgs e)
	{
		// Every selection is written on each change. An empty selection passes -1 through
		// unchanged.
		spectrumSettings.SetDisplayMode((FftProcessor.FFTMode)displayModeComboBox.j());
		spectrumSettings.SetFrequencyBand(frequencyBandComboBox.j());
		spectrumSettings.SetWindowType((FastFourierTransform.FFTWindow)windowTypeComboBox.j());
		spectrumSettings.SetScaleType(scaleTypeSelector.j());
		spectrumSettings.SetLogUnit(logUnitComboBox.j());
		UpdateControlsEnabledState();
		SpectrumComboBoxesReset();
	}

	/// <summary> The bands the settings take, by their highest frequency </summary>
	private string[] FrequencyBandNames()
	{
		// Probing a clone leaves the real settings on their current band.
		SpectrumSettings probe = spectrumSettings.Clone();
		List<string> names = new List<string>();
		// Tries bands from 0 upward until GetFrequencyBand reads back something other than the
		// band just set. That is the loop's only exit.
		for (int band = 0; ; band++)
		{
			probe.SetFrequencyBand(band);
			if (probe.GetFrequencyBand() != band)
			{
				return names.ToArray();
			}
			float hz = probe.GetMaxFrequency();
			// For example, 2,500,000 gives "2.5 MHz", 20,000 gives "20 kHz" and 500 gives "500
			// Hz".
			names.Add(hz >= 1e6f ? hz / 1e6f + " MHz" : hz >= 1e3f ? hz / 1e3f + " kHz" : hz + " Hz");
		}
	}

	/// <summary>
	/// The six AddRow calls fill rows 0 to 5, so the Close button goes into row 6, beside the
	/// captions.
	/// </summary>
	private void InitializeComponent()
	{
		components = new System.ComponentModel.Container();
		layoutPanel = new TableLayoutPanel();
		displayModeComboBox = new SettingComboBox();
		frequencyBandComboBox = new SettingComboBox();
		windowTypeComboBox = new SettingComboBox();
		scaleTypeSelector = new SettingComboBox();
		logUnitComboBox = new SettingComboBox();
		referenceTextBox = new TextBox();
		actionButton = new CloseButton();
		SuspendLayout();
		layoutPanel.ColumnCount = 2;
		layoutPanel.AutoSize = true;
		AddRow("Display mode", displayModeComboBox);
		AddRow("Frequency range", frequencyBandComboBox);
		AddRow("Window", windowTypeComboBox);
		AddRow("Scale", scaleTypeSelector);
		AddRow("Log unit", logUnitComboBox);
		AddRow("Reference", referenceTextBox);
		scaleTypeSelector.b(new[] { "Logarithmic", "Linear" });
		actionButton.Text = "Close";
		layoutPanel.Controls.Add(actionButton, 1, layoutPanel.RowCount);
		FlowDirection = FlowDirection.TopDown;
		AutoSize = true;
		Controls.Add(layoutPanel);
		Name = "SpectrumSettingsPanel";
		ResumeLayout(true);
	}

	private void AddRow(string caption, Control control)
	{
		// The post-increment returns the old count as this row's index and grows the table, so
		// rows stack in call order.
		int row = layoutPanel.RowCount++;
		layoutPanel.Controls.Add(new Label { Text = caption, AutoSize = true, Anchor = AnchorStyles.Left }, 0, row);
		control.Width = 120;
		layoutPanel.Controls.Add(control, 1, row);
	}

	private class SettingComboBox : ComboBox
	{
		public SettingComboBox()
		{
			// DropDownList restricts choices to listed items, so an index always maps to an entry.
			DropDownStyle = ComboBoxStyle.DropDownList;
		}

		public void b(string[] items)
		{
			Items.Clear();
			Items.AddRange(items);
		}

		public void a(int index)
		{
			// An out-of-range index selects nothing, because assigning SelectedIndex past the
			// items throws.
			SelectedIndex = index < Items.Count ? index : -1;
		}

		public int j()
		{
			return SelectedIndex;
		}

		public int b()
		{
			return SelectedIndex;
		}

		public string m()
		{
			// With nothing selected, Convert.ToString returns an empty string.
			return Convert.ToString(SelectedItem);
		}
	}

	/// <summary> Closes the drop-down the panel is shown in </summary>
	private class CloseButton : Button
	{
		public void a()
		{
			// Walks up the parent chain and closes only the first ToolStripDropDown it finds. If
			// there is none, nothing happens.
			for (Control parent = Parent; parent != null; parent = parent.Parent)
			{
				ToolStripDropDown dropDown = parent as ToolStripDropDown;
				if (dropDown != null)
				{
					dropDown.Close();
					return;
				}
			}
		}
	}
}
