partial class AutoRangeDispatcher : IDataReceiver
{
	/// <summary>
	/// Stored only; no member of this part reads these four fields.
	/// </summary>
	private readonly ChannelSelection autoRanger;
	private readonly ChannelRepository channelRepository;
	private readonly BufferSynchroniser synchroniser;
	private readonly CaptureWindow2 deviceModelAdapters;
	
	/// <summary>
	/// The constructor keeps the references as given and does not check them for null.
	/// </summary>
	public AutoRangeDispatcher(ChannelSelection autoRanger, ChannelRepository channelRepository, BufferSynchroniser synchroniser, CaptureWindow2 deviceModelAdapters)
	{
		this.autoRanger = autoRanger;
		this.channelRepository = channelRepository;
		this.synchroniser = synchroniser;
		this.deviceModelAdapters = deviceModelAdapters;
	}
}
