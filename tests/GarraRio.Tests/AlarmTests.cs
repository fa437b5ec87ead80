using System.Collections.Generic;
using System.IO;
using System.Threading;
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
        registry.Trigger(source, 7);
        Thread.Sleep(500);
        Assert.False(File.Exists(copy));
        Directory.Delete(folder, true);
    }

    [Fact]
    public void TheAlarmsDialogsPagesKeepAndRunTheRegistrysSources()
    {
        AlarmRegistry registry = new AlarmRegistry(null);
        Assert.False(registry.IsEnabled());
        registry.Devices[AlarmSourceType.Capture].PopulateAlarms(new List<AlarmSettings.ActionItem> { new AlarmSettings.ActionItem(AlarmRegistry.AlarmAction.Beep, null, 0, false) });

        Assert.True(registry.IsEnabled());
        Assert.Single(registry.Devices[AlarmSourceType.Capture].Actions);
        registry.Devices[AlarmSourceType.Capture].Enabled = false;
        Assert.False(registry.IsEnabled());
    }
}
