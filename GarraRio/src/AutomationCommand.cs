/*
 * Handles the /a switch. AcceptSwitch turns every argument after the switch into a script action
 * with no delay, and Execute connects over IPC remoting to the running program's automation
 * object. With no actions, Execute prints the interactions. Otherwise an ActionRunner plays the
 * actions, and Execute blocks until the runner reports an index below zero. A remoting failure is
 * printed as an error.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Threading;
using GarraRio;

/// <summary>
/// "/a [&lt;action&gt; ...]": drives the running program through its automation server. With no action
/// it lists the interactions; each action is run as a script line ("a", "a=b" sets, "a?" reads).
/// </summary>
class AutomationCommand : SwitchCommand
{
    private readonly List<ScriptAction> actions = new List<ScriptAction>();

    public AutomationCommand(string commandName) : base(commandName) {}

    internal override void ShowCommandHelp()
    {
        Console.WriteLine();
        ConsoleProgress.WriteLine("/A,/a - drives the running program through its automation (no action lists the interactions)");
        Console.WriteLine();
        ConsoleProgress.WriteLine(" GarraRio /a [<action> | <action>=<value> | <action>? ...]");
        Console.WriteLine();
    }

    internal override void AcceptSwitch(string[] args)
    {
        // Clearing first means a second AcceptSwitch call replaces the earlier actions instead of
        // adding to them.
        actions.Clear();
        // args[0] is the switch itself, so actions start at index 1; a null array gives no
        // actions.
        for (int i = 1; args != null && i < args.Length; i++)
        {
            actions.Add(new ScriptAction(args[i], TimeSpan.Zero));
        }
        AppHost.a(false);
    }

    internal override void Execute()
    {
        // The client channel is registered only when no channel named "ipc client" exists, because
        // registering a second channel with the same name throws.
        if (ChannelServices.GetChannel("ipc client") == null)
        {
            ChannelServices.RegisterChannel(new IpcClientChannel(), false);
        }
        IAutomation automation = (IAutomation)RemotingServices.Connect(typeof(IAutomation), AutomationUrls.GetLocal());
        try
        {
            if (actions.Count == 0)
            {
                foreach (string interaction in automation.GetInteractions())
                {
                    Console.WriteLine(interaction);
                }
                return;
            }
            ActionRunner runner = new ActionRunner();
            ManualResetEvent done = new ManualResetEvent(false);
            runner.Info += Console.WriteLine;
            runner.Error += message => ConsoleProgress.WriteWrapped(message, true);
            runner.ReplayingActionChange += index => { if (index < 0) done.Set(); };
            runner.IsEnabled = false;
            runner.Play(actions, automation);
            done.WaitOne();
        }
        catch (RemotingException exception)
        {
            ConsoleProgress.WriteWrapped(exception.Message, true);
        }
    }
}
