/*
 * Tracks one device's identity, its optional host device and a usage count. SetHost swaps the host
 * and copies a non-null host's identity. Balanced Acquire and Release calls raise the released
 * event when the count returns to zero.
 */
using System;
using System.Runtime.CompilerServices;

public partial class DeviceConnection
{
	public DeviceConnection(DeviceIdentity deviceId)
	{
		_deviceId = deviceId;
		_device = null;
		_loadCount = 0;
	}

	~DeviceConnection()
	{
	}

	/// <summary>
	/// Synchronized locks on the instance, so concurrent subscribers don't overwrite each other's
	/// handler changes.
	/// </summary>
	[MethodImpl(MethodImplOptions.Synchronized)]
	public void AddReleased(EventHandler id)
	{
		_released += id;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	public void RemoveReleased(EventHandler id)
	{
		_released -= id;
	}

	private void OnReleased(EventArgs id)
	{
		if (_released != null)
		{
			_released(this, id);
		}
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	public void AddHostChanged(EventHandler id)
	{
		_hostChanged += id;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	public void RemoveHostChanged(EventHandler id)
	{
		_hostChanged -= id;
	}

	private void OnHostChanged(EventArgs id)
	{
		if (_hostChanged != null)
		{
			_hostChanged(this, id);
		}
	}

	public void SetHost(IDevice id)
	{
		// Reassigning the same host raises no event; setting null keeps the last identity but
		// still raises it.
		if (_device != id)
		{
			_device = id;
			if (_device != null)
			{
				_deviceId = id.Handle.Identity;
			}
			this.OnHostChanged(EventArgs.Empty);
		}
	}

	public IDevice Host
	{
		get
		{
			return _device;
		}
	}

	public bool HasHost
	{
		get
		{
			return _device != null;
		}
	}

	public DeviceIdentity DeviceId
	{
		get
		{
			return _deviceId;
		}
	}

	public void Acquire()
	{
		_loadCount++;
	}

	public void Release()
	{
		_loadCount--;
		// Only reaching exactly zero fires: two Acquire calls then two Release calls raise the
		// event on the second Release.
		if (_loadCount == 0)
		{
			this.OnReleased(EventArgs.Empty);
		}
	}

	public int LoadCount
	{
		get
		{
			return _loadCount;
		}
	}

	private DeviceIdentity _deviceId;

	private IDevice _device;

	private int _loadCount;

	private EventHandler _released;

	private EventHandler _hostChanged;
}
