/// <summary>
/// The program's hub: the open document windows and the active one, the capture, and the console
/// operations (ConsoleProgress.messageQueue) run one at a time. Without a main window it serves the
/// command line.
/// </summary>
internal partial class InterfaceManager
{
    private readonly DropHostForm mainWindow;

    public InterfaceManager(DropHostForm mainWindow)
    {
        this.mainWindow = mainWindow;
    }

    /// <summary> Opens the probes manager </summary>
    public void lne()
    {
        using (CustomProbesDialog dialog = new CustomProbesDialog())
        {
            dialog.ShowDialog(mainWindow);
        }
    }

    public static string DeviceSerialNumber(DeviceIdentity id)
    {
        return System.Text.Encoding.ASCII.GetString(id.Serial).TrimEnd('\0');
    }

    /// <summary> Starts or stops the capture of the active window </summary>
    public void q(bool running)
    {
        SetCapture(running);
    }

    partial void SetCapture(bool running);
}
