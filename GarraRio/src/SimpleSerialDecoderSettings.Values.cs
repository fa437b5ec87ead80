using Velbebex.GarraRio.SerialDecoding;

/// <summary>
/// The CAN settings' values: bit rate, threshold and the settings view model.
/// </summary>
partial class SimpleSerialDecoderSettings {
    private SerialDecodingSettingsViewModel settingsControl;
    private DecoderSetting sampleRateSetting;
    private DecoderSetting thresholdSetting;
    private DecoderSetting bitTimingSetting;
    private DecoderSetting polaritySetting;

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

    private DecoderSetting e() {
        return new DecoderSetting(0f);
    }

    private DecoderSetting f() {
        return new DecoderSetting(250000f);
    }

    private DecoderSetting g() {
        return new DecoderSetting(2.5f);
    }

    private DecoderSetting h() {
        return new DecoderSetting(0f);
    }
}
