using System.Runtime.CompilerServices;

internal class DataPool
{
	private DataPool.ResetHandler resetHandler;

	/// <summary>
	/// Synchronized locks this instance, not syncRoot, so adding and removing handlers are
	/// serialized per pool.
	/// </summary>
	[MethodImpl(MethodImplOptions.Synchronized)]
	public void AddResetHandler(DataPool.ResetHandler handler)
	{
		resetHandler += handler;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	public void RemoveResetHandler(DataPool.ResetHandler handler)
	{
		resetHandler -= handler;
	}

	private readonly object syncRoot = new object();

	/// <summary>
	/// The time work has been outstanding: runs from the first sync node until none is left.
	/// </summary>
	private readonly System.Diagnostics.Stopwatch busyClock = new System.Diagnostics.Stopwatch();

	public void Start()
	{
		lock (syncRoot)
		{
			busyClock.Start();
		}
	}

	public void Pause()
	{
		lock (syncRoot)
		{
			busyClock.Stop();
		}
	}

	/// <summary>
	/// The flag is passed by ref, so each handler in the chain sees, and may change, the value left
	/// by the ones before it.
	/// </summary>
	public delegate void ResetHandler(bool isProgressive, ref bool reset);
}
