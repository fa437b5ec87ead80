using System.Collections.Generic;
using System.Windows.Forms;
using Velbebex.GarraRio.SerialDecoding;

/// <summary>
/// Serial UART trigger.
/// </summary>
partial class UartDecoderSettings : DecoderSettingsBase {
    /// <summary>
    /// Gets the display control.
    /// </summary>
    public override Control Control {
        get {
            if (settingsControl != null) {
                return settingsControl.a();
            }

            return null;
        }
    }


    /// <summary>
    /// Gets the bit timing (in seconds).
    /// Returns 0 if the baud rate is zero.
    /// </summary>
    public override float BitTiming {
        get {
            // A zero rate would give infinity, so zero is returned instead. Example: a rate of
            // 9600 gives a bit time of 1/9600, about 104 microseconds.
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
            // Returns null rather than an empty array when there is no channel, so callers must
            // check for null.
            if (channel != null) {
                return new Channel2[] { channel };
            }

            return null;
        }
    }


    /// <summary>
    /// Gets a list of any channel pointers that this protocol uses but needs to be made available for the user to set up.
    /// </summary>
    public override List<Channel2> OtherChannels {
        get {
            // UART uses only its own channel, so it asks for no extra channels to be set up.
            return null;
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
            // With no control, as after Dispose, the settings count as invalid.
            return settingsControl != null && settingsControl.c();
        }
    }


    /// <summary>
    /// Gets or sets the UART idle state.
    /// </summary>
    public SerialUARTIdleState IdleState {
        get {
            return idleStateValue;
        }

        set {
            idleStateValue = value;
        }
    }


    /// <summary>
    /// Gets or sets the number of UART data bits.
    /// </summary>
    public int DataBits {
        get {
            return dataBitsValue;
        }

        set {
            dataBitsValue = value;
        }
    }


    /// <summary>
    /// Gets or sets the number of UART stop bits.
    /// </summary>
    public int StopBits {
        get {
            return stopBitsValue;
        }

        set {
            stopBitsValue = value;
        }
    }


    /// <summary>
    /// Gets or sets the UART parity setting.
    /// </summary>
    public SerialUARTParityDefinition Parity {
        get {
            return parityValue;
        }

        set {
            parityValue = value;
        }
    }


    /// <summary>
    /// Gets or sets the UART bit order.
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
    /// Initializes a new instance of the UartDecoderSettings class.
    /// </summary>
    /// <param name="protocol">The name of the protocol instance.</param>
    /// <param name="reference">The pointer which this trigger is associated with (may be null).</param>
    /// <param name="store">The BlockStore of the parent trigger.</param>
    public UartDecoderSettings(string protocol, Channel2 reference, ChannelStore store) : base(protocol, reference, store) {
        // The option settings are built before the display location, since
        // CalculateDisplayLocation uses the threshold setting made here.
        sampleRateSetting = this.e();
        bitTimingSetting = this.f();
        thresholdSetting = this.g();
        polaritySetting = this.h();
        // Protocol options start at their defaults: idle high, 8 data bits, 1 stop bit, no parity,
        // LSB first.
        idleStateValue = GetDefaultIdleState();
        dataBitsValue = GetDefaultDataBits();
        stopBitsValue = GetDefaultStopBits();
        parityValue = GetDefaultParity();
        bitOrderValue = GetDefaultBitOrder();
        displayLocation = CalculateDisplayLocation();    // calculated from Threshold & calculated Hysteresis value
        // The control is made last so it sees every field already set.
        settingsControl = new SerialDecoderSmartView(this);
    }


    /// <summary>
    /// Setup any more complex protocol settings.
    /// </summary>
    public override void Setup() {
        // Replaces any earlier control without releasing it, so Dispose only releases the newest
        // one.
        settingsControl = new SerialDecoderSmartView(this);
    }

    public override void OnAccept() {
        bool isLocationOK = true;
        if (settingsControl != null) {
            // The location is only recalculated when the control reports it as acceptable; with no
            // control it is always recalculated.
            isLocationOK = settingsControl.d();
        }
        if (isLocationOK) {
            displayLocation = CalculateDisplayLocation();
        }
    }

    public override void OnCancel() {
        if (settingsControl != null) {
            settingsControl.RefreshSmartView();
        }
    }


    /// <summary>
    /// Updates the values in the controls on the display.
    /// </summary>
    public override void UpdateControls() {
        if (settingsControl != null) {
            settingsControl.mge();
        }
    }


    /// <summary>
    /// Hides any popup windows.
    /// </summary>
    public override void HidePopup() {
        // Clears the modified flag before the control's validation state is reset.
        isModified = false;
        if (settingsControl != null) {
            settingsControl.SetValidationPending(false);
        }
    }


    /// <summary>
    /// Disposes the parent trigger.
    /// </summary>
    public override void Dispose() {
        if (settingsControl != null) {
            settingsControl.Release();
            // Nulled after release so a second Dispose does nothing, and Control then returns
            // null.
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
        // The base detection runs first so the control is refreshed from the detected values.
        base.AutoDetectAllSettings(interfaceManager, protocol, reference, parentCallback);

        if (settingsControl != null) {
            settingsControl.RefreshSmartView();
        }
    }


    /// <summary>
    /// Get the list of available numbers of data bits.
    /// </summary>
    /// <returns>The list of data bits.</returns>
    public List<int> GetDataBitOptions() {
        // A new list is built on each call, so a caller may change it freely.
        return new List<int>(new int[] {
            5, 6, 7, 8
        }
        );
    }


    /// <summary>
    /// Get the list of available numbers of stop bits.
    /// </summary>
    /// <returns>The list of stop bits.</returns>
    public List<int> GetStopBitOptions() {
        return new List<int>(new int[] {
            1, 2
        }
        );
    }


    /// <summary>
    /// Get the default comms idle state.
    /// </summary>
    /// <returns>The default comms idle state.</returns>
    public SerialUARTIdleState GetDefaultIdleState() {
        return SerialUARTIdleState.HigherVoltage;
    }


    /// <summary>
    /// Get the default number of bits.
    /// </summary>
    /// <returns>The default number of bits.</returns>
    public int GetDefaultDataBits() {
        return 8;
    }


    /// <summary>
    /// Get the default number of stop bits.
    /// </summary>
    /// <returns>The default number of stop bits.</returns>
    public int GetDefaultStopBits() {
        return 1;
    }


    /// <summary>
    /// Get the default parity setting.
    /// </summary>
    /// <returns>The default parity setting.</returns>
    public SerialUARTParityDefinition GetDefaultParity() {
        return SerialUARTParityDefinition.None;
    }


    /// <summary>
    /// Get the default bit order.
    /// </summary>
    /// <returns>The default bit order.</returns>
    public SerialBitOrdering GetDefaultBitOrder() {
        return SerialBitOrdering.LSB;
    }
}
