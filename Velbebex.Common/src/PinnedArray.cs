/*
 * Pins an array with a GCHandle so the garbage collector cannot move it while native code uses it.
 * Array and the implicit conversion read the handle's target, and the handle is released either by
 * Dispose or by the finalizer.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// Class to allow passing arrays through p/invoke calls
/// </summary>
public class PinnedArray<T> : IDisposable
{
	private GCHandle _handle;
	private bool _disposed;

	public PinnedArray(int arraySize) : this(new T[arraySize])
	{
	}

	public PinnedArray(T[] array)
	{
		this._handle = GCHandle.Alloc(array, GCHandleType.Pinned);
	}

	~PinnedArray()
	{
		this.Dispose(false);
	}

	public T[] Array
	{
		get
		{
			return (T[])this._handle.Target;
		}
	}

	public static implicit operator T[](PinnedArray<T> array)
	{
		if (array == null)
		{
			return null;
		}

		return (T[])array._handle.Target;
	}

	public void Dispose()
	{
		this.Dispose(true);
		GC.SuppressFinalize(this);
	}

	private void Dispose(bool disposing)
	{
		// The flag makes the handle be freed at most once, even when Dispose is called again.
		if (this._disposed == false)
		{
			this._handle.Free();
			this._disposed = true;
		}
	}
}
