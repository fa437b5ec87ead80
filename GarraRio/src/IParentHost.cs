using Velbebex.Common.DalDefinitions;

/// <summary>
/// The signal generator's controller: takes the settings its menus and the AWG editor make and
/// sends them to the device's generator.
/// </summary>
internal interface IParentHost
{
    /// <summary>
    /// Registers the view and fills it with the generator's settings.
    /// </summary>
    void SetInterface(ISignalGenView view);

    bool attachedToScope();

    /// <summary>
    /// The index of the current wave type among the choices the view was given.
    /// </summary>
    int CurrentIndex { get; }

    void SetSiggenOn(bool on);

    void SetSweepOn(bool on);

    void SetRepeatSignalOn(bool on);

    void SetDualSlopeOn(bool on);

    void SwitchToWaveType(WaveType waveType);

    void SetFrequency(float hertz);

    void SetAmplitude(float volts);

    void SetOffset(float volts);

    /// <summary>
    /// Sends one period of samples from -1 to 1 as the arbitrary waveform.
    /// </summary>
    void SetArbitraryWaveform(float[] samples);
}
