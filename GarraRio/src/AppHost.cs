using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;

/// <summary>
/// Runs the command that the command line names, then the main window unless the command says
/// otherwise.
/// </summary>
internal static partial class AppHost
{
    private static bool consoleMode;
    private static bool startGui;
    private static bool guiMode;
    /// <summary> The file named on the command line, for the main window to open </summary>
    private static string fileName;
    /// <summary> The hub of the main window </summary>
    private static InterfaceManager hub;

    public static bool IsGuiMode
    {
        get { return guiMode; }
    }

    internal static void AppMain(string[] args, bool consoleMode)
    {
        AppHost.consoleMode = consoleMode;
        startGui = true;
        fileName = null;
        OpenTrace();

        if (args != null && args.Length > 0)
        {
            RunCommand(args);
        }

        if (startGui)
        {
            RunGui();
        }
    }

    /// <summary>
    /// Runs the command of a first start's command line, or of a later start's in the main window.
    /// </summary>
    private static void RunCommand(string[] args)
    {
        CommandRouter router = new CommandRouter();
        SwitchCommand command = router.Dispatch(args);
        if (command == null)
        {
            // An unknown switch prints the usage, as /? does.
            router.Dispatch(new[] { "/?" });
            return;
        }
        command.Execute();
        if (ConsoleProgress.messageQueue.Count > 0)
        {
            // The queued file operations run one after another without a main window, as on the
            // command line, then the main window's hub is back.
            InterfaceManager mainHub = hub;
            bool gui = guiMode;
            guiMode = false;
            try
            {
                (hub = new InterfaceManager(null)).r(false);
            }
            finally
            {
                hub = mainHub;
                guiMode = gui;
            }
        }
    }

    /// <summary> Sets the file to open </summary>
    internal static void a(string path)
    {
        fileName = path;
    }

    /// <summary> Sets whether the main window is shown after the command </summary>
    internal static void a(bool showGui)
    {
        startGui = showGui;
    }

    /// <summary> True when no main window runs, so views draw for the command line </summary>
    internal static bool b()
    {
        return !guiMode;
    }

    /// <summary> True when a real console window is there to move the cursor in </summary>
    internal static bool c()
    {
        return consoleMode && !Console.IsOutputRedirected;
    }

    /// <summary>
    /// Runs the command line of a later start in this instance's main window.
    /// </summary>
    internal static void OnSecondInstance(string[] args)
    {
        Log.Write(TraceLevel.Info, "Started again with: " + string.Join(" ", args ?? new string[0]));
        DropHostForm form = UiInvoker.SyncInvoker as DropHostForm;
        if (form != null)
        {
            UiInvoker.BeginOnUiThread(new MethodInvoker(delegate
            {
                fileName = null;
                if (args != null && args.Length > 0)
                {
                    RunCommand(args);
                }
                if (fileName != null)
                {
                    hub.lmy(fileName);
                }
                form.Activate();
            }), null);
        }
    }

    private static void RunGui()
    {
        guiMode = true;
        Thread.CurrentThread.CurrentUICulture = LanguagePage.GetCurrentCulture();
        Application.EnableVisualStyles();
        AutomationServer.StartIpcServer();
        AutomationServer.StartTcpServer();
        try
        {
            using (DropHostForm form = new DropHostForm())
            {
                UiInvoker.SyncInvoker = form;
                hub = form.InterfaceManager;
                if (fileName != null)
                {
                    string file = fileName;
                    form.Shown += delegate { hub.lmy(file); };
                }
                Application.Run(form);
            }
        }
        finally
        {
            new AutomationServer().StopTcpServer();
            guiMode = false;
        }
    }

    private static void OpenTrace()
    {
        if (Log2.TraceFileName != null)
        {
            return;
        }
        FileStream stream = null;
        try
        {
            stream = new FileStream(Path.Combine(AppPaths.WritableDataFolder, "GarraRioTrace.xml"), FileMode.OpenOrCreate, FileAccess.Write, FileShare.Read);
            // The share mode keeps other processes out on Windows only; the lock does so under Mono.
            stream.Lock(0, long.MaxValue);
            stream.SetLength(0);
            Log2.Open(stream);
        }
        catch (IOException)
        {
            // Another instance holds the trace file; this one runs without a trace.
            if (stream != null)
            {
                stream.Dispose();
            }
        }
    }
}
