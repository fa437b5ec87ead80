/*
 * Handles a bare file name on the command line. The first argument is resolved to an existing full
 * path and passed to AppHost, or an error and usage text are printed instead. Execute does
 * nothing.
 */
using System;
using Velbebex.GarraRio.Properties;

class OpenFileCommand : SwitchCommand
{
    public OpenFileCommand(string commandName) : base(commandName) {}

    internal override void ShowCommandHelp()
    {
        ConsoleProgress.WriteLine("GarraRio <filename>");
        Console.WriteLine();
        ConsoleProgress.WriteLine("  <filename> \t" + Resources.cz());
        Console.WriteLine();
        ConsoleProgress.WriteLine("  Example: GarraRio C:\\Temp\\source.psdata");
        Console.WriteLine();
    }
    internal override void Execute()
    {
    }

    /// <summary>
    /// Only the first argument is used. On success it passes the path and true to AppHost.
    /// Otherwise it prints usage and clears both.
    /// </summary>
    internal override void AcceptSwitch(string[] args)
    {
        if (args == null || args.Length <= 0)
        {
            return;
        }

        // A null or empty result from ExistingFullPath selects the error branch below.
        string path = SwitchCommand.ExistingFullPath(args[0]);
        if (!string.IsNullOrEmpty(path))
        {
            AppHost.a(path);
            AppHost.a(true);
            return;
        }
        ConsoleProgress.WriteLine(Resources.cG());
        Console.WriteLine();
        ConsoleProgress.WriteLine(Resources.cB() + ":");
        ConsoleProgress.WriteLine("   " + Resources.cF());
        // The format string gets the application brand name as its first argument.
        ConsoleProgress.WriteLine("   " + string.Format(Resources.cE(), AppInfo2.GetApplicationBrandName()));
        AppHost.a((string)null);
        AppHost.a(false);
    }
}
