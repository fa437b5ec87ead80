using System;
using System.Windows.Forms;

internal partial class UartSettingsDialog
{
    private readonly SerialSettingsPresenter UartSettings;
    private OptionComboBox UartIdleStateList;
    private OptionComboBox UartBaudRateList;
    private OptionComboBox UartParityList;
    private OptionComboBox UartDataBitList;
    private OptionComboBox UartStopBitList;
    private OptionComboBox UartBitOrderList;
    private ErrorProvider UartErrorHighlighter;

    public UartSettingsDialog(SerialSettingsPresenter settings)
    {
        UartSettings = settings;
        UartIdleStateList = new OptionComboBox();
        UartBaudRateList = new OptionComboBox();
        UartParityList = new OptionComboBox();
        UartDataBitList = new OptionComboBox();
        UartStopBitList = new OptionComboBox();
        UartBitOrderList = new OptionComboBox();
        UartErrorHighlighter = new ErrorProvider();
        FlowLayoutPanel layout = new FlowLayoutPanel();
        layout.Dock = DockStyle.Fill;
        layout.FlowDirection = FlowDirection.TopDown;
        layout.Controls.AddRange(new Control[] { new Label { Text = "Baud rate" }, UartBaudRateList, new Label { Text = "Data bits" }, UartDataBitList, new Label { Text = "Stop bits" }, UartStopBitList,
            new Label { Text = "Parity" }, UartParityList, new Label { Text = "Idle state" }, UartIdleStateList, new Label { Text = "Bit order" }, UartBitOrderList });
        mainPanel.Controls.Add(layout);
        UartIdleStateList.AddValueChangedHandler(delegate { UartSettings.SetIdleState(UartIdleStateList.SelectedValue); });
        UartParityList.AddValueChangedHandler(delegate { UartSettings.SetParity(UartParityList.SelectedValue); });
        UartDataBitList.AddValueChangedHandler(delegate { UartSettings.SetDataBitCount(UartDataBitList.SelectedValue); });
        UartBaudRateList.AddValueChangedHandler(delegate { UartSettings.SetBaudRate(UartBaudRateList.SelectedValue); });
        UartStopBitList.AddValueChangedHandler(delegate { UartSettings.SetStopBitCount(UartStopBitList.SelectedValue); });
        UartBitOrderList.AddValueChangedHandler(delegate { UartSettings.SetBitOrdering(UartBitOrderList.SelectedValue); });
        ((CellButtonPainter)GetOkButton()).AddClick(BtnOKClick);
        GetCancelButton().AddClick(cmdCancel_Click);
        HelpRequested += delegate(object sender, HelpEventArgs e) { ControlBox_HelpClick(sender, e); };
    }

    /// <summary>
    /// Fills the lists with the presenter's values and keeps them to go back to on Cancel.
    /// </summary>
    public void RefreshPages()
    {
        UartSettings.BackupValues();
        PopulateBaudRate();
        PopulateDataBits();
        UartStopBitList.SetItems(UartSettings.StopBitOptions);
        UartStopBitList.SelectItem(UartSettings.StopBits);
        PopulateParity1Definition();
        PopulateIdleState();
        PopulateBitOrder();
    }
}
