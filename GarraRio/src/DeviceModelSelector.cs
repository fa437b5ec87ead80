/// <summary>
/// Tracks the active capture window and raises ModelChanged with the previous window when one is
/// assigned. This happens even for the same window if it is null or NeedsRefresh is set.
/// ReapplyInitial reassigns the window given to the constructor.
/// </summary>
internal class DeviceModelSelector {
    public event ModelChangedHandler ModelChanged;

    private CaptureWindow2 currentModel;
    private CaptureWindow2 initialModel;

    public DeviceModelSelector(CaptureWindow2 deviceModelAdapters) {
        initialModel = currentModel = deviceModelAdapters;
    }

    public void ReapplyInitial() {
        this.CurrentModel = initialModel;
    }

    public CaptureWindow2 CurrentModel {
        get { return currentModel; }
        set {
            if (value == null || currentModel != value || value.NeedsRefresh) {
                CaptureWindow2 previous = currentModel;
                currentModel = value;
                if (ModelChanged != null) {
                    ModelChanged(previous);
                }
            }
        }
    }

    public delegate void ModelChangedHandler(CaptureWindow2 previousModel);
}
