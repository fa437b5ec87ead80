using System;
using System.Windows.Forms;

internal partial class SpiSettingsDialog
{
    private readonly SerialSpiSettingsModel SpiSettings;
    private OptionComboBox SpiSamplingEdgeList;
    private OptionComboBox SpiChipSelectList;
    private OptionComboBox SpiValueList;
    private OptionComboBox SpiBitOrderList;
    private ErrorProvider SpiErrorHighlighter;

    public SpiSettingsDialog(SerialSpiSettingsModel settings)
    {
        SpiSettings = settings;
        SpiSamplingEdgeList = new OptionComboBox();
        SpiChipSelectList = new OptionComboBox();
        SpiValueList = new OptionComboBox();
        SpiBitOrderList = new OptionComboBox();
        SpiErrorHighlighter = new ErrorProvider();
        FlowLayoutPanel layout = new FlowLayoutPanel();
        layout.Dock = DockStyle.Fill;
        layout.FlowDirection = FlowDirection.TopDown;
        layout.Controls.AddRange(new Control[] { SpiSamplingEdgeList, SpiChipSelectList, SpiValueList, SpiBitOrderList });
        mainPanel.Controls.Add(layout);
        SpiSamplingEdgeList.AddValueChangedHandler(delegate { SpiSettings.SetSamplingEdge(SpiSamplingEdgeList.SelectedValue); });
        SpiChipSelectList.AddValueChangedHandler(delegate { SpiSettings.SetChipSelectEdge(SpiChipSelectList.SelectedValue); });
        SpiValueList.AddValueChangedHandler(SpiValueList_SelectedIndexChanged);
        SpiValueList.KeyPress += tbChannel_KeyPress;
        SpiBitOrderList.AddValueChangedHandler(delegate { SpiSettings.SetBitOrder(SpiBitOrderList.SelectedValue); });
        ((CellButtonPainter)GetOkButton()).AddClick(BtnOKClick);
        GetCancelButton().AddClick(cmdCancel_Click);
        HelpRequested += delegate(object sender, HelpEventArgs e) { ControlBox_HelpClick(sender, e); };
    }

    /// <summary>
    /// Fills the lists with the model's values and keeps them to go back to on Cancel.
    /// </summary>
    public void RefreshView()
    {
        SpiSettings.BackupState();
        PopulateSamplingEdge();
        PopulateChipSelectActiveEdgeComboBox();
        PopulateChipSelectedIndexParameters();
        PopulateBitOrder();
    }
}
