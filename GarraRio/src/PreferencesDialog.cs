/*
 * Builds a tabbed preferences dialog and wires its controls to per-setting controllers, all
 * collected in one SettingsPageGroup. Most controllers receive the dialog itself and push stored
 * values back through its public setters, while control events forward the user's edits to the
 * controllers. OnLoad has each controller load its values, then marks every page unchanged. Apply
 * runs from the Apply button or when the dialog closes with OK, and it shows a restart notice only
 * when that apply is the one that raises the group's restart flag. Closing disposes the group
 * after any apply.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// The preferences dialog: one tab of pages each; OK applies every page and closes, Apply applies,
/// Cancel closes leaving the stored settings as they were, Reset restores every page's defaults.
/// </summary>
internal class PreferencesDialog : DialogBase, IApplyable
{
    /// <summary>
    /// Every caption, tab title and message is looked up by key from the resources of this type.
    /// </summary>
    private readonly ComponentResourceManager text = new ComponentResourceManager(typeof(PreferencesDialog));
    /// <summary>
    /// Assigned in the constructor before any controller exists; the controllers join it only at
    /// the end of the constructor.
    /// </summary>
    private readonly SettingsPageGroup pages;
    private readonly TabControl tabs = new TabControl();
    private readonly TabPage generalSheet;
    private readonly TabPage samplingSheet;
    private readonly TabPage printingSheet;
    private readonly TabPage languagesSheet;
    private readonly ColourPageView colourPage = new ColourPageView { Dock = DockStyle.Fill };

    private readonly OperatingModePage operatingMode;
    private readonly CollectionTimeUnitController collectionTimeUnit;
    private readonly MeasurementSystemPage measurementSystem;
    private readonly SincFilterPage sincFilter;
    private readonly MeasurementStoreController measurementStore;
    private readonly FilePreferenceController filePreference;
    private readonly WaveformBufferController waveformBuffer;
    private readonly PrinterPreferencePage printerPreferences;
    private readonly LanguagePage language;

    private readonly CheckBox realTimeBox;
    private readonly ComboBox measurementSystemBox = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 160 };
    /// <summary>
    /// NumberBox starts each box at its minimum, so this box holds 1 until a value is loaded.
    /// </summary>
    private readonly NumericUpDown sincSizeBox = NumberBox(1, 1000000000);
    private readonly CheckBox sincActiveBox;
    private readonly NumericUpDown bufferLimitBox = NumberBox(1, 10000);
    private readonly NumericUpDown filesBox = NumberBox(1, 10000);
    private readonly NumericUpDown waveformBufferBox = NumberBox(1, 10000);
    private readonly TextBox noticeBox = new TextBox { Width = 240 };
    private readonly TextBox websiteBox = new TextBox { Width = 240 };
    private readonly TextBox telephoneBox = new TextBox { Width = 240 };
    private readonly PictureBox logoBox = new PictureBox { Size = new Size(100, 60), SizeMode = PictureBoxSizeMode.Zoom, BorderStyle = BorderStyle.FixedSingle };
    private readonly SlowSamplingView slowSampling = new SlowSamplingView(StateNotifier.Default) { Size = new Size(240, 50) };

    public PreferencesDialog()
    {
        Text = text.GetString("Title");
        ClientSize = new Size(560, 400);
        pages = new SettingsPageGroup(this);

        // AddSheet puts a top-down flow panel as each sheet's first control. Colours is built by
        // hand because it holds the colour view instead, so AddCheck and AddRow must never be
        // given that sheet.
        generalSheet = AddSheet("General");
        samplingSheet = AddSheet("Sampling");
        printingSheet = AddSheet("Printing");
        languagesSheet = AddSheet("Languages");
        TabPage coloursSheet = new TabPage(text.GetString("Colours"));
        coloursSheet.Controls.Add(colourPage);
        tabs.TabPages.Add(coloursSheet);
        tabs.Dock = DockStyle.Fill;
        Button resetButton = new Button { Text = text.GetString("Reset"), Dock = DockStyle.Bottom };
        // One button resets every page in the group together, not just the visible tab.
        resetButton.Click += delegate { pages.ResetAll(); };
        mainPanel.Controls.Add(tabs);
        mainPanel.Controls.Add(resetButton);

        CheckBox persistence = AddCheck(generalSheet, "AllowPersistence");
        CheckBox spectrum = AddCheck(generalSheet, "AllowSpectrum");
        CheckBox zoomOverview = AddCheck(generalSheet, "AllowZoomOverview");
        CheckBox rpm = AddCheck(generalSheet, "AllowRpm");
        CheckBox triggerDelay = AddCheck(generalSheet, "AllowTriggerDelay");
        CheckBox rapidTrigger = AddCheck(generalSheet, "AllowRapidTrigger");
        VisualCheckBox vehicleLibrary = new VisualCheckBox();
        AddRow(generalSheet, vehicleLibrary, "ShowVehicleLibraryOnSave");
        // This page is handed the seven controls directly, unlike most controllers, which get the
        // dialog and call back into it.
        operatingMode = new OperatingModePage(persistence, spectrum, zoomOverview, rpm, triggerDelay, rapidTrigger, vehicleLibrary);

        realTimeBox = AddCheck(generalSheet, "UseRealTime");
        collectionTimeUnit = new CollectionTimeUnitController(this);
        // CheckedChanged also fires when a(bool) sets the box from code, so loaded values reach
        // SetCollectionTimeUnit as well.
        realTimeBox.CheckedChanged += delegate { collectionTimeUnit.SetCollectionTimeUnit(realTimeBox.Checked); };

        AddRow(generalSheet, measurementSystemBox, "MeasurementSystem");
        measurementSystem = new MeasurementSystemPage(this);
        // SelectionChangeCommitted fires only on a user's choice, so SetMeasurementSystem setting
        // SelectedItem from code is not sent back to the page.
        measurementSystemBox.SelectionChangeCommitted += delegate { measurementSystem.SelectMeasurementSystem((string)measurementSystemBox.SelectedItem); };

        AddRow(samplingSheet, sincSizeBox, "SincMinimumSampleSize");
        sincActiveBox = AddCheck(samplingSheet, "SincFilterActive");
        // The page starts with the box's current value, which is still the minimum of 1 at this
        // point.
        sincFilter = new SincFilterPage(this, (int)sincSizeBox.Value);
        // ValueChanged fires for changes made from code too, so ShowMinimumSampleSize also reaches
        // SetMinimumSampleSize.
        sincSizeBox.ValueChanged += delegate { sincFilter.SetMinimumSampleSize((int)sincSizeBox.Value); };
        sincActiveBox.CheckedChanged += delegate { sincFilter.SetSincFilterActive(sincActiveBox.Checked); };

        AddRow(samplingSheet, bufferLimitBox, "MeasurementBufferSize");
        measurementStore = new MeasurementStoreController(this);
        bufferLimitBox.ValueChanged += delegate { measurementStore.SetBufferLimit((int)bufferLimitBox.Value); };

        AddRow(samplingSheet, filesBox, "FilesPreference");
        filePreference = new FilePreferenceController(this);
        filesBox.ValueChanged += delegate { filePreference.SetPreferenceValue((int)filesBox.Value); };

        AddRow(samplingSheet, waveformBufferBox, "WaveformBufferSize");
        waveformBuffer = new WaveformBufferController(this);
        waveformBufferBox.ValueChanged += delegate { waveformBuffer.SetWaveformBufferSize((int)waveformBufferBox.Value); };
        AddRow(samplingSheet, slowSampling, "SlowSampling");

        AddRow(printingSheet, noticeBox, "UserNotice");
        AddRow(printingSheet, websiteBox, "CompanyWebsite");
        AddRow(printingSheet, telephoneBox, "CompanyTelephone");
        AddRow(printingSheet, logoBox, "CompanyLogo");
        printerPreferences = new PrinterPreferencePage(this);
        // All three text boxes share one handler, which sends all four printing fields at once.
        noticeBox.TextChanged += PrinterDetailsChanged;
        websiteBox.TextChanged += PrinterDetailsChanged;
        telephoneBox.TextChanged += PrinterDetailsChanged;
        logoBox.Click += BrowseLogo;

        CustomListBox cultureList = new CustomListBox { Size = new Size(240, 200) };
        AddRow(languagesSheet, cultureList, "Language");
        CheckBox showAll = AddCheck(languagesSheet, "ShowAllLanguages");
        language = new LanguagePage(cultureList, showAll);

        // Eleven controllers join the group, and ApplyAll, ResetAll and SetAllChanged act on them
        // through it.
        foreach (IPreferenceController page in new IPreferenceController[] { operatingMode, collectionTimeUnit, measurementSystem, sincFilter, measurementStore, filePreference, waveformBuffer, printerPreferences, language, colourPage.Controller, slowSampling.Controller })
        {
            pages.Add(page);
        }
        // Applies without closing; OK applies instead through OnFormClosed.
        GetApplyButton().AddClick(delegate { Apply(); });
    }

    /// <summary>
    /// Lets the controllers enable or disable the Apply button through the IApplyable interface.
    /// </summary>
    public bool ApplyEnabled
    {
        get { return GetApplyButton().Enabled; }
        set { GetApplyButton().Enabled = value; }
    }

    /// <summary>
    /// True once an applied page takes effect only at the next start.
    /// </summary>
    public bool RestartRequired
    {
        get { return pages.restartRequired; }
    }

    protected override void OnLoad(EventArgs e)
    {
        base.OnLoad(e);
        // Loading sets control values, and the change events forward those values to the
        // controllers.
        operatingMode.LoadSettings();
        collectionTimeUnit.LoadFromSettings();
        measurementSystem.Load();
        sincFilter.LoadSettings();
        measurementStore.LoadFromStore();
        filePreference.LoadFromStore();
        waveformBuffer.LoadFromStore();
        printerPreferences.LoadPreferences();
        language.SelectCurrentCulture();
        colourPage.ReloadColours();
        // Runs after every load so that changes raised by the loading itself are cleared.
        pages.SetAllChanged(false);
    }

    protected override void OnFormClosed(FormClosedEventArgs e)
    {
        // Only OK applies on close; any other result leaves the stored settings unapplied.
        if (DialogResult == DialogResult.OK)
        {
            Apply();
        }
        // Disposed after Apply, because Apply still needs the pages.
        pages.Dispose();
        base.OnFormClosed(e);
    }

    protected override void OnHelpRequested(HelpEventArgs hevent)
    {
        base.OnHelpRequested(hevent);
        // Marking the request handled after the base call stops it from going any further, and the
        // dialog's own help topic opens.
        hevent.Handled = true;
        HelpService.ShowHelp(HelpNavigator.Topic, "PreferencesDialog.htm");
    }

    private void Apply()
    {
        // The notice appears once per dialog: if an earlier Apply already set the flag (false
        // becoming true), a later Apply that keeps it true shows nothing.
        bool restartBefore = pages.restartRequired;
        pages.ApplyAll();
        if (pages.restartRequired && !restartBefore)
        {
            CustomMessageBox.Show(this, text.GetString("RestartRequired"), Text);
        }
    }

    /// <summary>
    /// The setters below are called by controllers to show stored values. Each one fires its
    /// control's change event, so the value is sent back to the controller.
    /// </summary>
    public void a(bool useRealTime)
    {
        realTimeBox.Checked = useRealTime;
    }

    public void a(int bufferCount)
    {
        // NumericUpDown.Value throws ArgumentOutOfRangeException outside its Minimum and Maximum,
        // here 1 to 10000.
        waveformBufferBox.Value = bufferCount;
    }

    public void c(int count)
    {
        filesBox.Value = count;
    }

    public void e(int bufferLimit)
    {
        bufferLimitBox.Value = bufferLimit;
    }

    /// <summary>
    /// Returns the live Items collection, so the caller can fill the drop-down list directly.
    /// </summary>
    public IList Items()
    {
        return measurementSystemBox.Items;
    }

    public void SetMeasurementSystem(string name)
    {
        measurementSystemBox.SelectedItem = name;
    }

    public void ShowMinimumSampleSize(int size)
    {
        sincSizeBox.Value = size;
    }

    public void ShowSincFilterActive(bool active)
    {
        sincActiveBox.Checked = active;
    }

    public void ShowPrinterPreferences(string noticeText, string website, string telephone, Image logo)
    {
        // Each text that changes raises TextChanged and a full update. The logo is set last, so
        // those updates still carry the previous image.
        noticeBox.Text = noticeText;
        websiteBox.Text = website;
        telephoneBox.Text = telephone;
        logoBox.Image = logo;
    }

    private void PrinterDetailsChanged(object sender, EventArgs e)
    {
        printerPreferences.UpdatePreferences(noticeBox.Text, websiteBox.Text, telephoneBox.Text, logoBox.Image);
    }

    private void BrowseLogo(object sender, EventArgs e)
    {
        using (OpenFileDialog dialog = new OpenFileDialog())
        {
            if (dialog.ShowDialog(this) == DialogResult.OK)
            {
                // Setting Image raises no text event, so the update is sent explicitly.
                logoBox.Image = Image.FromFile(dialog.FileName);
                PrinterDetailsChanged(sender, e);
            }
        }
    }

    private TabPage AddSheet(string key)
    {
        TabPage sheet = new TabPage(text.GetString(key));
        sheet.Controls.Add(new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, AutoScroll = true, WrapContents = false });
        tabs.TabPages.Add(sheet);
        return sheet;
    }

    private CheckBox AddCheck(TabPage sheet, string key)
    {
        CheckBox box = new CheckBox { Text = text.GetString(key), AutoSize = true };
        // Controls[0] is the flow panel that AddSheet added, so the boxes stack top to bottom.
        sheet.Controls[0].Controls.Add(box);
        return box;
    }

    private void AddRow(TabPage sheet, Control control, string key)
    {
        // A CheckBox carries its caption as its own text; any other control gets a label placed
        // above it in the flow.
        if (control is CheckBox)
        {
            control.Text = text.GetString(key);
            control.AutoSize = true;
            sheet.Controls[0].Controls.Add(control);
            return;
        }
        sheet.Controls[0].Controls.Add(new Label { Text = text.GetString(key), AutoSize = true });
        sheet.Controls[0].Controls.Add(control);
    }

    private static NumericUpDown NumberBox(int minimum, int maximum)
    {
        // Value is set to the minimum, so a new box never holds the out-of-range default of 0 when
        // the minimum is 1.
        return new NumericUpDown { Minimum = minimum, Maximum = maximum, Value = minimum, Width = 120 };
    }
}
