/*
 * Tests give alarm devices their actions through PopulateAlarms with lists of
 * AlarmSettings.ActionItem, then trigger a source or run a capture and check the effects. Program
 * and save actions finish on their own schedule, so the tests poll the file system with bounded
 * sleeps rather than checking at once. The program tests call /bin/cp and read /etc/hostname, so
 * they need a Unix-like system.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Velbebex.Common.Dal;
using Velbebex.Common.Dal.Settings;
using Velbebex.GarraRio.Alarms;
using Xunit;

public class AlarmTests
{
    [Fact]
    public void AMaskAlarmRunsItsProgramWithTheParsedArgumentsOncePerCapture()
    {
        string folder = Path.Combine(Path.GetTempPath(), "alarmtest" + Path.GetRandomFileName());
        Directory.CreateDirectory(folder);
        string from = Path.Combine(folder, "from.txt");
        File.WriteAllText(from, "x");
        AlarmRegistry registry = new AlarmRegistry(null);
        AlarmSource source = registry.GetOrCreateSource(AlarmSourceType.Mask);
        source.Label = "mask";
        // The command copies from.txt to folder/%file%.txt, and the test expects %file% to become
        // the source's Label, so the copy must appear as mask.txt.
        new AlarmDevice(source).PopulateAlarms(new List<AlarmSettings.ActionItem> { new AlarmSettings.ActionItem(AlarmRegistry.AlarmAction.RunExe, "/bin/cp " + from + " " + folder + "/%file%.txt", 0, false) });

        registry.Trigger(source, 7);
        string copy = Path.Combine(folder, "mask.txt");
        for (int i = 0; i < 50 && !File.Exists(copy); i++)
        {
            Thread.Sleep(100);
        }
        Assert.True(File.Exists(copy));
        Assert.True(registry.AnySourceTriggered);

        File.Delete(copy);
        // A second trigger with the same arguments must not run the program again: after the copy
        // is deleted and half a second has passed, no new copy may exist.
        registry.Trigger(source, 7);
        Thread.Sleep(500);
        Assert.False(File.Exists(copy));
        Directory.Delete(folder, true);
    }

    [Fact]
    public void TheAlarmsDialogsPagesKeepAndRunTheRegistrysSources()
    {
        AlarmRegistry registry = new AlarmRegistry(null);
        // A registry made with null reports no enabled alarms until a device gets an action, and
        // switching that device's Enabled off makes IsEnabled false again.
        Assert.False(registry.IsEnabled());
        registry.Devices[AlarmSourceType.Capture].PopulateAlarms(new List<AlarmSettings.ActionItem> { new AlarmSettings.ActionItem(AlarmRegistry.AlarmAction.Beep, null, 0, false) });

        Assert.True(registry.IsEnabled());
        Assert.Single(registry.Devices[AlarmSourceType.Capture].Actions);
        registry.Devices[AlarmSourceType.Capture].Enabled = false;
        Assert.False(registry.IsEnabled());
    }

    /// <summary>The action's last choice false is "Low / New file": a second capture goes to "name (2)".</summary>
    [Fact]
    public void ACaptureAlarmSavesTheCurrentBufferWithItsSamplesAndTheNextCaptureToANewFile()
    {
        DeviceSelectionManager manager = new DeviceSelectionManager();
        manager.EnumerateDevices(DeviceSeries.None, null, new DeviceSeries[0], true);
        InterfaceManager hub = new InterfaceManager(null);
        CaptureWindow window = new CaptureWindow(manager.SelectDevice(null, false, false, null).Open().CreateModel(false), Velbebex.GarraRio.Gui.CaptureWindowType.Scope,
            new CaptureWindowGui().Presenter, hub, null, new CaptureTests.NoProgress());
        hub.Add(window);
        // The test points AppHost's private static hub field at the hub holding this window,
        // keeping the earlier value to restore once the window is disposed.
        FieldInfo mainHub = typeof(AppHost).GetField("hub", BindingFlags.NonPublic | BindingFlags.Static);
        object previous = mainHub.GetValue(null);
        mainHub.SetValue(null, hub);
        string name = Path.GetRandomFileName();
        string file = Path.Combine(Path.GetTempPath(), name + ".csv");
        string second = Path.Combine(Path.GetTempPath(), name + " (2).csv");
        window.AlarmController.Devices[AlarmSourceType.Capture].PopulateAlarms(new List<AlarmSettings.ActionItem> { new AlarmSettings.ActionItem(AlarmRegistry.AlarmAction.SaveCurrent, file, 0, false) });

        window.Start();
        // Polls for up to 100 × 100 ms, ten seconds, until the second file exists, which shows
        // that at least two captures were saved.
        for (int i = 0; i < 100 && !File.Exists(second); i++)
        {
            Thread.Sleep(100);
        }
        window.Stop();
        Thread.Sleep(1000);
        // Each file must begin with a Time header line, and the first must hold more than ten
        // lines, the header plus the buffer's samples.
        Assert.StartsWith("Time", File.ReadAllLines(file)[0]);
        Assert.True(File.ReadAllLines(file).Length > 10);
        Assert.StartsWith("Time", File.ReadAllLines(second)[0]);
        window.Dispose();
        mainHub.SetValue(null, previous);
        // The pattern name* matches both name.csv and "name (2).csv", along with any further
        // numbered file that a later capture made.
        foreach (string saved in Directory.GetFiles(Path.GetTempPath(), name + "*"))
        {
            File.Delete(saved);
        }
    }

    [Fact]
    public void ARunProgramCommandIsAcceptedWhenItsProgramExistsWhateverItsArguments()
    {
        DeviceSelectionManager manager = new DeviceSelectionManager();
        manager.EnumerateDevices(DeviceSeries.None, null, new DeviceSeries[0], true);
        IDeviceModel model = manager.SelectDevice(null, false, false, null).Open().CreateModel(false);
        // GetOkButton is non-public, so it is called by reflection; OK must be enabled when the
        // command's first word is an existing program, whatever its arguments are, and disabled
        // when it is not.
        MethodInfo okButton = typeof(DialogBase).GetMethod("GetOkButton", BindingFlags.NonPublic | BindingFlags.Instance);

        using (AlarmActionDialog dialog = new AlarmActionDialog(AlarmRegistry.AlarmAction.RunExe, "/bin/cp /etc/hostname /tmp/copy.txt", 0, false, model))
        {
            Assert.True(((Control)okButton.Invoke(dialog, null)).Enabled);
        }
        using (AlarmActionDialog dialog = new AlarmActionDialog(AlarmRegistry.AlarmAction.RunExe, "/no/such/program /tmp/copy.txt", 0, false, model))
        {
            Assert.False(((Control)okButton.Invoke(dialog, null)).Enabled);
        }
    }
}
