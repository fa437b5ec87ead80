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
    public bool HasValidSettings {
        get { return bkb != null && bjv.BitRate > 0; }
    }

    /// <summary>Writes the edited values into the settings; false when they cannot be used.</summary>
    public bool SaveSettings() {
        if (!HasValidSettings)
            return false;
        bjv.BitOrdering = bkc;
        bjv.Checksum = bkd;
        bjv.IdleState = bke;
        return true;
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
