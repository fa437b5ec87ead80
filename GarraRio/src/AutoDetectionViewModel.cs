internal partial class AutoDetectionViewModel {
    /// <summary>
    /// Created in the constructor with this view model as its owner, then bound to the controller's
    /// status view; Shutdown disposes it and sets it to null.
    /// </summary>
    private StatusPresenter statusPresenter;
    private AutoDetectionController controller;
    private bool enabled;
    /// <summary>
    /// Loaded from the settings' IsModified flag, not from detection activity, and rewritten by
    /// Reset and Refresh.
    /// </summary>
    private bool running;
    private int bitTimingIndex;
    private string statusMessage;
    private System.Collections.Generic.KeyValuePair<string, Velbebex.GarraRio.SerialDecoding.AutoDetectionMessageType> primaryMessage;
    private System.Collections.Generic.KeyValuePair<string, Velbebex.GarraRio.SerialDecoding.AutoDetectionMessageType> secondaryMessage;
    private bool isShutDown;
    public LinDecoderChannel DecoderChannel {
        get { return bjv; }
    }
    public StatusPresenter Presenter {
        get { return statusPresenter; }
    }
    public string DecoderName {
        get { return ((DecoderSettingsBase)bjv).Protocol; }
    }
    public bool IsEnabled {
        get { return enabled; }
    }
    public bool IsRunning {
        get { return running; }
    }
    /// <summary>
    /// Only assigns the field; it has the same effect as SetRunningState.
    /// </summary>
    public void SetRunning(bool sa) {
        running = sa;
    }
    internal AutoDetectionController Controller {
        get { return controller; }
    }
    public System.Collections.Generic.KeyValuePair<string, Velbebex.GarraRio.SerialDecoding.AutoDetectionMessageType> PrimaryMessage {
        get { return primaryMessage; }
    }
    public System.Collections.Generic.KeyValuePair<string, Velbebex.GarraRio.SerialDecoding.AutoDetectionMessageType> SecondaryMessage {
        get { return secondaryMessage; }
    }
    /// <summary>
    /// Settings values are copied into fields and LoadRateAndThreshold runs before the controller
    /// is built, so the controller starts with them loaded. The presenter exists before the
    /// controller but gets its view only after the controller is constructed.
    /// </summary>
    public AutoDetectionViewModel(LinDecoderChannel settings) {
        bjv = settings;
        statusPresenter = new StatusPresenter(this);
        enabled = ((DecoderSettingsBase)bjv).IsEnabled;
        running = ((DecoderSettingsBase)bjv).IsModified;
        bitTimingIndex = ((DecoderSettingsBase)bjv).BitTimingIndex;
        bkb = bjv.GetChannel();
        bkc = bjv.BitOrdering;
        bkd = bjv.Checksum;
        bke = bjv.IdleState;
        LoadRateAndThreshold();
        controller = new AutoDetectionController(bjv, this);
        statusPresenter.SetView(controller.StatusView);
        isShutDown = false;
    }
    /// <summary>
    /// Rereads the same settings as Refresh, but asks the controller to reset and clears the
    /// shut-down flag.
    /// </summary>
    public void Reset() {
        enabled = ((DecoderSettingsBase)bjv).IsEnabled;
        running = ((DecoderSettingsBase)bjv).IsModified;
        bitTimingIndex = ((DecoderSettingsBase)bjv).BitTimingIndex;
        bkb = bjv.GetChannel();
        bkc = bjv.BitOrdering;
        bkd = bjv.Checksum;
        bke = bjv.IdleState;
        LoadRateAndThreshold();
        if (controller != null) {
            controller.Reset();
        }
        isShutDown = false;
    }
    /// <summary>
    /// Unlike Reset, this leaves isShutDown unchanged and calls the controller's Refresh.
    /// </summary>
    public void Refresh() {
        enabled = ((DecoderSettingsBase)bjv).IsEnabled;
        running = ((DecoderSettingsBase)bjv).IsModified;
        bitTimingIndex = ((DecoderSettingsBase)bjv).BitTimingIndex;
        bkb = bjv.GetChannel();
        bkc = bjv.BitOrdering;
        bkd = bjv.Checksum;
        bke = bjv.IdleState;
        LoadRateAndThreshold();
        if (controller != null) {
            controller.Refresh();
        }
    }
    public void Start() {
        // The waiting message is set before detection is requested and before the controller
        // starts.
        this.SetStatusMessage(Velbebex.GarraRio.Properties.Resources.AutoDetecting + " " + Velbebex.GarraRio.Properties.Resources.PleaseWait);
        this.RequestDetection();
        if (controller != null) {
            controller.Start();
        }
    }
    public void SetEnabled(bool sa) {
        enabled = sa;
    }
    public void SetRunningState(bool sa) {
        running = sa;
    }
    /// <summary>
    /// The controller and presenter are nulled after being shut down or disposed. The null checks
    /// in the other methods then skip them, and a second call skips both steps.
    /// </summary>
    public void Shutdown() {
        if (controller != null) {
            controller.Shutdown();
            controller = null;
        }
        if (statusPresenter != null) {
            statusPresenter.Dispose();
            statusPresenter = null;
        }
        bjv = null;
        isShutDown = true;
    }
    private void RaiseChannelsChanged() {
        // The parent callback is optional and receives null as its argument when present.
        if (((DecoderSettingsBase)bjv).ParentCallback != null) {
            ((DecoderSettingsBase)bjv).ParentCallback.Invoke(null);
        }
    }
    private void StopDetection() {
        // The status is updated before the controller is told to stop.
        if (statusPresenter != null) {
            statusPresenter.UpdateStatus();
        }
        if (controller != null) {
            controller.Stop();
        }
    }
    private void DisplayStatusMessage() {
        // After Shutdown the presenter is null, so nothing is shown and the parent is not
        // notified. Otherwise the message is shown, then the status and result, and the parent is
        // notified last.
        if (statusPresenter != null) {
            statusPresenter.ShowMessage(statusMessage);
            statusPresenter.UpdateStatus();
            statusPresenter.ShowResult();
            this.RaiseChannelsChanged();
        }
    }
}
