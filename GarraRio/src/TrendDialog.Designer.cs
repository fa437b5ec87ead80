using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Velbebex.GarraRio;
using Velbebex.GarraRio.ProcessingBlocks.Measurements;

internal partial class TrendDialog
{
    private readonly ChannelManager channels;
    private readonly IMeasurementManager manager;
    private readonly Measurement measurement;
    private readonly HarmonicSettings options;
    private readonly MeasurementBase[] measurements;

    private ToolTip toolTip;
    private Label labelSource;
    private ComboBox comboSource;
    private Label labelOutputMetric;
    private PictureBox pictureOutputMetricIcon;
    private ComboBox comboOutputMetricName;
    private Label labelScope;
    private ComboBox comboChannel;
    private Button btnAdvancedMeasurements;
    private Label advancedOptionsLabel;
    private Panel autoCheckBoxPanel;
    private CheckBox harmonicGatingCheckbox;
    private CheckBox gatingHarmonicsCheckbox;
    private Label labelHarmonicRangeMin;
    private Label labelHarmonicRangeMax;
    private NumericUpDown velbebexNumericHarmonicRangeMin;
    private NumericUpDown velbebexNumericHarmonicRangeMax;

    /// <summary>
    /// Offers the channels of the view and the measurements of its kind (spectrum measurements on
    /// spectrum views); OK adds the measurement, or applies the edit, through the manager.
    /// </summary>
    private TrendDialog(string title, ChannelManager context, IMeasurementManager selection, ExistingMeasurement measurement, ViewType viewType, HarmonicSettings options)
    {
        channels = context;
        manager = selection;
        this.measurement = measurement as Measurement;
        this.options = new HarmonicSettings(options ?? new HarmonicSettings());
        measurements = Array.FindAll(MeasurementRegistry.GetMeasurements(), m => (m is SpectrumMeasurementCommon) == (viewType == ViewType.SpectrumView));
        InitializeComponent();
        Text = title;
        SetApplyVisible(false);

        comboSource.Items.AddRange(channels.GetAvailableChannels());
        foreach (MeasurementBase m in measurements)
        {
            comboOutputMetricName.Items.Add(m.FriendlyName);
        }
        velbebexNumericHarmonicRangeMin.Value = this.options.GetHarmonicArea();
        velbebexNumericHarmonicRangeMax.Value = this.options.GetHarmonicLevel();

        MeasurementScope scope = MeasurementScope.WholeTrace;
        if (this.measurement != null)
        {
            comboSource.SelectedItem = this.measurement.Channel;
            comboOutputMetricName.SelectedIndex = GetMeasurementIndex(this.measurement.Strategy.Guid);
            scope = this.measurement.MeasurementScope;
        }
        else if (measurements.Length > 0)
        {
            comboOutputMetricName.SelectedIndex = 0;
        }
        if (comboSource.SelectedIndex < 0 && comboSource.Items.Count > 0)
        {
            comboSource.SelectedIndex = 0;
        }
        if (SelectedMeasurement != null)
        {
            ScopeChanged(scope);
        }
        HideAdvancedOptionsUi();
    }

    private MeasurementBase SelectedMeasurement
    {
        get { return comboOutputMetricName.SelectedIndex < 0 ? null : measurements[comboOutputMetricName.SelectedIndex]; }
    }

    private MeasurementScope SelectedScope
    {
        get { return comboChannel.SelectedItem is MeasurementScope scope ? scope : MeasurementScope.WholeTrace; }
    }

    /// <summary>The scopes that the selected measurement offers.</summary>
    private MeasurementScope[] Scopes
    {
        get
        {
            List<MeasurementScope> scopes = new List<MeasurementScope>();
            foreach (MeasurementScope scope in Enum.GetValues(typeof(MeasurementScope)))
            {
                if ((SelectedMeasurement.AvailableMeasurementScopes & scope) != 0)
                {
                    scopes.Add(scope);
                }
            }
            return scopes.ToArray();
        }
    }

    private void comboOutputMetricName_SelectedIndexChanged(object sender, EventArgs e)
    {
        ScopeChanged(SelectedScope);
        btnAdvancedMeasurements.Enabled = advancedOptionsLabel.Enabled = RequiresHarmonicOptions(SelectedMeasurement);
    }

    protected override void OnFormClosed(FormClosedEventArgs e)
    {
        base.OnFormClosed(e);
        if (DialogResult != DialogResult.OK || comboSource.SelectedItem == null || SelectedMeasurement == null)
        {
            return;
        }
        HarmonicSettings settings = new HarmonicSettings(options);
        if (velbebexNumericHarmonicRangeMin.Enabled)
        {
            settings.SetHarmonicArea((int)velbebexNumericHarmonicRangeMin.Value);
            settings.SetHarmonicLevel((int)velbebexNumericHarmonicRangeMax.Value);
        }
        Channel2 channel = (Channel2)comboSource.SelectedItem;
        MeasurementBase kind = MeasurementRegistry.FindByGuid(SelectedMeasurement.Guid.ToString());
        if (measurement == null)
        {
            manager.CreateAndAdd(channel, kind, SelectedScope, settings, false);
        }
        else
        {
            manager.Edit(measurement, channel, kind, SelectedScope, settings, measurement.Lowpass);
        }
    }

    private void InitializeComponent()
    {
        toolTip = new ToolTip();
        labelSource = new Label();
        comboSource = new ComboBox();
        labelOutputMetric = new Label();
        pictureOutputMetricIcon = new PictureBox();
        comboOutputMetricName = new ComboBox();
        labelScope = new Label();
        comboChannel = new ComboBox();
        btnAdvancedMeasurements = new Button();
        advancedOptionsLabel = new Label();
        autoCheckBoxPanel = new Panel();
        harmonicGatingCheckbox = new CheckBox();
        gatingHarmonicsCheckbox = new CheckBox();
        labelHarmonicRangeMin = new Label();
        labelHarmonicRangeMax = new Label();
        velbebexNumericHarmonicRangeMin = new NumericUpDown();
        velbebexNumericHarmonicRangeMax = new NumericUpDown();
        SuspendLayout();

        labelSource.Location = new Point(12, 15);
        labelSource.Size = new Size(100, 16);
        labelSource.Text = "Channel";
        comboSource.DropDownStyle = ComboBoxStyle.DropDownList;
        comboSource.Location = new Point(130, 12);
        comboSource.Size = new Size(180, 21);

        labelOutputMetric.Location = new Point(12, 45);
        labelOutputMetric.Size = new Size(100, 16);
        labelOutputMetric.Text = "Measurement";
        pictureOutputMetricIcon.Location = new Point(110, 44);
        pictureOutputMetricIcon.Size = new Size(16, 16);
        comboOutputMetricName.DropDownStyle = ComboBoxStyle.DropDownList;
        comboOutputMetricName.Location = new Point(130, 42);
        comboOutputMetricName.Size = new Size(180, 21);
        comboOutputMetricName.SelectedIndexChanged += comboOutputMetricName_SelectedIndexChanged;

        labelScope.Location = new Point(12, 75);
        labelScope.Size = new Size(110, 16);
        labelScope.Text = "Section of graph";
        comboChannel.DropDownStyle = ComboBoxStyle.DropDownList;
        comboChannel.Location = new Point(130, 72);
        comboChannel.Size = new Size(180, 21);

        btnAdvancedMeasurements.Location = new Point(12, 104);
        btnAdvancedMeasurements.Size = new Size(24, 24);
        btnAdvancedMeasurements.Click += btnAdvancedMeasurements_Click;
        advancedOptionsLabel.Location = new Point(42, 109);
        advancedOptionsLabel.Size = new Size(150, 16);
        advancedOptionsLabel.Text = "Advanced";
        advancedOptionsLabel.Click += advancedOptionsLabel_Click;
        toolTip.SetToolTip(btnAdvancedMeasurements, "Harmonic options");

        harmonicGatingCheckbox.Location = new Point(0, 0);
        harmonicGatingCheckbox.Size = new Size(290, 20);
        harmonicGatingCheckbox.Text = "Set harmonic options";
        harmonicGatingCheckbox.CheckedChanged += gatingCheckbox_CheckedChanged;
        gatingHarmonicsCheckbox.Checked = true;
        gatingHarmonicsCheckbox.Enabled = false;
        gatingHarmonicsCheckbox.Location = new Point(16, 24);
        gatingHarmonicsCheckbox.Size = new Size(270, 20);
        gatingHarmonicsCheckbox.Text = "Default harmonic options";
        gatingHarmonicsCheckbox.CheckedChanged += gatingHarmonicsCheckbox_CheckChanged;
        labelHarmonicRangeMin.Location = new Point(16, 56);
        labelHarmonicRangeMin.Size = new Size(180, 16);
        labelHarmonicRangeMin.Text = "Bins either side of a tone";
        velbebexNumericHarmonicRangeMin.Location = new Point(200, 54);
        velbebexNumericHarmonicRangeMin.Maximum = 1000;
        velbebexNumericHarmonicRangeMin.Size = new Size(70, 20);
        labelHarmonicRangeMax.Location = new Point(16, 86);
        labelHarmonicRangeMax.Size = new Size(180, 16);
        labelHarmonicRangeMax.Text = "Highest harmonic";
        velbebexNumericHarmonicRangeMax.Location = new Point(200, 84);
        velbebexNumericHarmonicRangeMax.Maximum = 1000;
        velbebexNumericHarmonicRangeMax.Size = new Size(70, 20);
        SetOptionsEnabled(false);

        autoCheckBoxPanel.Location = new Point(12, 136);
        autoCheckBoxPanel.Size = new Size(300, 120);
        autoCheckBoxPanel.Controls.AddRange(new Control[] { harmonicGatingCheckbox, gatingHarmonicsCheckbox, labelHarmonicRangeMin, velbebexNumericHarmonicRangeMin, labelHarmonicRangeMax, velbebexNumericHarmonicRangeMax });

        mainPanel.Controls.AddRange(new Control[] { labelSource, comboSource, labelOutputMetric, pictureOutputMetricIcon, comboOutputMetricName, labelScope, comboChannel, btnAdvancedMeasurements, advancedOptionsLabel, autoCheckBoxPanel });
        ClientSize = new Size(420, 260);
        Name = "TrendDialog";
        ResumeLayout(false);
    }
}
