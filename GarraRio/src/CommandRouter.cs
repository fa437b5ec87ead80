/*
 * Turns command-line arguments into a switch command object. When the first argument starts with
 * "/", the lowercased character after the slash picks a registered command; any other first
 * argument selects the default open-file command. The chosen command is handed the whole argument
 * array through AcceptSwitch and then returned to the caller.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Windows.Forms;

#endregion

class CommandRouter
{
	#region Constructor

    private readonly SwitchCommand m_defaultCommand;
    private readonly Dictionary<string, SwitchCommand> m_helpCommand;

    public CommandRouter()
	{
        // Registered keys are "?", "c", "p", "n", "d" and "a"; only the help command is given a
        // reference to this router.
        m_helpCommand = new Dictionary<string, SwitchCommand>();
        OpenFileCommand defaultCommand = new OpenFileCommand("default");
        m_defaultCommand = defaultCommand;
        HelpCommand helpCommand = new HelpCommand(this, "help");
        m_helpCommand["?"] = helpCommand;
        ConvertCommand convertParameterFile = new ConvertCommand("convert");
        m_helpCommand["c"] =convertParameterFile;
        PrintCommand printCommand = new PrintCommand("print");
        m_helpCommand["p"] = printCommand;
        NotesCommand noteCommand = new NotesCommand("notes");
        m_helpCommand["n"] = noteCommand;
        DeviceCommand defaultDevice = new DeviceCommand("defaultdevice");
        m_helpCommand["d"] = defaultDevice;
        AutomationCommand automationSettings = new AutomationCommand("automation");
        m_helpCommand["a"] = automationSettings;
	}
	#endregion


	#region Public methods/properties
    public IEnumerable<SwitchCommand> GetAllCommands()
	{
        List<SwitchCommand> list = new List<SwitchCommand>();
        // The default command comes first, followed by the registered commands in dictionary
        // enumeration order.
        list.Add(m_defaultCommand);
        list.AddRange(m_helpCommand.Values);
		return list;
	}

    public SwitchCommand Dispatch(string[] commandList)
	{
		// A null or empty argument array selects no command and returns null.
		if (commandList == null || commandList.Length <= 0)
		{
			return null;
		}

	    string command = null;
		if (commandList[0].StartsWith("/"))
		{
		    // Only the character after the slash counts, so "/Print" and "/p" both give "p". A
		    // lone "/" gives "/", which matches no key, so null is returned.
		    command = commandList[0].Length > 1 ? commandList[0][1].ToString().ToLower() : "/";
		}

        SwitchCommand retCommand = null;

		// A first argument without a leading slash leaves command null, which routes it to the
		// default command.
		if (string.IsNullOrEmpty(command))
		{
			if (m_defaultCommand != null)
			{
                retCommand = m_defaultCommand;
			}
		}
		else if (m_helpCommand.ContainsKey(command))
		{
            retCommand = m_helpCommand[command];
		}

		// AcceptSwitch receives every argument, including the switch itself.
		if (retCommand != null)
		{
            retCommand.AcceptSwitch(commandList);
		}

		return retCommand;
	}

	#endregion
}
