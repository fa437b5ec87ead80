using System.Collections.Generic;
using System.Windows.Forms;
using Velbebex.GarraRio.SerialDecoding;

/// <summary>
/// Serial SPI trigger.
/// </summary>
partial class SpiDecoderSettings : DecoderSettingsBase {
    /// <summary>
    /// Gets the display control.
    /// </summary>
    public override Control Control {
        get {
            if (settingsControl != null) {
                return settingsControl.Panel;
            }

            return null;
        }
    }


    /// <summary>
    /// Gets the bit timing (in seconds).
    /// Returns 0 if the bit rate is zero.
    /// </summary>
    public override float BitTiming {
        get {
            // A zero rate would give infinity, so zero is returned instead. Example: a rate of
            // 1000000 gives 1 microsecond per bit.
            if (bitTimingSetting.c() != 0.0f) {
                return 1.0f / bitTimingSetting.c();
            }

            return 0.0f;
        }
    }


    /// <summary>
    /// Gets an array of any channel pointers that this protocol exports for the user to select in other protocols (such as serial decoding).
    /// Exported pointers do not appear in the normal trigger channel selection controls.
    /// </summary>
    public override Channel2[] ExportedReferences {
        get {
            // Order is own channel, then clock, then chip select; chip select only counts while
            // enabled. Always returns an array, which may be empty.
            List<Channel2> channels = new List<Channel2>();
            if (channel != null) {
                channels.Add(channel);
            }

            if (primaryChannel != null) {
                channels.Add(primaryChannel);
            }

            if (secondChannelEnabled && secondaryChannel != null) {
                channels.Add(secondaryChannel);
            }

            return channels.ToArray();
        }
    }


    /// <summary>
    /// Gets a list of any channel pointers that this protocol uses but needs to be made available for the user to set up.
    /// </summary>
    public override List<Channel2> OtherChannels {
        get {
            // Lists the clock and the enabled chip select but not the trigger's own channel, which
            // the user already sets up.
            List<Channel2> channels = new List<Channel2>();
            if (primaryChannel != null) {
                channels.Add(primaryChannel);
            }

            if (secondChannelEnabled && secondaryChannel != null) {
                channels.Add(secondaryChannel);
            }

            return channels;
        }
    }


    /// <summary>
    /// Gets or sets the location (voltage) at which to display this trigger in the user interface.
    /// This may differ from the Location property, such as if the trigger status bar is being dragged by the user.
    /// </summary>
    public override float DisplayLocation {
        get {
            return displayLocation;
        }

        set {
            displayLocation = value;
        }
    }


    /// <summary>
    /// Gets a value indicating whether the current settings of the trigger are valid.
    /// </summary>
    public override bool AreSettingsValid {
        get {
            return settingsControl != null && settingsControl.c();
        }
    }


    /// <summary>
    /// Clock channel is UI selectable.
    /// </summary>
    public Channel2 SPIClockChannel {
        get {
            return primaryChannel;
        }

        set {
            primaryChannel = value;
        }
    }


    /// <summary>
    /// Secondary (chip select) is UI selectable.
    /// </summary>
    public bool IsSecondaryEnabled {
        get {
            return secondChannelEnabled;
        }

        set {
            secondChannelEnabled = value;
        }
    }


    /// <summary>
    /// SPI secondary channel is UI selectable.
    /// </summary>
    public Channel2 SecondaryChannel {
        get {
            return secondaryChannel;
        }

        set {
            secondaryChannel = value;
        }
    }


    /// <summary>
    /// SPI Edge Clock is UI selectable.
    /// </summary>
    public SerialSPISamplingEdge EdgeClock {
        get {
            return samplingEdgeValue;
        }

        set {
            samplingEdgeValue = value;
        }
    }


    /// <summary>
    /// SPI Edge is UI selectable.
    /// </summary>
    public SerialSPIChipSelActiveEdge ActiveEdge {
        get {
            return chipSelectEdgeValue;
        }

        set {
            chipSelectEdgeValue = value;
        }
    }


    /// <summary>
    /// SPI bit order is UI selectable.
    /// </summary>
    public SerialBitOrdering BitOrder {
        get {
            return bitOrderValue;
        }

        set {
            bitOrderValue = value;
        }
    }


    /// <summary>
    /// Number of SPI bits is UI selectable.
    /// </summary>
    public int NumBits {
        get {
            return bitsPerWordValue;
        }

        set {
            bitsPerWordValue = value;
        }
    }


    /// <summary>
    /// Initializes a new instance of the SpiDecoderSettings class.
    /// </summary>
    /// <param name="protocol">The name of the protocol instance.</param>
    /// <param name="reference">The pointer which this trigger is associated with (may be null).</param>
    /// <param name="store">The BlockStore of the parent trigger.</param>
    public SpiDecoderSettings(string protocol, Channel2 reference, ChannelStore store) : base(protocol, reference, store) {
        // Here the bit timing comes from i() and the sample rate from f(), unlike the other
        // protocols.
        bitTimingSetting = this.i();
        sampleRateSetting = this.f();
        thresholdSetting = this.g();
        polaritySetting = this.j();
        bitTimingIndex = this.store.KeepFirstXPackets;
        // The clock is picked after the channel is set by the base constructor, since the search
        // skips that channel.
        primaryChannel = FindPrimaryChannel();

        // Chip select starts disabled, so it stays out of the exported and other channel lists
        // until enabled.
        secondChannelEnabled = false;

        samplingEdgeValue = GetDefaultSamplingEdge();
        chipSelectEdgeValue = GetDefaultChipSelectEdge();
        bitOrderValue = GetDefaultBitOrder();
        bitsPerWordValue = GetDefaultBitsPerWord();

        // Calculated after the option settings, since it uses the threshold.
        displayLocation = CalculateDisplayLocation();
        settingsControl = new SerialSpiPresenter(this);
    }


    /// <summary>
    /// Setup any more complex protocol settings.
    /// </summary>
    public override void Setup() {
        // Replaces any earlier presenter without releasing it.
        settingsControl = new SerialSpiPresenter(this);
    }


    /// <summary>
    /// Called when the user has accepted the settings (eg they have pressed OK button).
    /// </summary>
    public override void OnAccept() {
        bool isLocationOK = true;
        if (settingsControl != null) {
            // The location is only recalculated when the presenter accepts it; with no presenter
            // it always is.
            isLocationOK = settingsControl.g();
        }

        if (isLocationOK) {
            displayLocation = CalculateDisplayLocation();
        }
    }


    /// <summary>
    /// Called when the user has cancelled the settings change(eg they have pressed Cancel button).
    /// </summary>
    public override void OnCancel() {
        if (settingsControl != null) {
            settingsControl.RefreshFromSettings();
        }
    }


    /// <summary>
    /// Updates the values in the controls on the display.
    /// </summary>
    public override void UpdateControls() {
        if (settingsControl != null) {
            settingsControl.mho();
        }
    }


    /// <summary>
    /// Hides any popup windows.
    /// </summary>
    public override void HidePopup() {
        isModified = false;
        if (settingsControl != null) {
            settingsControl.a(false);
        }
    }


    /// <summary>
    /// Disposes the parent trigger.
    /// </summary>
    public override void Dispose() {
        if (settingsControl != null) {
            settingsControl.Release();
            settingsControl = null;
        }
    }


    /// <summary>
    /// Detects and assigns the most likely settings based on the signals currently displayed on-screen.
    /// </summary>
    /// <param name="interfaceManager">The Interface Manager.</param>
    /// <param name="protocol">The protocol.</param>
    /// <param name="reference">The pointer.</param>
    /// <param name="parentCallback">The reference to the parent trigger diagram.</param>
    public override void AutoDetectAllSettings(InterfaceManager interfaceManager, string protocol, Channel2 reference, ValueChangedHandler<Channel2[]> parentCallback) {
        // The base detection runs first so the presenter applies the detected values.
        base.AutoDetectAllSettings(interfaceManager, protocol, reference, parentCallback);

        if (settingsControl != null) {
            settingsControl.ApplySettings();
        }
    }


    /// <summary>
    /// Get the list of available number of bits.
    /// </summary>
    /// <returns>The list of bits.</returns>
    public List<int> GetWordSizeOptions() {
        // A new list is built on each call.
        return new List<int>(new int[] {
            8, 16, 24, 32
        }
        );
    }


    /// <summary>
    /// Get the default clock channel.
    /// </summary>
    /// <returns>The default clock channel.</returns>
    public Channel2 FindPrimaryChannel() {
        // With no own channel no default can be chosen, so the clock stays null.
        if (channel == null) {
            return null;
        }

        List<Channel2> clocks = store.mbv();
        if (clocks == null) {
            return null;
        }

        // Takes the first store channel that is not the trigger's own channel, so the clock never
        // duplicates it.
        foreach (Channel2 clock in clocks) {
            if (clock != channel) {
                return clock;
            }
        }

        return null;
    }


    /// <summary>
    /// Gets the default secondary channel.
    /// </summary>
    /// <returns>The default secondary channel.</returns>
    public Channel2 FindSecondaryChannel() {
        // Nothing calls this here; the chip select is left null by the constructor.
        if (channel == null) {
            return null;
        }

        List<Channel2> clocks = store.mbv();
        if (clocks == null) {
            return null;
        }

        foreach (Channel2 clock in clocks) {
            // Skips both the own channel and the clock so the three stay distinct; returns null if
            // the store has no third channel.
            if (clock != channel && clock != primaryChannel) {
                return clock;
            }
        }

        return null;
    }


    /// <summary>
    /// Get the default sampling edge.
    /// </summary>
    /// <returns>The default sampling edge.</returns>
    public SerialSPISamplingEdge GetDefaultSamplingEdge() {
        return SerialSPISamplingEdge.RisingEdge;
    }


    /// <summary>
    /// Get the default chip select active edge.
    /// </summary>
    /// <returns>The default active edge.</returns>
    public SerialSPIChipSelActiveEdge GetDefaultChipSelectEdge() {
        return SerialSPIChipSelActiveEdge.ActiveLow;
    }


    /// <summary>
    /// Get the default bit order.
    /// </summary>
    /// <returns>The default bit order.</returns>
    public SerialBitOrdering GetDefaultBitOrder() {
        return SerialBitOrdering.LSB;
    }


    /// <summary>
    /// Get the default number of bits.
    /// </summary>
    /// <returns>The default number of bits.</returns>
    public int GetDefaultBitsPerWord() {
        return 8;
    }
}
