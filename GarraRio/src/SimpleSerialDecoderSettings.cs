using System.Collections.Generic;
using System.Windows.Forms;

/// <summary>
/// Simple serial trigger.
/// </summary>
partial class SimpleSerialDecoderSettings : DecoderSettingsBase {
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
            // A zero rate would give infinity, so zero is returned instead. Example: a rate of 250
            // gives 4 milliseconds per bit.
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
            // Only one channel is used, so no extra channels are asked for.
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
            // With no view model, as after Dispose, the settings count as invalid.
            return settingsControl != null && settingsControl.c();
        }
    }


    /// <summary>
    /// Initializes a new instance of the SimpleSerialDecoderSettings class.
    /// </summary>
    /// <param name="protocol">The name of the protocol instance.</param>
    /// <param name="reference">The pointer which this trigger is associated with (may be null).</param>
    /// <param name="store">The BlockStore of the parent trigger.</param>
    public SimpleSerialDecoderSettings(string protocol, Channel2 reference, ChannelStore store) : base(protocol, reference, store) {
        // The settings are built before the display location, which uses the threshold.
        sampleRateSetting = this.e();
        bitTimingSetting = this.f();
        thresholdSetting = this.g();
        polaritySetting = this.h();
        displayLocation = CalculateDisplayLocation();
        // Made last so the view model sees every field already set.
        settingsControl = new SerialDecodingSettingsViewModel(this);
    }


    /// <summary>
    /// Setup any more complex protocol settings.
    /// </summary>
    public override void Setup() {
        // Replaces any earlier view model without releasing it.
        settingsControl = new SerialDecodingSettingsViewModel(this);
    }


    /// <summary>
    /// Called when the user has accepted the settings (eg they have pressed OK button).
    /// </summary>
    public override void OnAccept() {
        bool isLocationOK = true;
        if (settingsControl != null) {
            // The location is only recalculated when the view model accepts it; with no view model
            // it always is.
            isLocationOK = settingsControl.d();
        }

        if (isLocationOK) {
            displayLocation = CalculateDisplayLocation();
        }
    }


    /// <summary>
    /// Called when the user has cancelled the settings change (eg they have pressed Cancel button).
    /// </summary>
    public override void OnCancel() {
        if (settingsControl != null) {
            settingsControl.ReloadSettingsKeepingMessages();
        }
    }


    /// <summary>
    /// Updates the values in the controls on the display.
    /// </summary>
    public override void UpdateControls() {
        if (settingsControl != null) {
            settingsControl.mgm();
        }
    }


    /// <summary>
    /// Hides any popup windows.
    /// </summary>
    public override void HidePopup() {
        // Clears the modified flag before serial editing is turned off in the view model.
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
            // Nulled after release so a second Dispose does nothing.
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
        // The base detection runs first, then the view model applies its title.
        base.AutoDetectAllSettings(interfaceManager, protocol, reference, parentCallback);

        if (settingsControl != null) {
            settingsControl.ApplyTitle();
        }
    }
}
