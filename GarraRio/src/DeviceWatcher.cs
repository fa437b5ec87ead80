using System.Collections.Generic;
using System.Windows.Forms;

/// <summary>
/// Watches the window's channels for the I2C settings screen: when they change (a device opened or
/// closed, channels switched on or off) the presenter reloads its values. Owns the screen's help dialog.
/// </summary>
internal class DeviceWatcher
{
    private readonly I2cDecoderSettings settings;
    private readonly SerialDecodingPresenter presenter;
    private readonly Timer timer = new Timer();
    private HelpForm helpForm;
    private string channelNames;

    public DeviceWatcher(I2cDecoderSettings settings, SerialDecodingPresenter presenter)
    {
        this.settings = settings;
        this.presenter = presenter;
        timer.Interval = 500;
        timer.Tick += delegate { Check(); };
        Reset();
    }

    public HelpForm HelpDialog()
    {
        if (helpForm == null)
        {
            helpForm = new HelpForm("serialdecoding.htm");
            UpdateTitle();
        }
        return helpForm;
    }

    /// <summary>Takes the channels as they are now and watches from here.</summary>
    public void Reset()
    {
        Reload();
        Restart();
    }

    public void Reload()
    {
        channelNames = ChannelNames();
    }

    public void UpdateTitle()
    {
        if (helpForm != null)
            helpForm.Text = presenter.GetTitle();
    }

    public void Stop()
    {
        timer.Stop();
        if (helpForm != null)
        {
            helpForm.Dispose();
            helpForm = null;
        }
    }

    public void Restart()
    {
        timer.Stop();
        timer.Start();
    }

    /// <summary>True when the channels changed since the last look; the presenter has then reloaded.</summary>
    internal bool Check()
    {
        string names = ChannelNames();
        if (names == channelNames)
            return false;
        channelNames = names;
        presenter.mgr();
        return true;
    }

    private string ChannelNames()
    {
        List<Channel2> channels = settings.Store == null ? null : settings.Store.mbv();
        return channels == null ? string.Empty : string.Join("\n", channels.ConvertAll(c => c.Name));
    }
}
