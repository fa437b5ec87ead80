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
                // Disposing does not close the form, so its update check would still fire in a later test.
                form.StopAutoUpdateTimer();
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

        [Fact]
        public void HelpSwitchPrintsEveryCommandsUsage()
        {
            var output = new StringWriter();
            TextWriter console = Console.Out;
            Console.SetOut(output);
            try
            {
                Assert.IsType<HelpCommand>(new CommandRouter().Dispatch(new[] { "/?" }));
            }
            finally
            {
                Console.SetOut(console);
            }
            string text = output.ToString();
            Assert.Contains("Version: 6.0.0.0", text);
            foreach (string usage in new[] { "GarraRio <filename>", "GarraRio /?", "GarraRio /c[onvert]", "GarraRio /p[rint]", "GarraRio /n", "GarraRio /a" })
                Assert.Contains(usage, text);
        }

        [Fact]
        public void RouterPicksTheCommandByTheSwitchsFirstLetter()
        {
            var router = new CommandRouter();
            Assert.IsType<PrintCommand>(router.Dispatch(new[] { "/Print" }));
            Assert.IsType<NotesCommand>(router.Dispatch(new[] { "/n", "a", "note" }));
            Assert.Equal("a note", NotesCommand.Notes);
            Assert.Null(router.Dispatch(new[] { "/x" }));
        }

        [Fact]
        public void SecondStartHandsItsArgumentsToTheFirst()
        {
            var before = ChannelServices.RegisteredChannels;
            var first = new SingleInstanceManager();
            string[] received = null;
            var got = new System.Threading.ManualResetEvent(false);
            first.AddSecondInstanceHandler((sender, e) => { if (!e.NewInstance) { received = e.Args; got.Set(); } });

            string exe = Path.Combine(Path.GetDirectoryName(typeof(AppHost).Assembly.Location), "GarraRio.exe");
            try
            {
                using (var second = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("mono", "\"" + exe + "\" /n forwarded") { UseShellExecute = false }))
                {
                    Assert.True(second.WaitForExit(60000));
                    Assert.Equal(0, second.ExitCode);
                }
            }
            finally
            {
                RemotingServices.Disconnect(first);
                foreach (var channel in ChannelServices.RegisteredChannels.Except(before))
                    ChannelServices.UnregisterChannel(channel);
            }
            Assert.True(got.WaitOne(5000));
            Assert.Equal(new[] { "/n", "forwarded" }, received);
        }
    
        [Fact]
        public void LinAutoDetectionShowsItsMessageOnTheStatusLine()
        {
            var channel = new Channel2(new ChannelSource(0, 0, null, System.Drawing.Color.Blue), null, null, null, null);
            var model = new AutoDetectionViewModel((LinDecoderChannel)DecoderFactory.CreateSettings("LIN", channel, new ChannelStore()));
            model.Start();
            Assert.Equal(Velbebex.GarraRio.Properties.Resources.AutoDetecting + " " + Velbebex.GarraRio.Properties.Resources.PleaseWait, model.Controller.StatusView.Text);
        }
    }
}
