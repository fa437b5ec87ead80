/*
 * A Windows Forms user control that shows one tab per trigger source and serves as the view for
 * SourcePagesController. The constructor creates that controller, whose Initialize calls back into
 * ClearTabs and the Create...Page methods to build the tabs. Each analog source tab holds either
 * an input-channel panel or an analog source panel. It also holds a check box that marks the
 * source for the simple logic condition. The check boxes are kept in sourceCheckBoxes, keyed by
 * source number. This lets the controller set a box by source, and lets a check change be mapped
 * back to its source. The logic analyser tab hosts a LogicTriggerPanel that shares the same
 * controller.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using Velbebex.GarraRio.DeviceConfiguration.Adapters.TriggerAdapters;
using Velbebex.GarraRio.Properties;

internal partial class TriggerSourcesView : UserControl, IInputSettingsView
{
    /// <summary>
    /// Fixed order of the operations offered by LogicOperation_Selector. SetLogicOperation maps an
    /// operation to its position here, so Or becomes index 2.
    /// </summary>
    private static readonly SimpleLogicOperation[] logicOperations;

    private readonly SourcePagesController pagesController;
    private System.ComponentModel.IContainer components;
    private readonly ColourConfig colours;
    /// <summary>
    /// Maps each source number to its logic check box. CreateSourceSettingsPage fills it and
    /// ClearTabs empties it along with the tabs.
    /// </summary>
    private Dictionary<int, VisualCheckBox> sourceCheckBoxes;
    private IDeviceModelProvider modelProvider;
    private ITabHost tabHost;

    static TriggerSourcesView()
    {
        logicOperations = new[]
        {
            SimpleLogicOperation.And,
            SimpleLogicOperation.Nand,
            SimpleLogicOperation.Or,
            SimpleLogicOperation.Nor,
            SimpleLogicOperation.Xor,
            SimpleLogicOperation.Xnor,
        };
    }

    public TriggerSourcesView(IDeviceModelProvider modelProvider, ColourConfig colours)
    {
        InitializeComponent();
        this.modelProvider = modelProvider;
        this.colours = colours;
        sourceCheckBoxes = new Dictionary<int, VisualCheckBox>();
        // The controller has to be created after sourceCheckBoxes exists. Initialize builds the
        // pages at once, and each page clears or adds to that dictionary.
        pagesController = new SourcePagesController(this, modelProvider);
        pagesController.Initialize();
        CreateSourcePages();
        SuspendLayout();
        AutoScaleMode = AutoScaleMode.Dpi;
        AutoScaleDimensions = new SizeF(96f, 96f);
        ResumeLayout();
    }

    public void RebuildSourcePages()
    {
        if (pagesController != null)
        {
            pagesController.BuildPages();
        }
    }

    private void OnSourceCheckChanged(object sender, EventArgs e)
    {
        VisualCheckBox checkBox = (VisualCheckBox)sender;
        int source = -1;
        // Reverse lookup: the sender is matched against the dictionary values to recover the
        // source number it was registered under.
        foreach (KeyValuePair<int, VisualCheckBox> current in sourceCheckBoxes)
        {
            if (current.Value == checkBox)
            {
                source = current.Key;
                break;
            }
        }


        pagesController.SetSourceTested(source, checkBox.Checked);
        Log.Write(TraceLevel.Info, "Logic Source Checked: " + checkBox.Checked);
    }

    public SourcePagesController LogicPresenter
    {
        get
        {
            return pagesController;
        }
    }

    public void ClearTabs()
    {
        sourceCheckBoxes.Clear();
        Source_Tabs.TabPages.Clear();
    }

    public IController CreateSourceSettingsPage(int source, string sourceName, bool isInputChannel, IDeviceModelProvider modelProvider)
    {
        Control control;
        IController controller;
        if (isInputChannel)
        {
            InputChannelSettingsPanel inputPanel = new InputChannelSettingsPanel(source, modelProvider);
            control = inputPanel;
            controller = inputPanel.Controller;
        }
        else
        {
            AnalogSourceSettingsPanel analogPanel = new AnalogSourceSettingsPanel(source, modelProvider);
            control = analogPanel;
            controller = analogPanel.Controller;
        }

        TabPage tabPage = new TabPage();
        tabPage.Name = "Page" + sourceName;
        tabPage.Text = sourceName;
        tabPage.Controls.Add(control);
        control.Location = new Point(0, 0);

        VisualCheckBox checkBox = new VisualCheckBox();
        checkBox.Text = Resources.LogicSourceLabel();
        // Dictionary.Add throws on a duplicate key, so each source can get a page only once
        // between calls to ClearTabs.
        sourceCheckBoxes.Add(source, checkBox);
        tabPage.Controls.Add(checkBox);
        // The check box goes at the top of the tab, 6 pixels to the right of the settings panel.
        checkBox.Location = new Point(control.Right + 6, 6);

        // Check changes reach the controller through OnSourceCheckChanged.
        checkBox.AddCheckedChangedHandler(OnSourceCheckChanged);

        Source_Tabs.TabPages.Add(tabPage);
        return controller;
    }

    public IController CreateLogicAnalyserSourceSettingsPage(IDeviceModelProvider modelProvider)
    {
        // This also replaces the provider stored by the constructor with the one passed in.
        this.modelProvider = modelProvider;
        Control control;
        IController controller;
        LogicTriggerPanel logicPanel = new LogicTriggerPanel(modelProvider, pagesController, colours);
        control = logicPanel;
        controller = logicPanel.Presenter;

        TabPage tabPage = new TabPage();
        tabPage.Name = "PageDigital";
        tabPage.Text = Resources.DigitalTabTitle();
        // This tab scrolls, unlike the per-source tabs.
        tabPage.AutoScroll = true;
        tabPage.Controls.Add(control);
        control.Location = new Point(0, 0);
        Source_Tabs.TabPages.Add(tabPage);
        return controller;
    }

    public void SetLogicOperation(SimpleLogicOperation logicOperation)
    {
        // Array.IndexOf gives -1 for an operation that is not in logicOperations.
        LogicOperation_Selector.SetSelectedIndex(Array.IndexOf<SimpleLogicOperation>(logicOperations, logicOperation));
    }

    public void SetAnalogSourceIsTested(int source, bool isUsed)
    {
        VisualCheckBox checkBox;
        // Sources without a tab are skipped, so the controller can report states for sources that
        // have no check box.
        if (sourceCheckBoxes.TryGetValue(source, out checkBox))
        {
            checkBox.Checked = isUsed;
        }
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// This explicit interface member maps the view's Enabled onto the control's own Enabled, which
    /// SourcePagesController.Enabled reads and sets.
    /// </summary>
    bool IInputSettingsView.Enabled
    {
        get
        {
            return Enabled;
        }
        set
        {
            Enabled = value;
        }
    }
}
