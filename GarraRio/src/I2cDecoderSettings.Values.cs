using Velbebex.GarraRio.SerialDecoding;

/// <summary>
/// The I2C settings' values: clock rate, threshold, the data channel and the settings presenter.
/// </summary>
partial class I2cDecoderSettings {
    private SerialDecodingPresenter settingsControl;
    private Channel2 primaryChannel;
    private SerialI2CAddressingType addressingTypeValue;
    private DecoderSetting sampleRateSetting;
    private DecoderSetting thresholdSetting;
    private DecoderSetting bitTimingSetting;
    private DecoderSetting polaritySetting;

    /// <summary>
    /// The clock rate (bit/s).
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

    private DecoderSetting e() {
        return new DecoderSetting(0f);
    }

    private DecoderSetting f() {
        return new DecoderSetting(1.65f);
    }

    private DecoderSetting g() {
        return new DecoderSetting(100000f);
    }

    private DecoderSetting h() {
        return new DecoderSetting(0f);
    }
}
