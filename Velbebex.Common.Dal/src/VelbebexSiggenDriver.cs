using Velbebex.Common.DalDefinitions;

internal partial class VelbebexSiggenDriver : DeviceBase
{

    /// <summary>
    /// The standard constructor for a device driver.
    /// </summary>
    /// <param name="handle">the driver handle</param>
    public VelbebexSiggenDriver(DemoSupport handle)
        : base(handle)
    {
        // Hardware with direct siggen support uses the direct handler; every other device falls
        // back to the arbitrary handler.
        if (HasDirectSiggen())
        {
            siggenHandler = new DirectSiggenDriver(this);
            return;
        }
        siggenHandler = new ArbitrarySiggenDriver(this);
    }

    /// <summary>
    /// Send the Siggen settings to the Device.
    /// This should be overridden if the driver call for setting the Siggen has changed between driver version.
    /// </summary>
    protected override void DirectConfigureSiggen()
    {

        // Siggens are configured in index order, and each index is cast to a channel, so index 0
        // maps to the first channel value.
        for (var id = 0; id < NumSiggens; id++)
        {
            var waveType = SiggenController(id).WaveType;
            // Arbitrary waveforms pass the sample buffer instead of the wave type, so they need a
            // different overload.
            if (waveType == WaveType.Arbitrary)
            {

                var waveForm = SiggenController(id).ArbitraryWaveform;
                // GetOrThrow means a missing frequency, amplitude or offset aborts configuration,
                // and later siggens are then left unsent.
                DirectConfigureSiggen(SiggenController(id).Enabled, 
                                      (NativeDriver.Channel) id, 
                                      SiggenController(id).CurrentFrequency.GetOrThrow(), 
                                      SiggenController(id).Amplitude.GetOrThrow(), 
                                      SiggenController(id).Offset.GetOrThrow(), 
                                      waveForm);
            }
            else
            {
                DirectConfigureSiggen(SiggenController(id).Enabled,
                                      (NativeDriver.Channel) id,
                                      SiggenController(id).CurrentFrequency.GetOrThrow(),
                                      SiggenController(id).Amplitude.GetOrThrow(),
                                      SiggenController(id).Offset.GetOrThrow(),
                                      SiggenController(id).WaveType);
            }
        }
    }

}
