using System;
using System.Collections.ObjectModel;
using Velbebex.Common.Dal;
using Velbebex.Common.DalDefinitions;

/// <summary>
/// The controller of a device's signal generator: each setting goes to the device's SignalGenerator
/// and is sent with SiggenConfigure(); the registered view is then filled again.
/// </summary>
internal class SiggenHost : IParentHost
{
    // ArbitraryWaveform is the entry that opens the waveform editor; Arbitrary plays the last waveform sent.
    private static readonly ReadOnlyCollection<WaveType> WaveTypes = new ReadOnlyCollection<WaveType>(
        new[] { WaveType.Sine, WaveType.Square, WaveType.Triangle, WaveType.RampUp, WaveType.RampDown, WaveType.DcVoltage, WaveType.Arbitrary, WaveType.ArbitraryWaveform });

    private readonly IDeviceModel model;
    private readonly int channel;
    private ISignalGenView view;
    private bool sweepOn;
    private bool repeat;
    private bool dualSlope;

    public SiggenHost(IDeviceModel model, int channel)
    {
        this.model = model;
        this.channel = channel;
    }

    private SignalGenerator Generator
    {
        get { return model.Device == null || channel >= model.Device.NumSiggens ? null : model.Device.SiggenController(channel) as SignalGenerator; }
    }

    /// <summary>
    /// The presenter registers before its menus exist and again once they do; only a repeat fills it.
    /// </summary>
    public void SetInterface(ISignalGenView view)
    {
        bool again = this.view == view;
        this.view = view;
        if (again)
            UpdateView();
    }

    public bool attachedToScope()
    {
        return Generator != null;
    }

    public int CurrentIndex
    {
        get { return Generator == null ? -1 : WaveTypes.IndexOf(Generator.WaveType); }
    }

    public void SetSiggenOn(bool on)
    {
        Apply(g => g.Enabled = on);
    }

    public void SetSweepOn(bool on)
    {
        sweepOn = on;
        UpdateView();
    }

    public void SetRepeatSignalOn(bool on)
    {
        repeat = on;
        UpdateView();
    }

    public void SetDualSlopeOn(bool on)
    {
        dualSlope = on;
        UpdateView();
    }

    public void SwitchToWaveType(WaveType waveType)
    {
        Apply(g => g.WaveType = waveType == WaveType.ArbitraryWaveform ? WaveType.Arbitrary : waveType);
    }

    public void SetFrequency(float hertz)
    {
        Apply(g => g.Frequency = hertz);
    }

    public void SetAmplitude(float volts)
    {
        Apply(g => g.AmplitudeVolts = volts);
    }

    public void SetOffset(float volts)
    {
        Apply(g => g.OffsetVolts = volts);
    }

    /// <summary>
    /// Samples outside -1..1 are clipped to the generator's full scale.
    /// </summary>
    public void SetArbitraryWaveform(float[] samples)
    {
        short[] waveform = new short[samples.Length];
        for (int i = 0; i < samples.Length; i++)
        {
            waveform[i] = (short)Math.Round(short.MaxValue * Math.Max(-1f, Math.Min(1f, samples[i])));
        }
        Apply(g =>
        {
            g.ArbitraryWaveform = waveform;
            g.WaveType = WaveType.Arbitrary;
        });
    }

    private void Apply(Action<SignalGenerator> change)
    {
        SignalGenerator generator = Generator;
        if (generator == null)
        {
            return;
        }
        change(generator);
        model.Device.SiggenConfigure();
        UpdateView();
    }

    private void UpdateView()
    {
        if (view == null)
        {
            return;
        }
        SignalGenerator generator = Generator;
        bool on = generator != null && generator.Enabled;
        view.EnableSiggenOn(generator != null);
        view.PopulateSiggenOn(on);
        view.PopulateWaveTypes(WaveTypes, CurrentIndex);
        view.PopulateSweepModeOn(sweepOn);
        view.PopulateRepeatSignal(repeat);
        view.PopulateDualSlope(dualSlope);
        view.SetEnabledTo(on);
        view.SetSweepModeOnEnabledTo(on && sweepOn);
    }
}
