/// <summary>
/// Why the AWG editor's waveform or its live-signal data was updated (UpdateEventArgs).
/// </summary>
internal enum ChangeReason
{
    RefreshWaveformPlot,
    LiveSignalRefreshWaveformPlot,
    LiveSignalDataUnavailable
}
