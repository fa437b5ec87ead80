/// <summary>
/// Receives a progressive block through start, latest-data and completion calls; the delegate
/// passes a ProbeManager.
/// </summary>
public delegate void ProbeSettingsChangedHandler(ProbeManager probeSettings);

public interface IProgressiveBlockSink
{
    void StartProgressiveBlock(ProgressiveBlockRequest setup);

    void CollectLatest(CaptureBuffer data);

    void CompleteBlock(bool setStopAfterCapture);
}
