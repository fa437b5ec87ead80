using System;
using System.Reflection;
using Velbebex.GarraRio.Properties;

class HelpCommand : SwitchCommand
{
    private readonly CommandRouter router;

    public HelpCommand(CommandRouter extractor, string commandName) : base(commandName)
    {
       // The router is read only in ShowHelp, to list the commands.
       router = extractor;
    }

    internal override void ShowCommandHelp()
    {
        Console.WriteLine();
        ConsoleProgress.WriteLine("/? - " + Resources.cC());
        Console.WriteLine();
        ConsoleProgress.WriteLine(" GarraRio /?");
        Console.WriteLine();
    }
    internal override void Execute()
    {
    }

    /// <summary>
    /// Any non-empty argument list prints full help and calls AppHost.a(false).
    /// </summary>
    internal override void AcceptSwitch(string[] args)
    {
        if (args == null || args.Length <= 0)
        {
            return;
        }

        ShowHelp();
        AppHost.a(false);
    }

    void ShowHelp()
    {
        Assembly executingAssembly = Assembly.GetExecutingAssembly();
        Console.WriteLine();
        // The version comes from the executing assembly's name and fills the {0} placeholder after
        // the resource text.
        Console.WriteLine(Resources.aS() + " Version: {0}", executingAssembly.GetName().Version);
        AssemblyCopyrightAttribute assemblyCopyrightAttribute = (AssemblyCopyrightAttribute)Attribute.GetCustomAttribute(Assembly.GetExecutingAssembly(), typeof(AssemblyCopyrightAttribute));
        Console.WriteLine(assemblyCopyrightAttribute.Copyright);
        Console.WriteLine();
        Console.WriteLine();
        ConsoleProgress.WriteLine(Resources.cx() + ":");
        Console.WriteLine();
        // Prints the help of every registered command, this one included.
        foreach (SwitchCommand command in router.GetAllCommands())
        {
            command.ShowCommandHelp();
        }
    }
}
