using Velbebex.GarraRio.SerialDecoding;

/// <summary>
/// The SPI settings' values: clock rate, threshold, the clock and chip-select channels and the settings presenter.
/// </summary>
partial class SpiDecoderSettings {
    private SerialSpiPresenter settingsControl;
    private DecoderSetting sampleRateSetting;
    private DecoderSetting thresholdSetting;
    private DecoderSetting bitTimingSetting;
    private DecoderSetting polaritySetting;
    private Channel2 primaryChannel;
    private Channel2 secondaryChannel;
    private bool secondChannelEnabled;
    private SerialSPISamplingEdge samplingEdgeValue;
    private SerialSPIChipSelActiveEdge chipSelectEdgeValue;
    private SerialBitOrdering bitOrderValue;
    private int bitsPerWordValue;

    /// <summary>
    /// The bit rate (bit/s).
    /// </summary>
    public float BitRate {
        get { return bitTimingSetting.c(); }
        set { bitTimingSetting.Set(value); }
    }

    /// <summary>
    /// The logic threshold (volts).
    /// </summary>
    public float Threshold {
        get { return thresholdSetting.c(); }
        set { thresholdSetting.Set(value); }
    }

    public override float CalculateDisplayLocation() {
        return thresholdSetting.c();
    }

    private DecoderSetting f() {
        return new DecoderSetting(0f);
    }

    private DecoderSetting g() {
        return new DecoderSetting(1.65f);
    }

    private DecoderSetting i() {
        return new DecoderSetting(1000000f);
    }

    private DecoderSetting j() {
        return new DecoderSetting(0f);
    }
}
