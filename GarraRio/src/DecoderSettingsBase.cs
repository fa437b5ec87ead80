/*
 * Holds the shared state of one decoder's settings for a channel and leaves the screen control,
 * validation, export and display location to derived classes through abstract members. The
 * constructor records protocol, channel and store, marks the settings enabled and unmodified,
 * seeds the bit timing index from the store and builds the channel title. AutoDetectAllSettings
 * later stores the interface manager and parent callback and swaps in a reference channel. The
 * getters read the protected fields back or forward to the abstract members, and the Set methods
 * overwrite the flags and index without checks.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Velbebex.Common.Dal;

internal abstract class DecoderSettingsBase
{
	private InterfaceManager interfaceManager;
	protected string protocol;
	protected Channel2 channel;
	protected ChannelStore store;
	protected bool isEnabled;
	protected bool isModified;
	protected float displayLocation;
	protected int bitTimingIndex;
	protected string channelTitle;
	/// <summary>
	/// Stays null until AutoDetectAllSettings stores it; ParentCallback hands it out unchanged.
	/// </summary>
	protected ValueChangedHandler<Channel2[]> parentCallback;

    /// <summary>
    /// Starts true through its initializer rather than in the constructor; only SetReady changes it
    /// in this class.
    /// </summary>
    protected bool isReady = true;
	///////////////////////////////////////
	// Constructors

	protected DecoderSettingsBase(string protocol, Channel2 channel, ChannelStore store)
	{
		this.protocol = protocol;
		this.channel = channel;
		this.store = store;

		this.protocol = protocol;
		this.channel = channel;
		isEnabled = true;
		isModified = false;
		// The index starts from the store's KeepFirstXPackets value, so store must not be null
		// when the object is built.
		bitTimingIndex = this.store.KeepFirstXPackets;

		// channel.Name is read here, so a null channel fails construction; the title joins the
		// decoder and channel resource texts and the name with single spaces.
		channelTitle = Velbebex.GarraRio.Properties.Resources.DecoderTitle + " " + Velbebex.GarraRio.Properties.Resources.Channel + " " + channel.Name;
	}

	///////////////////////////////////////
	// Public Methods

	public virtual void AutoDetectAllSettings(InterfaceManager interfaceManager, string protocol, Channel2 reference, ValueChangedHandler<Channel2[]> parentCallback)
	{
		// The reference channel replaces the one given to the constructor, so GetChannel and
		// IsTriggerDefinedInDiagram follow it from here on.
		this.interfaceManager = interfaceManager;
		this.protocol = protocol;
		channel = reference;
		this.parentCallback = parentCallback;
	}
	
	public abstract Control Control
	{ 
		get;
	}

	public abstract float BitTiming
	{
		get;
	}

	public abstract bool AreSettingsValid
	{
		get;
	}

	public abstract Channel2[] ExportedReferences
	{ 
		get;
	}

	public abstract List<Channel2> OtherChannels
	{ 
		get;
	}

	public abstract float DisplayLocation
	{
		get; set;
	}

	public abstract void Setup();

	public abstract void OnAccept();

	public abstract void OnCancel();

	public abstract void UpdateControls();

	public abstract void HidePopup();

	public abstract void Dispose();

	public abstract float CalculateDisplayLocation();

	/// <summary>
	/// The rate of the list closest to the detected one; the detected one when the list is empty.
	/// </summary>
	public float GetSuitableBaudRateForDataRate(float detectedRate, List<float> rates)
	{
		// The first list entry always replaces the start value because best still equals
		// detectedRate; later closer entries then win: for 9600 and [4800, 9500, 19200] best goes
		// 4800, then 9500 (off by 100), and 19200 (off by 9600) loses.
		float best = detectedRate;
		foreach (float rate in rates)
			if (best == detectedRate || System.Math.Abs(rate - detectedRate) < System.Math.Abs(best - detectedRate))
				best = rate;
		return best;
	}

	#region PublicGetterAndSetter

    public int ExportSampleLimit
    {
        // A fixed limit of one million samples, the same for every derived class.
        get { return 1000000; }
    }

    /// <summary>The display location as last accepted, and as the screen's current values give it.</summary>
    public float TriggerDefinitionLastAccepted
    {
        get { return displayLocation; }
    }

    public float TriggerDefinitionLastFromGui
    {
        // Calls CalculateDisplayLocation on every read; nothing is cached.
        get { return CalculateDisplayLocation(); }
    }

    public bool IsTriggerDefinedInDiagram
    {
        // A null reference passed to AutoDetectAllSettings turns this false.
        get { return channel != null; }
    }

    public bool TriggerIsValid
    {
        // Validity is decided entirely by the derived class's AreSettingsValid.
        get { return AreSettingsValid; }
    }

    public ChannelStore Store
    {
        get { return store; }
    }

    public ValueChangedHandler<Channel2[]> ParentCallback
    {
        get { return parentCallback; }
    }

    public string Protocol
    {
        get { return protocol; }
    }

    /// <summary>How the packets of these settings are shown (decoding on, table hidden).</summary>
    public Velbebex.GarraRio.SerialDecoding.PacketDecoderBase.DecoderOptions DisplayOptions { get; } = new Velbebex.GarraRio.SerialDecoding.PacketDecoderBase.DecoderOptions();

    public Channel2 GetChannel()
    {
        return channel;
    }

    public string ChannelTitle
    {
        get { return channelTitle; }
    }

    public bool IsEnabled
    {
        get { return isEnabled; }
    }

    public void SetEnabled(bool value)
    {
        isEnabled = value;
    }

    public bool IsModified
    {
        get { return isModified; }
    }

    public void SetModified(bool value)
    {
        isModified = value;
    }

    public int BitTimingIndex
    {
        get { return bitTimingIndex; }
    }

    public void SetBitTimingIndex(int value)
    {
        bitTimingIndex = value;
    }

    public bool IsReady
    {
        get { return isReady; }
    }

    public void SetReady(bool value)
    {
        isReady = value;
    }

    #endregion
}
