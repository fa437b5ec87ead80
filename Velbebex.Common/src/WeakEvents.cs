using System;

/// <summary>
/// The arguments of an event sent through a weak handler.
/// </summary>
public class EventArguments : EventArgs
{
}

public delegate void EventHandlerCallback(object sender, EventArguments eventArgs);

public delegate void DelegateInvoker(Delegate invocant);

/// <summary>
/// An event source whose weak handlers can be unhooked.
/// </summary>
public interface EventSource
{
	void Unhook(EventHandlerCallback handler, object unhookId);
}
