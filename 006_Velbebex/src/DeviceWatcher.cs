using System;
using System.Windows.Forms;

/// <summary>
/// While the I2C settings are open, watches whether the decoder's channel is still there (its
/// device input on): when that changes the presenter reloads the settings. It holds the settings'
/// help dialog.
/// </summary>
internal class DeviceWatcher
{
    private readonly I2cDecoderSettings settings;
    private readonly SerialDecodingPresenter presenter;
    private readonly HelpForm helpDialog = new HelpForm("SerialDecoding.htm");
    private readonly Timer timer = new Timer();
    private bool connected;

    public DeviceWatcher(I2cDecoderSettings settings, SerialDecodingPresenter presenter)
    {
        this.settings = settings;
        this.presenter = presenter;
        timer.Interval = 500;
        timer.Tick += OnTick;
        Restart();
    }

    public HelpForm HelpDialog()
    {
        return helpDialog;
    }

    /// <summary> Watches again from the settings as they are now </summary>
    public void Reset()
    {
        Restart();
    }

    /// <summary> Takes the channel's state as it is now </summary>
    public void Reload()
    {
        connected = IsConnected();
    }

    public void UpdateTitle()
    {
        helpDialog.Text = presenter.GetTitle();
    }

    public void Stop()
    {
        timer.Stop();
        helpDialog.Dispose();
    }

    public void Restart()
    {
        Reload();
        timer.Start();
    }

    private bool IsConnected()
    {
        Channel2 channel = settings.GetChannel();
        return channel != null && channel.IsConnected;
    }

    private void OnTick(object sender, EventArgs e)
    {
        if (IsConnected() != connected)
        {
            presenter.ReloadSettingsKeepingPresenter();
        }
    }
}
