using Velbebex.Common.Dal;
using Velbebex.GarraRio.Alarms;

/// <summary>
/// The pass/fail test of a mask on one channel: a buffer fails when a sample of the channel, placed at
/// its time from the first sample, lies inside a polygon of the mask; a failure raises the mask alarm.
/// The results and counts are kept by the window's TestDataStore.
/// </summary>
internal class MaskTest : ITestRunner, ITestResults
{
    private readonly Mask mask;
    private readonly IDeviceModel model;
    private readonly AlarmRegistry alarms;
    private TestDataStore store;
    private Channel2 channel;

    public event ValueChangedHandler<ITestRunner> TestChanged;

    public MaskTest(Mask mask, IDeviceModel model, AlarmRegistry alarms)
    {
        this.mask = mask;
        this.model = model;
        this.alarms = alarms;
        mask.AddChangeListener(OnMaskChanged);
    }

    public Mask Mask
    {
        get { return mask; }
    }

    private void OnMaskChanged()
    {
        if (TestChanged != null)
        {
            TestChanged(this);
        }
    }

    public void RequestData(BufferSynchroniser.SyncNode frame, uint bufferId, TestResultCallback callback)
    {
        frame.Request(channel, bufferId, callback);
    }

    public bool RunTest(uint bufferId, AcquisitionResult result)
    {
        ChannelResult samples = result.Data as ChannelResult;
        float[] volts = samples == null ? null : samples.GetValues();
        if (volts == null)
        {
            return true;
        }
        float interval = model.SamplingConfig.CurrentSamplingInterval.TimeUnitsToMicroseconds() * 1e-6f;
        for (int i = 0; i < volts.Length; i++)
        {
            if (mask.FindPolygonAt(new System.Drawing.PointF(i * interval, volts[i])) >= 0)
            {
                if (alarms != null)
                {
                    alarms.Trigger(alarms.GetOrCreateSource(AlarmSourceType.Mask), bufferId);
                }
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// The test keeps no results of its own: the store holds them.
    /// </summary>
    public void Clear(bool retest)
    {
    }

    public bool TestResult(uint bufferIndex)
    {
        return store.GetResult(this, bufferIndex);
    }

    public bool HasTested(uint bufferIndex)
    {
        return store.HasResult(this, bufferIndex);
    }

    public void SetTestStore(TestDataStore testStore, Channel2 reference)
    {
        store = testStore;
        channel = reference;
    }

    public TestDataStore GetTestStore
    {
        get { return store; }
    }

    public uint GetFailureCount()
    {
        return store.GetRequestCount(this) - store.GetSuccessCount(this);
    }

    public uint GetTestCount()
    {
        return store.GetRequestCount(this);
    }
}
