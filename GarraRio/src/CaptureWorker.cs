internal partial class CaptureWorker : IJob
{
    private readonly CaptureWindow2 captureWindow;

    private readonly object syncRoot;

    private readonly TriggerSuspender triggerSuspender;

    private readonly bool[] activeChannels;

    private int captureIndex;

    private ChannelSelection channelSelection;

    private TypedEventHandler<IJob, bool> completed;

    private void CopyCaptureSettings()
    {
        this.captureSettings = this.captureWindow.a().Copy();
    }

    /// <summary>
    /// completedCount is reset before BeginCapture so that OnCaptureCompleted counts from zero for
    /// this capture.
    /// </summary>
    private void StartCapture()
    {
        this.completedCount = 0;
        this.captureSettings.BeginCapture(this.OnCaptureCompleted);
    }

    /// <summary>
    /// When CanCapture fails, no capture runs and completion is reported at once with true.
    /// Otherwise the settings are copied and the channels prepared before RunCapture.
    /// </summary>
    public void Go()
    {
        if (this.CanCapture())
        {
            this.CopyCaptureSettings();
            this.PrepareChannels();
            this.RunCapture();
        }
        else
        {
            this.NotifyCompleted(true);
        }
    }

    /// <summary>
    /// Passes this job and the result to the completed handler, if one is attached.
    /// </summary>
    private void NotifyCompleted(bool result)
    {
        if (this.completed != null)
        {
            this.completed(this, result);
        }
    }
}
