using System;
using System.Globalization;
using Velbebex.Common;

/// <summary>
/// The spectrum view's settings: display mode, window, frequency band (the highest frequency
/// shown), bin count, logarithmic (0) or linear (1) scale, the log unit (dBV, dBu, dBm, arbitrary
/// dB) and the references the last two take.
/// </summary>
internal class SpectrumSettings
{
    private static readonly float[] maxFrequencies = { 1e3f, 2e3f, 5e3f, 1e4f, 2e4f, 5e4f, 1e5f, 2e5f, 5e5f, 1e6f, 2e6f, 5e6f, 1e7f, 2e7f, 5e7f, 1e8f };

    private readonly object syncRoot = new object();
    private FftProcessor.FFTMode displayMode = FftProcessor.FFTMode.Magnitude;
    private FastFourierTransform.FFTWindow windowType = FastFourierTransform.FFTWindow.BlackmanHarris;
    private int frequencyBand = 8;
    private int numBins = 1024;
    private int scaleType;
    private int logUnit;
    private double referenceImpedance = 50;
    private double referenceVoltage = 1;

    public event Action Changed;

    public FftProcessor.FFTMode GetDisplayMode()
    {
        return displayMode;
    }

    public void SetDisplayMode(FftProcessor.FFTMode value)
    {
        lock (syncRoot) displayMode = value;
        OnChanged();
    }

    public FastFourierTransform.FFTWindow GetWindowType()
    {
        return windowType;
    }

    public void SetWindowType(FastFourierTransform.FFTWindow value)
    {
        lock (syncRoot) windowType = value;
        OnChanged();
    }

    public int GetFrequencyBand()
    {
        return frequencyBand;
    }

    public void SetFrequencyBand(int value)
    {
        lock (syncRoot) frequencyBand = Math.Max(0, Math.Min(maxFrequencies.Length - 1, value));
        OnChanged();
    }

    /// <summary>
    /// The highest frequency shown, in Hz; the device samples at twice this.
    /// </summary>
    public float GetMaxFrequency()
    {
        return maxFrequencies[frequencyBand];
    }

    public int GetNumBins()
    {
        return numBins;
    }

    public void SetNumBins(int value)
    {
        lock (syncRoot) numBins = value;
        OnChanged();
    }

    public int GetScaleType()
    {
        return scaleType;
    }

    public void SetScaleType(int value)
    {
        lock (syncRoot) scaleType = value;
        OnChanged();
    }

    public int GetLogUnit()
    {
        return logUnit;
    }

    public void SetLogUnit(int value)
    {
        lock (syncRoot) logUnit = value;
        OnChanged();
    }

    /// <summary>
    /// The dBm reference impedance in ohms; text that is no positive number is ignored.
    /// </summary>
    public string GetReferenceImpedance()
    {
        return referenceImpedance.ToString(CultureInfo.CurrentCulture);
    }

    public void SetReferenceImpedance(string text)
    {
        if (double.TryParse(text, NumberStyles.Float, CultureInfo.CurrentCulture, out double value) && value > 0)
        {
            lock (syncRoot) referenceImpedance = value;
            OnChanged();
        }
    }

    /// <summary>
    /// The arbitrary-dB reference in volts; text that is no positive number is ignored.
    /// </summary>
    public string GetReferenceVoltage()
    {
        return referenceVoltage.ToString(CultureInfo.CurrentCulture);
    }

    public void SetReferenceVoltage(string text)
    {
        if (double.TryParse(text, NumberStyles.Float, CultureInfo.CurrentCulture, out double value) && value > 0)
        {
            lock (syncRoot) referenceVoltage = value;
            OnChanged();
        }
    }

    /// <summary>
    /// The volts that 0 dB stands for in the log unit: 1 V (dBV), 0.775 V (dBu), 1 mW into the
    /// reference impedance (dBm), or the reference voltage (arbitrary dB).
    /// </summary>
    public float GetLogReference()
    {
        switch (logUnit)
        {
            case 1: return (float)Math.Sqrt(0.6);
            case 2: return (float)Math.Sqrt(0.001 * referenceImpedance);
            case 3: return (float)referenceVoltage;
            default: return 1f;
        }
    }

    /// <summary>
    /// A snapshot that later changes to this object don't reach; its Changed has no listeners.
    /// </summary>
    public SpectrumSettings Clone()
    {
        lock (syncRoot)
        {
            var copy = (SpectrumSettings)MemberwiseClone();
            copy.Changed = null;
            return copy;
        }
    }

    /// <summary>
    /// Takes every value of another settings object and tells the listeners once.
    /// </summary>
    public void CopyFrom(SpectrumSettings other)
    {
        lock (syncRoot)
        {
            displayMode = other.displayMode;
            windowType = other.windowType;
            frequencyBand = other.frequencyBand;
            numBins = other.numBins;
            scaleType = other.scaleType;
            logUnit = other.logUnit;
            referenceImpedance = other.referenceImpedance;
            referenceVoltage = other.referenceVoltage;
        }
        OnChanged();
    }

    public override bool Equals(object obj)
    {
        var other = obj as SpectrumSettings;
        return other != null && displayMode == other.displayMode && windowType == other.windowType && frequencyBand == other.frequencyBand && numBins == other.numBins && scaleType == other.scaleType && logUnit == other.logUnit && referenceImpedance == other.referenceImpedance && referenceVoltage == other.referenceVoltage;
    }

    public override int GetHashCode()
    {
        return displayMode.GetHashCode() ^ windowType.GetHashCode() ^ frequencyBand ^ numBins << 8 ^ scaleType << 4 ^ logUnit << 6;
    }

    private void OnChanged()
    {
        Changed?.Invoke();
    }
}
