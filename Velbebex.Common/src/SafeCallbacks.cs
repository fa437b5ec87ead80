using System;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Timers;

/// <summary>
/// Provides static functions that wrap criticial functions for error catching
/// (somewhat along the lines of an exception barrier) for mulitthreaded operations.
/// Exceptions are logged and then rethrown.
/// </summary>
public static class SafeCallbacks
{
	#region QueueUserWorkItem

	/// <summary>
	/// Carries the .Net ThreadPool exception barrier to the calling 
	/// method from inside the supplied WaitCallback
	/// </summary>
	/// <param name="callBackIn">the WaitCallback</param>
	/// <returns></returns>
	public static bool QueueSafe(WaitCallback callBackIn) {
		return QueueSafe(callBackIn, null);
	}

	/// <summary>
	/// Carries the .Net ThreadPool exception barrier to the calling 
	/// method from inside the supplied WaitCallback
	/// </summary>
	/// <param name="callBackIn">the WaitCallback</param>
	/// <param name="objectIn">an object</param>
	/// <returns></returns>
	public static bool QueueSafe(WaitCallback callBackIn, object objectIn) {
		WaitCallback callBack = callBackIn;
		// Returns the result of ThreadPool queuing. The callback itself runs later on a pool
		// thread.
		bool retVal = ThreadPool.QueueUserWorkItem(
			delegate(object state1) {
				try {
					callBack(state1);
				}
				catch(Exception exc) {
					HandleCallBackException(exc);
					// The exception is rethrown after logging. An unhandled exception on a pool
					// thread terminates the process.
					throw;
				}
			},
			objectIn);

		return retVal;
	}

	public static bool UnsafeQueueSafe(WaitCallback callBackIn, object objectIn) {
		WaitCallback callBack = callBackIn;
		// The unsafe variant does not carry the caller's execution context or security stack to
		// the work item.
		bool retVal = ThreadPool.UnsafeQueueUserWorkItem(
			delegate(object state1) {
				try {
					callBack(state1);
				}
				catch(Exception exc) {
					HandleCallBackException(exc);
					throw;
				}
			},
			objectIn);

		return retVal;
	}

	#endregion // QueueUserWorkItem

	#region Timer Wrapper

	/// <summary>
	/// Carries the System.Threading.Timer exception barrier to the calling 
	/// method from inside the supplied TimerCallback
	/// </summary>
	/// <param name="timerCallbackIn">the TimerCallback to use</param>
	/// <returns>the wrapped TimerCallback that wraps it in the barrier</returns>
	public static TimerCallback WrapTimerCallback(System.Threading.TimerCallback timerCallbackIn) {
		System.Threading.TimerCallback callBack = timerCallbackIn;
		return delegate(object state) {
			try {
				callBack(state);
			}
			catch(Exception exc) {
				HandleCallBackException(exc);
				// Rethrowing from a System.Threading.Timer callback is unhandled on the pool
				// thread.
				throw;
			}
		};
	}

	#endregion // Timer Wrapper

	#region System.Timers

	/// <summary>
	/// Carries the System.Timers.ElapsedHandler exception barrier to the calling 
	/// method from inside the supplied ElapsedEventHandler
	/// </summary>
	/// <param name="elapsedHandlerIn">the ElapsedEventHandler to use</param>
	/// <returns>the wrapped ElapsedEventHandler that wraps it in the barrier</returns>
	public static System.Timers.ElapsedEventHandler WrapElapsedHandler(System.Timers.ElapsedEventHandler elapsedHandlerIn) {
		System.Timers.ElapsedEventHandler elapsedEventHandler = elapsedHandlerIn;
		return delegate(object sender, System.Timers.ElapsedEventArgs args) {
			try {
				elapsedEventHandler(sender, args);
			}
			catch(Exception exc) {
				HandleCallBackException(exc);
				// A System.Timers.Timer with a synchronizing object raises the event on that
				// object's thread, so the rethrow happens there.
				throw;
			}
		};
	}

	#endregion // System.Timers

	#region Optomistic Exception Handling

	// For right now the only way to make the program safe is to crash it

	private static Control control;

	/// <summary>
	/// Sets the control to use when handling the errors
	/// </summary>
	/// <param name="control"></param>
	public static void SetUiControl(Control control){
		SafeCallbacks.control = control;
	}

	private static void HandleCallBackException(Exception exc) {
		MethodInvoker errorHandler1 = delegate() {
			Log2.WriteException(TraceLevel.Error,
				 String.Format("{0} threw a thread exception.", typeof(SafeCallbacks).Name), exc);
		};

		// Logging is marshalled to the UI thread when a control is set. Invoke blocks the worker
		// until logging completes, and can deadlock if the UI thread is waiting on this worker.
		if(control != null && control.InvokeRequired) { control.Invoke(errorHandler1); }
		else { errorHandler1(); }
	}
	#endregion
}
