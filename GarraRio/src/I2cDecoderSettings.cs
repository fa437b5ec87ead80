using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Velbebex.GarraRio.SerialDecoding;

/// <summary>
/// Serial I2C trigger.
/// </summary>
partial class I2cDecoderSettings : DecoderSettingsBase {
    /// <summary>
    /// Gets the display control.
    /// </summary>
    public override Control Control {
        get {
            if (settingsControl != null) {
                return settingsControl.Panel();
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
            // 100000 gives 10 microseconds per bit.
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
            // Order is own channel then data channel. Always returns an array, which may be empty.
            List<Channel2> channels = new List<Channel2>();
            if (channel != null) {
                channels.Add(channel);
            }

            if (primaryChannel != null) {
                channels.Add(primaryChannel);
            }

            return channels.ToArray();
        }
    }


    /// <summary>
    /// Gets a list of any channel pointers that this protocol uses but needs to be made available for the user to set up.
    /// </summary>
    public override List<Channel2> OtherChannels {
        get {
            // Only the data channel is listed, since the trigger's own channel is already set up.
            List<Channel2> channels = new List<Channel2>();
            if (primaryChannel != null) {
                channels.Add(primaryChannel);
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
    /// Gets or sets the I2C data channel.
    /// </summary>
    public Channel2 SDAChannel {
        get {
            return primaryChannel;
        }

        set {
            primaryChannel = value;
        }
    }


    /// <summary>
    /// Gets the type of the I2C Addressing Type setting.
    /// </summary>
    public SerialI2CAddressingType AddressingType {
        get {
            return addressingTypeValue;
        }

        set { addressingTypeValue = value; }
    }


    /// <summary>
    /// Initializes a new instance of the I2cDecoderSettings class.
    /// </summary>
    /// <param name="protocol">The name of the protocol instance.</param>
    /// <param name="reference">The pointer which this trigger is associated with (may be null).</param>
    /// <param name="store">The BlockStore of the parent trigger.</param>
    public I2cDecoderSettings(string protocol, Channel2 reference, ChannelStore store) : base(protocol, reference, store) {
        // Runs before the settings below and relies only on the channel set by the base
        // constructor.
        primaryChannel = FindPrimaryChannel();

        sampleRateSetting = this.e();
        thresholdSetting = this.f();
        // Here the threshold comes from f() and the bit timing from g(), unlike the UART order.
        bitTimingSetting = this.g();
        polaritySetting = this.h();

        addressingTypeValue = GetDefaultAddressingType();

        // Calculated after the threshold setting exists, since it depends on it.
        displayLocation = CalculateDisplayLocation();    // calculated from Threshold & calculated Hysteresis value
        settingsControl = new SerialDecodingPresenter(this);
    }


    /// <summary>
    /// Setup any more complex protocol settings.
    /// </summary>
    public override void Setup() {
        settingsControl = new SerialDecodingPresenter(this);
    }

    public override void OnAccept() {
        bool isLocationOK = true;
        if (settingsControl != null) {
            // The location is only recalculated when the presenter accepts it; with no presenter
            // it always is.
            isLocationOK = settingsControl.e();
        }

        if (isLocationOK) {
            displayLocation = CalculateDisplayLocation();
        }
    }

    public override void OnCancel() {
        if (settingsControl != null) {
            settingsControl.ReloadSettingsKeepingPresenter();
        }
    }


    /// <summary>
    /// Updates the values in the controls on the display.
    /// </summary>
    public override void UpdateControls() {
        if (settingsControl != null) {
            settingsControl.mgr();
        }
    }


    /// <summary>
    /// Hides any popup windows.
    /// </summary>
    public override void HidePopup() {
        isModified = false;
        if (settingsControl != null) {
            settingsControl.SetSerialEnabled(false);
        }
    }


    /// <summary>
    /// Disposes the parent trigger.
    /// </summary>
    public override void Dispose() {
        if (settingsControl != null) {
            settingsControl.ReleaseResources();
            // Nulled after release so a second Dispose does nothing and Control returns null.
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
        // The base detection runs first so the presenter then applies its title.
        base.AutoDetectAllSettings(interfaceManager, protocol, reference, parentCallback);

        if (settingsControl != null) {
            settingsControl.ApplyTitle();
        }
    }


    /// <summary>
    /// Get the default data channel.
    /// </summary>
    /// <returns>The default data channel.</returns>
    public Channel2 FindPrimaryChannel() {
        if (channel == null) {
            return null;
        }

        List<Channel2> datas = store.mbv();
        if (datas == null) {
            return null;
        }

        // Takes the first store channel that is not the trigger's own channel; returns null if
        // there is none.
        foreach (Channel2 data in datas) {
            if (data != channel) {
                return data;
            }
        }

        return null;
    }


    /// <summary>
    /// Get the default addressing type.
    /// </summary>
    /// <returns>The default addressing type.</returns>
    public SerialI2CAddressingType GetDefaultAddressingType() {
        return SerialI2CAddressingType.BitAddress7;
    }
}
