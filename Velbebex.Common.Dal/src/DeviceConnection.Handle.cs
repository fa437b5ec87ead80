public partial class DeviceConnection
{
	private DeviceHandle2 _handle;

	/// <summary>
	/// The unit this connection stands for.
	/// </summary>
	public DeviceHandle2 Handle
	{
		get
		{
			return _handle;
		}
		set
		{
			_handle = value;
		}
	}

	public bool IsOpened
	{
		get
		{
			return _handle != null && _handle.IsInUse();
		}
	}

	/// <summary>
	/// Opens the unit and makes its device the host.
	/// </summary>
	public IDevice Open()
	{
		SetHost(_handle.Open());
		return Host;
	}
}
