/*
 * Singleton over SettingsStore holding two flags in the "dontshow" section: one suppresses the
 * demo device, the other the demo dialog. Both read as false until set.
 */
using System.Windows.Forms;

internal class DemoDialogSettings
{
    private DemoDialogSettings()
    {
    }

    public bool IsDemoDeviceSuppressed
    {
        get { return SettingsStore.GetInstance().GetBool("dontshow", "demodevicesuppressed", false); }
        set { SettingsStore.GetInstance().SetValue("dontshow", "demodevicesuppressed", value); }
    }

    public bool IsDemoDialogSuppressed
    {
        get { return SettingsStore.GetInstance().GetBool("dontshow", "demodialogsuppressed", false); }
        set { SettingsStore.GetInstance().SetValue("dontshow", "demodialogsuppressed", value); }
    }

    /// <summary>
    /// The only instance; the private constructor stops other code from creating more.
    /// </summary>
    public static readonly DemoDialogSettings Instance = new DemoDialogSettings();
}
