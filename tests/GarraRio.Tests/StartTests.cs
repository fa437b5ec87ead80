using System;
using System.IO;
using System.Linq;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Threading.Tasks;
using System.Windows.Forms;
using ICSharpCode.SharpZipLib.Zip;
using Velbebex.Common.Dal;
using Xunit;

namespace GarraRio.Tests
{
    [CollectionDefinition("Start", DisableParallelization = true)]
    public class StartCollection
    {
    }

    // Alone: the window test sets the shared UI invoker and pumps messages.
    [Collection("Start")]
    public class StartTests
    {
        [Fact]
        public void ThrownExceptionGivesReportZipWithItsEntries()
        {
            string dir = Path.Combine(Path.GetTempPath(), "garrario-report-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string trace = Path.Combine(dir, "trace.xml");
            File.WriteAllText(trace, "<trace/>");
            var writer = new ReportGenerator(dir);
            var monitor = new CrashMonitor(writer);

            Application.OnThreadException(new InvalidOperationException("thrown"));
            Application.DoEvents(); // takes the monitor's quit message, which would end the next test's dialog
            Assert.True(monitor.ExceptionCaught());
            writer.Generate(trace);

            using (var zip = new ZipFile(Directory.GetFiles(dir, "Report_*.zip").Single()))
            {
                var names = zip.Cast<ZipEntry>().Select(e => e.Name).ToList();
                Assert.Contains("trace.xml", names);
                Assert.Contains("readme.txt", names);
            }
        }

        [Fact]
        public void IpcClientListsInteractionsAndDoReachesTheMainWindow()
        {
            AutomationServer.StartIpcServer();
            if (ChannelServices.GetChannel("ipc client") == null)
                ChannelServices.RegisterChannel(new IpcClientChannel(), false);
            using (var form = new DropHostForm())
            {
                form.Show();
                UiInvoker.SyncInvoker = form;
                var client = Task.Run(() =>
                {
                    var automation = (IAutomation)RemotingServices.Connect(typeof(IAutomation), AutomationUrls.GetLocal());
                    string title;
                    bool set = automation.Do("MainWindow.Title", "remote");
                    automation.Do("MainWindow.Title", out title);
                    return Tuple.Create(automation.GetInteractions(), set, title);
                });
                while (!client.IsCompleted)
                    Application.DoEvents();

                Assert.Contains("MainWindow", client.Result.Item1);
                Assert.True(client.Result.Item2);
                Assert.EndsWith(" - remote", form.Text);
                Assert.Equal(form.Text, client.Result.Item3);
            }
        }

        [Fact]
        public void DeviceSwitchSetsTheDefaultVariant()
        {
            new DeviceCommand("defaultdevice").AcceptSwitch(new[] { "/d", "ps5204" });
            Assert.Equal((int)DeviceVariant.PS5204, SettingsStore.GetInstance().GetInt("startupPreferenceSettings", "lastDeviceVariant", -1));
        }
    }
}
