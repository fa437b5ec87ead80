using System;
using System.Collections;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Runtime.Remoting;
using System.Runtime.Serialization.Formatters;
using System.Security.Principal;
using System.Threading;

/// <summary>
/// This class allows us to interact with the first instance of our app.
/// </summary>
/// <remarks>
/// Every other instance of our
/// application will use this class, and the first one to instantiate this
/// class will "own" the app, but will be available to the rest via .Net
/// remoting.
/// This class contains all the code needed to control and
/// interact with the other instances of our app.
/// </remarks>
public class SingleInstanceManager : MarshalByRefObject {

    /// <summary>
    /// The name of the mutex we will use in this program.
    /// </summary>
    readonly string mutexName = "PSWin";

    /// <summary>
    /// The name under which the single instance object is published on the channel.
    /// The client will look for this name when contacting.
    /// </summary>
    static readonly string chanName = "SingleInstanceHandler";

    /// <summary>
    /// The mutex we are using
    /// </summary>
    Mutex globalATMmtx;
    
    /// <summary>
    /// Are we the instance that owns the application?
    /// </summary>
    bool firstInstance;

    /// <summary>
    /// Just returns the sring description of a remote communication channel.
    /// </summary>
    string SingletonURI {
        get {
            return string.Format("ipc://{0}/{1}", mutexName, chanName);
        }
    }

    /// <summary>
    /// in charge of creating the "first" instance of the app, or initializing the first instance.
    /// </summary>
    public SingleInstanceManager() {
        // The mutex is created without initial ownership. Which process owns the application is
        // decided by the zero-timeout wait below, not by who created the mutex.
        globalATMmtx = new Mutex(false, mutexName);

        //try to see if someone else already created an instance of this mutex - obtain the mutex
        //If the wait succeeds, we ourselves are the first instance and own the remote instance.
        // Under Mono a named mutex is per process, so a taken IPC port also marks a later launch.
        if (MutexAccess.WaitOne(globalATMmtx, 0, true) && RegisterServer()) {
            // Only the process that wins the mutex publishes the server channel. Every later
            // launch takes the client branch.
            firstInstance = true;
            GC.KeepAlive(globalATMmtx);
        }
        else { //we will not own the remote instance (but can still use it)
            IpcClientChannel clientChannel = new System.Runtime.Remoting.Channels.Ipc.IpcClientChannel(mutexName, new BinaryClientFormatterSinkProvider());
            ChannelServices.RegisterChannel(clientChannel, false); 
        }
    }
    /// <summary>
    /// This is the communication object that all new instances will contact.
    /// It will provide information about any other instances of our app to us.
    /// </summary>
    /// <returns>boolean to signify success or failure</returns>
    bool RegisterServer() {
        try	{
            IDictionary channelProperties = new Hashtable();
            // The port name is the mutex name, so the address clients build in SingletonURI
            // resolves to this channel.
            channelProperties["portName"] = mutexName;
            // Only processes running as the current user may open the channel.
            using (WindowsIdentity currentUser = WindowsIdentity.GetCurrent())
            {
                // Restricts channel access to the account this process runs under.
                channelProperties["authorizedGroup"] = currentUser.Name;
            }
            BinaryServerFormatterSinkProvider serverProvider = new BinaryServerFormatterSinkProvider();
            // Low filter level limits what the server deserializes. SecondInstanceEventArgs
            // carries only a bool and a string array, which fits within it.
            serverProvider.TypeFilterLevel = TypeFilterLevel.Low;
            IpcServerChannel serverChannel = new System.Runtime.Remoting.Channels.Ipc.IpcServerChannel(channelProperties, serverProvider);
            ChannelServices.RegisterChannel(serverChannel, false);
            // Publishes this very instance under the mutex name. The well-known registration on
            // the next line serves a separate singleton under the channel name. Both reach the
            // same handlers because the hub is static.
            RemotingServices.Marshal(this, mutexName);
            RemotingConfiguration.RegisterWellKnownServiceType(typeof(SingleInstanceManager), chanName, WellKnownObjectMode.Singleton);
            // Any RemotingException, such as the port name already being taken, makes this return
            // false, and the caller stays a client.
            return true;
            
        }
        catch(Exception) { 
            //In some cases a previous instance of the application can get terminated.
            //In such a case we would not have executed the ReleaseMutex for the previous instance.
            //This means that when we come in here the second time / by third instance of app
            //we would think that we are still a client since the previous instance was the server.
            //while infact the server has been terminated.
            return false;
        }
    }//RegisterServer

    /// <summary>
    /// A null lease means the remoted object never expires. Later launches can still reach it
    /// however long the first instance has been running.
    /// </summary>
    public override object InitializeLifetimeService()
    {
        return null;
    }

    /// <summary>
    /// Passes the command line arguments of this instance on to the first instance.
    /// </summary>
    /// <param name="args">The command line arguments this instance was started with</param>
    public void ForwardArguments( string[] args )
    {
        // Just execute the handler if this instance is the handler. Otherwise send it to the running instance
        if( firstInstance == true )
        {
            // The owning process raises the event locally, with NewInstance true and no remoting
            // involved.
            RaiseSecondInstance( new SecondInstanceEventArgs( true, args ) );
            return;
        }

        try
        {
            //
            // Connect to the service object in the first instance of the application and raise the event there
            SingleInstanceManager amtHandler = RemotingServices.Connect(typeof(SingleInstanceManager), SingletonURI) as SingleInstanceManager;

            // The args are serialized across the channel. The handlers run in the first process,
            // with NewInstance false.
            amtHandler.RaiseSecondInstance( new SecondInstanceEventArgs(firstInstance, args) );
        }
        catch (RemotingException er)
        {
            // Reached when the owning process is gone or unreachable. This instance then tries to
            // take over the server role.
            TraceLogger.Write(TraceLevel.Warning, string.Format("Communication problems with previous instance: {0}", er.Message));
            // the previous instance that we've connected to may have been terminated,
            // so try to become the server ourselves.
            firstInstance = RegisterServer();

            if( firstInstance == true )
            {
                // After taking over, this instance handles its own arguments as the first
                // instance.
                RaiseSecondInstance( new SecondInstanceEventArgs(true, args) );
            }
        }
        catch (Exception ex2)
        {
            // Any other failure is only logged. The arguments of this launch are then not
            // delivered anywhere.
            TraceLogger.Write(TraceLevel.Warning, string.Format("The remote incance threw an exception: {0}\n {1}", ex2.Message, ex2.StackTrace));
        }
    }


    public void RaiseSecondInstance( SecondInstanceEventArgs e)
    {
        // Just invoke the event.
        OnNewInstanceRef.Raise( e );
    }

    public void AddSecondInstanceHandler( EventHandler<SecondInstanceEventArgs> handler )
    {
        OnNewInstanceRef.AddHandler( handler );
    }

    public void RemoveSecondInstanceHandler( EventHandler<SecondInstanceEventArgs> handler )
    {
        OnNewInstanceRef.RemoveHandler( handler );
    }

    /// <summary>
    /// Static, so handlers added in the owning process are reached whichever manager object the
    /// remote call lands on.
    /// </summary>
    static EventHub OnNewInstanceRef = new EventHub();

    private class EventHub
    {
        private EventHandler<SecondInstanceEventArgs> handlers;

        public void Raise( SecondInstanceEventArgs e )
        {
            if ( handlers != null )
                handlers( this, e );
        }

        /// <summary>
        /// Synchronized locks on the hub instance, so concurrent add and remove calls cannot lose a
        /// handler from the delegate chain.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void AddHandler( EventHandler<SecondInstanceEventArgs> handler )
        {
            handlers += handler;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void RemoveHandler( EventHandler<SecondInstanceEventArgs> handler )
        {
            handlers -= handler;
        }
    }

} // SingleInstanceManager class ends

// our arguments class to raise our event 
[Serializable]
[ComVisible(true)]
public class SecondInstanceEventArgs : EventArgs {

    /// <summary>
    /// True when the event was raised inside the owning process itself rather than forwarded from a
    /// later launch.
    /// </summary>
    public readonly bool NewInstance;
    public readonly string[] Args;

    public SecondInstanceEventArgs(bool newInstance, string[] args) {
        this.NewInstance = newInstance;
        this.Args = args;
    }
} // SecondInstanceEventArgs class ends
