using System;
using System.Reflection;

/// <summary>
/// Helper class to unhook weak delegates that are used across event handlers.
/// </summary>
public class WeakEventHandler
{
	/// <summary>
	/// Returns the weak delegate proxy.
	/// </summary>
	public EventHandlerCallback Callback
	{
		get
		{
			return handler;
		}
	}

	/// <summary>
	/// Unhooks the weak delegate from the target.
	/// </summary>
	public void Unhook()
	{
		if ((null != weakUnhookTarget))
		{
			EventSource unhook = weakUnhookTarget.Target as EventSource;
			if (null != unhook)
			{
				unhook.Unhook(handler, unhookId);
			}
			// Cleared so that unhooking happens at most once.
			weakUnhookTarget = null;
		}
	}

	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="autoUnhook">The event target which allows to unhook all weak events.</param>
	/// <param name="unhookId">An event specific unhook identifier (e.g. to be used in event.MyEvent += UnhookId)</param>
	/// <param name="weakDelegate">The event handler to receive weak referenced events.</param>
	public WeakEventHandler(EventSource autoUnhook, object unhookId, EventHandlerCallback weakDelegate)
	{
		// Both target and source are held weakly. The event source keeps only handler, which
		// points at this object, so the subscriber can still be collected.
		this.weakUnhookTarget = new WeakReference(autoUnhook);
		this.unhookId = unhookId;
		// Only instance methods are forwarded. A static method has a null Target, so its first
		// event unhooks instead of calling it.
		this.weakTarget = new WeakReference(weakDelegate.Target);
		this.methodInfo = weakDelegate.Method;
		this.handler = new EventHandlerCallback(this.Forward);
	}

	private void Forward(object sender, EventArguments eventArgs)
	{
		if ((null != this.weakTarget))
		{
			object strongTarget = this.weakTarget.Target;
			if ((null != strongTarget))
			{
				// Rebuilt by method name on every event, so no strong reference to the target
				// survives between events.
				EventHandlerCallback strongDelegate = (EventHandlerCallback)(Delegate.CreateDelegate(typeof(EventHandlerCallback), strongTarget, this.methodInfo.Name));
				strongDelegate(sender, eventArgs);
			}
			else
			{
				this.Unhook();
			}
		}
	}

	private WeakReference weakUnhookTarget;
	private readonly object unhookId;
	private readonly EventHandlerCallback handler;
	private readonly WeakReference weakTarget;
	private readonly MethodInfo methodInfo;
}
