using System;

/// <summary>
/// "/n &lt;notes&gt;": starts the program with the notes to show in the capture window's notes panel.
/// </summary>
class NotesCommand : SwitchCommand
{
    public NotesCommand(string commandName) : base(commandName) {}

    /// <summary> The notes given on the command line </summary>
    internal static string Notes { get; private set; }

    internal override void ShowCommandHelp()
    {
        Console.WriteLine();
        ConsoleProgress.WriteLine("/N,/n - notes for the capture window");
        Console.WriteLine();
        ConsoleProgress.WriteLine(" GarraRio /n <notes>");
        Console.WriteLine();
    }

    /// <summary>
    /// A later start's notes go to the main window's open window; a first start's wait for theirs.
    /// </summary>
    internal override void Execute()
    {
        DropHostForm form = UiInvoker.SyncInvoker as DropHostForm;
        if (Notes != null && form != null && form.InterfaceManager.ActiveWindow != null)
        {
            form.InterfaceManager.ActiveWindow.ShowNotes(Notes);
        }
    }

    internal override void AcceptSwitch(string[] args)
    {
        if (args == null || args.Length <= 1)
        {
            return;
        }
        Notes = string.Join(" ", args, 1, args.Length - 1);
        AppHost.a(true);
    }
}
