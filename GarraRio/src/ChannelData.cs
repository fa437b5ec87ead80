using System;

internal partial class ChannelData
{
    /// <summary>
    /// Holds the captured data for each channel and loads the selected span into the editor as
    /// waveform data.
    /// </summary>
    public delegate void UpdatedEventHandler(object sender, UpdateEventArgs e);
    /// <summary>
    /// Defines the Live Signal Overlay Event.
    /// This will be used when the user wants to update the wave form at any point of time.
    /// </summary>
    public event UpdatedEventHandler Updated = null;

    private readonly WaveformEditor _SmartView;
    private int _currentDeviceHandle;
    private float[] _plotWaveformData;

    /// <summary>
    /// Keyed by channel; the selected channel is tracked by its handle, not by reference.
    /// </summary>
    private readonly System.Collections.Generic.Dictionary<Channel2, SampleRange> _waveformSettings = new System.Collections.Generic.Dictionary
        <Channel2, SampleRange>();
    #region Getters/Setters

    public float[] Samples
    {
        get { return _plotWaveformData; }
        set { _plotWaveformData = value; }
    }

    /// <summary>
    /// Gets/Sets the current selected Source in Combobox.
    /// </summary>
    public Channel2 SelectedChannel
    {
        get
        {
            // Linear search by handle; it returns null when no stored channel matches, and every
            // Selected* accessor then falls back to defaults.
            foreach (System.Collections.Generic.KeyValuePair<Channel2, SampleRange> waveformSetting in _waveformSettings)
            {
                if (waveformSetting.Key.a() == _currentDeviceHandle)
                {
                    return waveformSetting.Key;
                }
            }
            return null;
        }
        set
        {
            // Throws on a null value; only the handle is stored, so the channel must already be a
            // key for the selection to resolve.
            _currentDeviceHandle = value.a();
        }
    }

    public bool IsSelectedBetweenSamples
    {
        get
        {
            if (SelectedChannel != null && _waveformSettings[SelectedChannel].IsBetweenSamples)
                return true;

            return false;
        }
        set
        {
            if (SelectedChannel != null)
                _waveformSettings[SelectedChannel].IsBetweenSamples = value;
        }
    }

    public bool IsSelectedDecimated
    {
        get
        {
            if (SelectedChannel != null && _waveformSettings[SelectedChannel].IsDecimated)
                return true;

            return false;
        }
        set
        {
            if (SelectedChannel != null)
                _waveformSettings[SelectedChannel].IsDecimated = value;
        }
    }

    public WaveformEditor Editor
    {
        get { return _SmartView; }
    }

    public int SelectedStart
    {
        get
        {
            if (SelectedChannel != null)
                return _waveformSettings[SelectedChannel].StartSample;

            return 0;
        }
        set
        {
            if (SelectedChannel != null)
                _waveformSettings[SelectedChannel].StartSample = value;
        }
    }

    public int SelectedEnd
    {
        get
        {
            if (SelectedChannel != null)
                return _waveformSettings[SelectedChannel].EndSample;

            return 0;
        }
        set
        {
            if (SelectedChannel != null)
                _waveformSettings[SelectedChannel].EndSample = value;
        }
    }
    #endregion

    /// <summary>
    /// Overlay representation of Live Signal Manager.
    /// Handles the Waveform Updated event for different scopes.
    /// </summary>
    public ChannelData(WaveformEditor parent)
    {
        _SmartView = parent;
        _currentDeviceHandle = 0;
    }

    public void Reset()
    {
    }

    /// <summary>
    /// To get all the added InputSources in the Signal Manager 
    /// </summary>
    public System.Collections.Generic.List<Channel2> GetChannels()
    {
        System.Collections.Generic.List<Channel2> inputsourceList = new System.Collections.Generic.List<Channel2>();
        RemoveDeletedChannels();
        foreach (System.Collections.Generic.KeyValuePair<Channel2, SampleRange> waveformSetting in _waveformSettings)
        {
            inputsourceList.Add(waveformSetting.Key);
        }
        return inputsourceList;
    }

    /// <summary>
    /// Returns the marker positions of the selected channel.
    /// </summary>
    public void GetSelectedRange(out int startSample, out int endSample)
    {
        startSample = 0;
        endSample = 0;
        if (SelectedChannel != null)
        {
            startSample = _waveformSettings[SelectedChannel].Marker1Position;
            endSample = _waveformSettings[SelectedChannel].Marker2Position;
        }
    }

    /// <summary>
    /// Returns bool value depends on Difference between Start and Endsample with currentzoomarea.
    /// </summary>
    public bool IsWiderThanView(IIndexBuffer<int> range)
    {
        // True when the selected span has more samples than the view has pixels.
        return (Math.Abs(range.Maximum - range.Minimum) > Math.Abs(_SmartView.ViewArea.Width));
    }

    /// <summary>
    /// Returns the display name of the given channel
    /// </summary>
    public string GetDisplayName(Channel2 channel)
    {
        if (_waveformSettings != null && _waveformSettings.ContainsKey(channel))
        {
            return _waveformSettings[channel].DisplayName;
        }
        return null;
    }

    /// <summary>
    /// Do the Zooming and Scrolling operations
    /// </summary>
    /// <param name="startSample"></param>
    /// <param name="endSample"></param>
    private void RefreshPlot(int startSample, int endSample)
    {
        if (_plotWaveformData == null)
        {
            RaiseUpdated(false, ChangeReason.LiveSignalDataUnavailable);
            return;
        }

        // A range from 0 to 0 counts as no selection and is reported as data unavailable.
        if (startSample == 0 && endSample == 0)
        {
            RaiseUpdated(false, ChangeReason.LiveSignalDataUnavailable);
            return;
        }

        // Non-decimated data is cut to [startSample, endSample). This assumes start is at or
        // before end and both are inside the buffer; the absolute value only sets the length.
        float[] plotData = _plotWaveformData;
        if (SelectedChannel != null && !(_waveformSettings[SelectedChannel].IsDecimated))
        {
            int numSamples = Math.Abs(endSample - startSample);
            int sampleRange = startSample;
            float[] bufferData = new float[numSamples];
            int numSample = 0;
            for (int i = sampleRange; i < (sampleRange + numSamples); i++)
            {
                bufferData.SetValue(_plotWaveformData[i], numSample);
                numSample++;
            }
            // The cut span is kept apart from the full capture, so a later refresh slices the
            // full data.
            plotData = bufferData;
        }
        // Scaled only if the data goes outside [-1,1], to fit the canvas range.
        plotData = WaveformMath.Normalize(plotData, false);

        //Display the final data.
        _SmartView.LoadSamples(plotData, _currentDeviceHandle);

        // The stored window is updated only when the span falls between samples and the data is
        // not decimated.
        if (SelectedChannel != null && _waveformSettings[SelectedChannel].IsBetweenSamples && !(_waveformSettings[SelectedChannel].IsDecimated))
        {
            _waveformSettings[SelectedChannel].StartSample = startSample;
            _waveformSettings[SelectedChannel].EndSample = endSample;
        }

        RaiseUpdated(true, ChangeReason.LiveSignalRefreshWaveformPlot);
    }

    /// <summary>
    /// Raise the Updation event with Updation status.
    /// </summary>
    /// <param name="success"></param>
    /// <param name="updationType"></param>
    private void RaiseUpdated(bool success, ChangeReason updationType)    // method for raising the Object updating event
    {
        UpdateEventArgs e = new UpdateEventArgs(success, updationType);
        OnUpdated(e);
    }

    /// <summary>
    /// Emits the respective Waveform Updated Event.
    /// </summary>
    /// <param name="e">UpdationStatus flag.</param>
    private void OnUpdated(UpdateEventArgs e)    // method for raising the Object updating event
    {
        //if the event is subscribed, then raise otherwise no action
        if (Updated != null)
            Updated(this, e);
    }
}
