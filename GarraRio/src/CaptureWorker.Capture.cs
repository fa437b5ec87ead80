/*
 * Runs one capture for a capture window and hands the downloaded samples to the captured callback
 * before reporting the job finished. The cancel flag is shared: CanCapture, OnCaptureCompleted and
 * the data request all read it, and Cancel sets it and also tells the device settings to cancel.
 * PrepareChannels records which channels are on, and OnCaptureCompleted downloads only when at
 * least one is on.
 */
using System;
using Velbebex.Common.Dal;

internal partial class CaptureWorker
{
    private readonly ValueChangedHandler<CaptureData> captured;
    private readonly ObservableFlag cancelFlag = new ObservableFlag();
    private IDeviceModel captureSettings;
    private int completedCount;

    /// <summary>
    /// One capture of the window's device; its samples go to captured before the job finishes.
    /// </summary>
    public CaptureWorker(CaptureWindow2 captureWindow, ValueChangedHandler<CaptureData> captured)
    {
        this.captureWindow = captureWindow;
        this.captured = captured;
        this.syncRoot = new object();
        // One flag per device channel, all false until PrepareChannels fills them in.
        this.activeChannels = new bool[captureWindow.a().NumChannels];
    }

    public event TypedEventHandler<IJob, bool> Finished
    {
        add { lock (syncRoot) { completed += value; } }
        remove { lock (syncRoot) { completed -= value; } }
    }

    private bool CanCapture()
    {
        return !cancelFlag.Flag && captureWindow.a().CanCapture;
    }

    private void PrepareChannels()
    {
        for (int channel = 0; channel < activeChannels.Length; channel++)
        {
            activeChannels[channel] = captureSettings.ChannelConfig(channel).Enabled;
        }
    }

    private void RunCapture()
    {
        StartCapture();
    }

    /// <summary>
    /// Downloads the capture's samples of the channels that were on; a cancelled capture finishes
    /// with false and gives no samples.
    /// </summary>
    private void OnCaptureCompleted(IAsyncResult result)
    {
        if (cancelFlag.Flag)
        {
            NotifyCompleted(false);
            return;
        }
        completedCount++;
        if (Array.IndexOf(activeChannels, true) < 0)
        {
            NotifyCompleted(true);
            return;
        }
        // The same request object also goes to CaptureData.FromBuffer, so the samples are read
        // with the request that fetched them.
        DataRequest request = new DataRequest(0, (uint)captureSettings.SamplingConfig.CurrentNumSamples, 1, DataRequestType.Block);
        captureSettings.Device.RequestData(cancelFlag, captureSettings, delegate(DataBuffer data)
        {
            captured(CaptureData.FromBuffer(data, request));
            NotifyCompleted(true);
        }, request, 0);
    }

    public void Cancel()
    {
        cancelFlag.Flag = true;
        // A cancel that comes before captureSettings is set only raises the flag.
        if (captureSettings != null)
        {
            captureSettings.CancelCapture();
        }
    }
}
