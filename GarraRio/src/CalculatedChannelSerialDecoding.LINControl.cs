/*
 * Supplies the LIN decoder's settings to the shared decoder-settings base. The constructor reads
 * bit data, bit slot time and idle thresholds, fills idle state, checksum and bit ordering with
 * defaults, computes the display location and then creates an AutoDetectionViewModel. Most
 * overrides forward to that view model when it exists. OnAccept saves through it and recomputes
 * the display location unless saving reports failure. OnCancel and UpdateControls refresh it,
 * HidePopup stops it, and AutoDetectAllSettings starts it after the base call. Dispose shuts it
 * down and clears it, so later calls find null and do nothing.
 */
using Velbebex.GarraRio.SerialDecoding;
using System.Collections.Generic;
using System.Windows.Forms;

internal partial class LinDecoderChannel : DecoderSettingsBase
{
	/// <summary>
	/// Null when there is no view model, as after Dispose.
	/// </summary>
	public override System.Windows.Forms.Control Control
	{
		get
		{
			if (_control != null)
			{
				return _control.Control;
			}
			return null;
		}
	}

    /// <inheritdoc cref="DecoderSettingsBase.BitTiming" />
    public override float BitTiming
    {
        get
        {
            // A bit slot time of zero returns 0. For 52,083 ns this returns about 5.2e-5 s.
            if (_bitSlotTime.ToNanoseconds() != 0)
            {
                return _bitSlotTime.ToNanoseconds() / 1e9f;
            }
            else
            {
                return 0;
            }
        }
    }

    /// <summary>
    /// Gives the decoded channel as a one-element array, or null rather than an empty array when
    /// there is no channel.
    /// </summary>
    public override Channel2[] ExportedReferences
	{
		get
		{
			if (channel != null)
			{
				return new Channel2[] { channel };
			}
			return null;
		}
	}

	public override List<Channel2> OtherChannels
	{
		get { return null; }
	}

	public override float DisplayLocation
	{
		get
		{
			return displayLocation;
		}
		set
		{
			displayLocation = value;
		}
	}

	/// <summary>
	/// False with no view model, so a disposed decoder never reports valid settings.
	/// </summary>
	public override bool AreSettingsValid
	{
		get
		{
			return _control != null && _control.HasValidSettings;
		}
	}

	/// <summary>
	/// Declared with new, so callers holding the object as DecoderSettingsBase reach the base
	/// member, not this LIN field; Checksum and BitOrdering below behave the same way.
	/// </summary>
	public new Velbebex.GarraRio.SerialDecoding.SerialLINIdleState IdleState
	{
		get { return _CalculatedSerialLIN_IDLE_STATE; }
		set { _CalculatedSerialLIN_IDLE_STATE = value; }
	}

	public new Velbebex.GarraRio.SerialDecoding.SerialLINChecksum Checksum
	{
		get { return _CalculatedSerialLIN_Checksum; }
		set { _CalculatedSerialLIN_Checksum = value; }
	}

	public new Velbebex.GarraRio.SerialDecoding.SerialBitOrdering BitOrdering
	{
		get { return _CalculatedSerialLIN_BIT_ORDERING; }
		set { _CalculatedSerialLIN_BIT_ORDERING = value; }
	}

	public LinDecoderChannel(string protocol, Channel2 reference, ChannelStore store) : base(protocol, reference, store)
	{
		_bit0 = Data_getAllBits();
		_bitSlotTime = Data_getBitTime();
		_IDLE_HIGHER_THRESHOLD = Data_getIdleHigherThreshold();
		_IDLE_LOWER_THRESHOLD = Data_getIdleLowerThreshold();

		// The defaults come from the public Default methods, so a new decoder starts with
		// HigherVoltage, Enhanced and LSB.
		_CalculatedSerialLIN_IDLE_STATE = DefaultIdleState();
		_CalculatedSerialLIN_Checksum = DefaultChecksum();
		_CalculatedSerialLIN_BIT_ORDERING = DefaultBitOrdering();

		displayLocation = CalculateDisplayLocation();
		_control = new AutoDetectionViewModel(this);
	}

	public override void Setup()
	{
		// Builds a fresh view model bound to this decoder, as the constructor does.
		_control = new AutoDetectionViewModel(this);
	}

	public override void OnAccept()
	{
		// Starts true so that, with no view model, the display location is still recomputed.
		bool settingsValid = true;
		if (_control != null)
		{
			settingsValid = _control.SaveSettings();
		}
		if (settingsValid)
		{
			displayLocation = CalculateDisplayLocation();
		}
	}

	public override void OnCancel()
	{
		if (_control != null)
		{
			_control.Refresh();
		}
	}

	public override void UpdateControls()
	{
		if (_control != null)
		{
			_control.RefreshValues();
		}
	}

	public override void HidePopup()
	{
		// The modified flag is cleared even when no view model exists.
		isModified = false;
		if (_control != null)
		{
			_control.SetRunning(false);
		}
	}

	public override void Dispose()
	{
		if (_control != null)
		{
			_control.Shutdown();
			_control = null;
		}
	}

	public override void AutoDetectAllSettings(InterfaceManager interfaceManager, string protocol, Channel2 reference, ValueChangedHandler<Channel2[]> parentCallback)
	{
		// Base auto-detection runs first, and the view model is started only after it returns.
		base.AutoDetectAllSettings(interfaceManager, protocol, reference, parentCallback);

		if (_control != null)
		{
			_control.Start();
		}
	}

	public Velbebex.GarraRio.SerialDecoding.SerialLINIdleState DefaultIdleState()
	{
		return Velbebex.GarraRio.SerialDecoding.SerialLINIdleState.HigherVoltage;
	}

	public Velbebex.GarraRio.SerialDecoding.SerialLINChecksum DefaultChecksum()
	{
		return Velbebex.GarraRio.SerialDecoding.SerialLINChecksum.Enhanced;
	}

	public Velbebex.GarraRio.SerialDecoding.SerialBitOrdering DefaultBitOrdering()
	{
		return Velbebex.GarraRio.SerialDecoding.SerialBitOrdering.LSB;
	}
}
