using Velbebex.GarraRio.SerialDecoding;

/// <summary>
/// The UART settings' values: baud rate, threshold, framing and the settings view.
/// </summary>
partial class UartDecoderSettings {
    private SerialDecoderSmartView settingsControl;
    private DecoderSetting sampleRateSetting;
    private DecoderSetting thresholdSetting;
    private DecoderSetting bitTimingSetting;
    private DecoderSetting polaritySetting;
    private SerialUARTIdleState idleStateValue;
    private int dataBitsValue;
    private int stopBitsValue;
    private SerialUARTParityDefinition parityValue;
    private SerialBitOrdering bitOrderValue;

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
        return new DecoderSetting(9600f);
    }

    private DecoderSetting g() {
        return new DecoderSetting(1.65f);
    }

    private DecoderSetting h() {
        return new DecoderSetting(0f);
    }
}
