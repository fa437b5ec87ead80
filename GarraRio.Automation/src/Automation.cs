/*
 * Exposes the application to outside test and automation clients over .NET Remoting.
 * StartIpcServer reads the UseRemoteAutomation setting, builds a binary formatter provider and
 * publishes one AutomationServer over a local IPC channel. StartTcpServer must be called after it
 * and may add a TCP channel that uses the same provider. Every query and Do call forwards to the
 * InteractionRegistry singleton. Failures are traced on a pool thread and the call returns null or
 * false, so nothing is thrown back across the channel. A static InteractionTraceListener watches
 * trace output and raises the shared NewInteraction event.
 */
using System;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Runtime.Remoting.Channels.Tcp;
using System.Diagnostics;
using System.Configuration;
using System.Collections.Generic;
using System.Collections;
using System.Threading;

using GarraRio;

internal class AutomationServer : MarshalByRefObject, IAutomation
{
    #region Private Fields

    /// <summary>
    /// I intercept the trace traffic to notice actions and determine where we are for the test/automation use. This is part of that.
    /// </summary>
    private static readonly InteractionTraceListener Listener;

    // An IPC server channel listens for client connections
    private static IpcServerChannel s_channel1;

    // A TCP server channel listens for remote client connections
    // Exposing a TCP port to the outside world could be a security issue! Do not distribute in release builds.
    private static TcpChannel s_channel2;

    // Controls serialization format for incoming messages to the service. Used by both channels.
    // The default option is TypeFilterLevel.Low. This example will receive object and array types only.
    // To allow the user to exchange other object types, here we assign TypeFilterLevel.Full
    private static BinaryServerFormatterSinkProvider s_clientServerProvider;

    /// <summary>
    /// Set only by StartIpcServer. It stays false when the setting is missing or is not a valid
    /// boolean, and then StartTcpServer and StopTcpServer do nothing.
    /// </summary>
    private static bool enableRemote = false;

    /// <summary>
    /// Event that gets fired when a new interaction happened in the app (noted when trace events occur)
    /// </summary>
    private static event IteractionDelegate NewInteractionEvent;
    #endregion

    #region Public Methods

    /// <summary>
    /// Registers the listening (Server remoting) channel and then Registers this class to listen 
    /// </summary>
    public static void StartIpcServer()
    {
        try
        {
            // Read before any channel work, so the flag is set even if the registration below
            // throws.
            bool.TryParse(ConfigurationManager.AppSettings["UseRemoteAutomation"], out enableRemote);

            s_clientServerProvider = new BinaryServerFormatterSinkProvider();
            // Full lets incoming messages carry any serializable type instead of the restricted
            // Low set; the same provider object is reused by the TCP channel.
            s_clientServerProvider.TypeFilterLevel = System.Runtime.Serialization.Formatters.TypeFilterLevel.Full;
            s_channel1 = new IpcServerChannel("GarraRio", "GarraRio", s_clientServerProvider);
            ChannelServices.RegisterChannel(s_channel1, false);
            // In Singleton mode every call to the 'GarraRioAutomation' URI is served by one shared
            // AutomationServer object, which holds no per-client state.
            RemotingConfiguration.RegisterWellKnownServiceType(typeof(AutomationServer), "GarraRioAutomation", WellKnownObjectMode.Singleton);
        }
        catch (Exception e)
        {
            Trace.WriteLine(TraceLevel.Info + ": Exception registering GarraRioAutomationServer. Possible multiple instances:\n" + e, "Exception");
        }      
    }

    /// <summary>
    /// Conditionally registers a remote channel that can be used to connect to i.e., from VMs.
    /// </summary>
    public static void StartTcpServer()
    {
        // Relies on StartIpcServer having run first, because that method sets enableRemote and
        // creates the s_clientServerProvider passed below.
        if (enableRemote) 
        {
            IDictionary channelProperties = new Hashtable();
            // Clients must pass this fixed port to AutomationUrls.GetRemote. A null client sink
            // provider leaves the client side at its default.
            channelProperties["port"] = 8392;
            s_channel2 = new TcpChannel(channelProperties, null, s_clientServerProvider);
            ChannelServices.RegisterChannel(s_channel2, false);
        }
    }

    /// <summary>
    /// deregisters the listening (server remoting) channel. Called when app closes to free up the port for the next launch.
    /// </summary> 
    public void StopTcpServer()
    {
        // The null check covers the case where remote was enabled but StartTcpServer never ran.
        // Only the TCP channel is released; the IPC channel stays registered.
        if (enableRemote && s_channel2 != null)
        {   // Release ports
            ChannelServices.UnregisterChannel(s_channel2);
        }      
    }

    /// <summary>
    /// Called when the remote (client) automation channel initializes. In this case, be endless.
    /// </summary>
    /// <returns></returns>
    public override object InitializeLifetimeService()
    {
        // A null lease means remoting never expires this singleton, so clients keep the same
        // object and its event subscriptions for the life of the process.
        return null;
    }

    /// <summary>
    /// Returns a collection of all the high level inetractions that a client can ask GarraRio to do. Showing this list to a user
    /// would show them the various "API" hooks that can be called for this version of GarraRio.
    /// </summary>
    /// <returns>Returns all the interactions that can be called by a client</returns>
    public ICollection<string> GetInteractions()
    {
        try
        {
            // Ids are collected in the registry's route key order; an empty registry gives an
            // empty list, not null.
            var allvalues = new List<string>();

            foreach (var interaction in InteractionRegistry.Instance.GetInterfaceBasedServices)
            {
                allvalues.Add(interaction.Id);
            }

            return allvalues;
        }
        catch (Exception e)
        {
            TunnelException(e);
        }

        return null;
    }

    /// <summary>
    /// Given an interaction this will return to the client all the valid actions that can be used for it.
    /// </summary>
    /// <param name="interactionName">The Interaction name, as returned by GetInteractions method</param>
    /// <returns>Returns a collection of all the actions for the specifed interaction</returns>
    public ICollection<string> GetActions(string interactionName)
    {
        try
        {
            var service = InteractionRegistry.Instance.Find(interactionName);
            // An unknown name gives null. A null name makes the sorted dictionary lookup throw,
            // which is caught and also ends in null.
            return service == null ? null : service.Actions;
        }
        catch (Exception e)
        {
            TunnelException(e);
        }

        return null;
    }

    /// <summary>
    /// Given a service name this function returns to the client all the possible input for the service
    /// </summary>
    /// <param name="interactionName">The Interaction name, as returned by GetInteractions method</param>
    /// <returns>Returns a collection of all the inputs that can be applied for the specifed interaction</returns>
    public ICollection<string> GetInputs(string interactionName)
    {
        try
        {
            var service = InteractionRegistry.Instance.Find(interactionName);
            return service == null ? null : service.Inputs;
        }
        catch (Exception e)
        {
            TunnelException(e);
        }

        return null;
    }


    /// <summary>
    /// Given a service name and action, returns to the client all the possible values that can be returned
    /// </summary>
    /// <param name="interactionName">The Interaction name, as returned by GetInteractions method</param>
    /// <returns>Returns a collection of all the values that the application will provide for the specifed interaction</returns>
    public ICollection<string> GetOutputs(string interactionName)
    {
        try
        {
            var service = InteractionRegistry.Instance.Find(interactionName);
            return service == null ? null : service.Outputs;
        }
        catch (Exception e)
        {
            TunnelException(e);
        }

        return null;
    }

    /// <summary>
    /// Instructs the application to perform an explicit action on a specific service such as a button click. Assumes there
    /// are no parameters for  the action
    /// </summary>
    /// <param name="action"> Full name of the action to perform</param>
    /// <returns>Returns true if the service could be found and performed the specified action ON a service that didnt require parameters</returns>
    /// <remarks>This one is typically used to "click" buttons and similar</remarks>
    public bool Do(string action)
    {
        try
        {
            // The registry splits the route at its longest registered prefix, e.g.
            // 'Main.Save.Click' into 'Main.Save' and the action 'Click'.
            return InteractionRegistry.Instance.PerformAction(action);
        }
        catch (Exception e)
        {
            TunnelException(e);
        }

        return false;
    }

    /// <summary>
    /// Instructs the application to perform an explicit action on a specific service such as a button click. In this case a string input 
    /// is also passed
    /// </summary>
    /// <param name="action"> Full name of the action to perform (returned from GetActions method call)</param>
    /// <param name="input">The value to be assigned to complete the action</param>
    /// <returns>Returns true if the service could be found and performed the specified action ON a service with a parameter</returns>
    /// <remarks>This one is typically used to "select" a combobox item or other discrete values in a definitive state. To get possible entries
    /// call GetInput. If the combobox is empty, and GetInput isn't null then free text is allowed that matches the InputType</remarks>
    public bool Do(string action, string input)
    {
        try
        {
            return InteractionRegistry.Instance.PerformActionWithInput(action, input);
        }
        catch (Exception e)
        {
            TunnelException(e);
        }

        return false;
    }

    /// <summary>
    /// Instructs the application to perform an explicit action on a specific service such as a button click, or getting the value of a numerical box
    /// </summary>
    /// <param name="action"> Full name of the action to perform</param>
    /// <param name="output">Returns the text Representation of the output</param>
    /// <returns>Returns true if the service could be found and performed the specified action ON a service that has no output</returns>
    /// <remarks>This one is typically used to "read out" the value of some kind of textual service, such as a numeric texbox, combobox, or other non visual
    /// service.</remarks>
    public bool Do(string action, out string output)
    {
        try
        {
            // When the route resolves to no action, the registry fills output with a text listing
            // instead: all interactions for an empty route, or one interaction's actions, inputs
            // and outputs.
            return InteractionRegistry.Instance.PerformActionWithOutput(action, out output);
        }
        catch (Exception e)
        {
            TunnelException(e);
        }
        // The out parameter must be assigned on this path too, because the call above did not
        // complete.
        output = null;
        return false;
    }

    #endregion

    #region Private Static Tracelistener stuff

    /// <summary>
    /// Registers the InteractionTraceListener class. It is interested in the key events that happen (Interactions) in the app so it can use them to
    /// keep track of where we are for use by tests and automation.Also registers a handler to listen to "events" resulting from those interactions
    /// </summary>
    static AutomationServer()
    {
        // Runs once, before the type is first used. Building the listener adds it to
        // Trace.Listeners, so tracking starts as soon as the server class is touched.
        Listener = new InteractionTraceListener(NotifyClientOfInteraction);
    }

    // Notify the client of an interaction, if anyone is listening.
    private static void NotifyClientOfInteraction(string interaction, DateTime time)
    {
        // Raised on the thread that wrote the trace, so subscribers run inside that trace call.
        if (NewInteractionEvent != null)
        {
            NewInteractionEvent(interaction, time);
        }
    }

    /// <summary>
    /// In situations where a test might need to listen in on interactions that happen on garrario (as part of an overall test), this event
    /// provides a way to be notified in a centralized way. Subscribe to this to receive events
    /// </summary>
    public event IteractionDelegate NewInteraction 
    { 
        add 
        { 
            // Instance accessors forward to the static event, so subscriptions made through any
            // reference share one invocation list for the process.
            NewInteractionEvent += value; 
        } 
        remove 
        { 
            NewInteractionEvent -= value; 
        } 
    }

    /// <summary>
    /// In some situations when Garrario fails, it can do so in a way that the excaptions are passed back to the client and confuse the situation.
    /// This reports that particular situation on a background thread to then allow the "failed" command to return so the client continues (in a test situation for example).
    /// </summary>
    /// <param name="e">Exception to be reported</param>
    private static void TunnelException(Exception e)
    {
        // Tracing on a pool thread lets the failing call return at once. The 'Exception' category
        // is ignored by InteractionTraceListener, which acts only on 'Interaction'.
        ThreadPool.QueueUserWorkItem(o => { Trace.WriteLine(TraceLevel.Error + ": Exception in GarraRioAutomationServer:\n" + e, "Exception"); });
    }

    #endregion
}
