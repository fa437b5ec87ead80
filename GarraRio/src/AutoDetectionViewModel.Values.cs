using System.Windows.Forms;
using Velbebex.GarraRio.SerialDecoding;

/// <summary>
/// The LIN settings held by the view model, and what the settings and the controller ask of it.
/// </summary>
internal partial class AutoDetectionViewModel {
    private LinDecoderChannel bjv;
    private Channel2 bkb;
    private SerialBitOrdering bkc;
    private SerialLINChecksum bkd;
    private SerialLINIdleState bke;
    private float bitRate;
    private float threshold;

    /// <summary>The settings panel (the controller).</summary>
    public Control Control {
        get { return controller; }
    }

    public SerialBitOrdering BitOrdering {
        get { return bkc; }
        set { bkc = value; }
    }

    public SerialLINChecksum Checksum {
        get { return bkd; }
        set { bkd = value; }
    }

    public SerialLINIdleState IdleState {
        get { return bke; }
        set { bke = value; }
    }

    /// <summary>A channel to decode and a positive bit rate.</summary>
    /// <summary>The bit rate and threshold as edited; SaveSettings takes them into the settings.</summary>
    public float BitRate {
        get { return bitRate; }
    }

    public float Threshold {
        get { return threshold; }
    }

    public void SetBitRate(string text) {
        float value;
        if (DecoderSetting.TryParse(text, out value) && value > 0)
            bitRate = value;
    }

    public void SetThreshold(string text) {
        float value;
        if (DecoderSetting.TryParse(text, out value))
            threshold = value;
    }

    public bool HasValidSettings {
        get { return bkb != null && bitRate > 0; }
    }

    /// <summary>Writes the edited values into the settings; false when they cannot be used.</summary>
    public bool SaveSettings() {
        if (!HasValidSettings)
            return false;
        bjv.BitOrdering = bkc;
        bjv.Checksum = bkd;
        bjv.IdleState = bke;
        bjv.BitRate = bitRate;
        bjv.Threshold = threshold;
        return true;
    }

    private void LoadRateAndThreshold() {
        bitRate = bjv.BitRate;
        threshold = bjv.Threshold;
    }

    public void RefreshValues() {
        Refresh();
    }

    private void SetStatusMessage(string message) {
        statusMessage = message;
        DisplayStatusMessage();
    }

    /// <summary>Marks detection as running and asks the settings' owner to run again with them.</summary>
    private void RequestDetection() {
        running = true;
        RaiseChannelsChanged();
    }
}
