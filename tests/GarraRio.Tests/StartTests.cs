using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Threading;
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
        public void ThrownExceptionGivesReportZipWithTheTraceThatHoldsIt()
        {
            string dir = Path.Combine(Path.GetTempPath(), "garrario-report-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            AppHost.AppMain(new[] { "/?" }, false); // a start opens the trace, as the program's does
            Assert.NotNull(Log2.TraceFileName);
            var writer = new ReportGenerator(dir);
            var monitor = new CrashMonitor(writer);

            Application.OnThreadException(new InvalidOperationException("thrown at the user"));
            Application.DoEvents(); // takes the monitor's quit message, which would end the next test's dialog
            Assert.True(monitor.ExceptionCaught());
            // What the program's shutdown does with a caught exception
            Log.GetInstance().Close();
            writer.Generate(Log2.TraceFileName);

            using (var zip = new ZipFile(Directory.GetFiles(dir, "Report_*.zip").Single()))
            {
                Assert.Contains("readme.txt", zip.Cast<ZipEntry>().Select(e => e.Name));
                string trace = new StreamReader(zip.GetInputStream(zip.GetEntry("GarraRioTrace.xml"))).ReadToEnd();
                Assert.Contains("System.InvalidOperationException: thrown at the user", trace);
                Assert.EndsWith("</document>", trace.TrimEnd());
            }
        }

        [Fact]
        public void ALiveCaptureInvalidatesTheGraphOnlyOnTheUiThread()
        {
            int ui = Thread.CurrentThread.ManagedThreadId, invalidated = 0, elsewhere = 0;
            using (var form = MainWindow())
            {
                foreach (PlotControl plot in All(form).OfType<PlotControl>())
                    plot.Invalidated += delegate
                    {
                        Interlocked.Increment(ref invalidated);
                        if (Thread.CurrentThread.ManagedThreadId != ui)
                            Interlocked.Increment(ref elsewhere);
                    };
                Pump(() => invalidated >= 20);
                ((CaptureWindow)form.InterfaceManager.ActiveWindow).Stop();
                form.Close();
            }
            Assert.True(invalidated >= 20);
            Assert.Equal(0, elsewhere);
        }

        [Fact]
        public void ASecondStartsNotesShowInTheOpenWindow()
        {
            using (var form = MainWindow())
            {
                NotesControl notes = All(form).OfType<NotesControl>().Single();
                AppHost.OnSecondInstance(new[] { "/n", "from", "the", "second", "start" });
                Pump(() => notes.Notes == "from the second start");
                ((CaptureWindow)form.InterfaceManager.ActiveWindow).Stop();
                form.Close();
                Assert.Equal("from the second start", notes.Notes);
            }
        }

        [Fact]
        public void TheProbeLibrarysProbesAreOfferedInTheChannelsProbeBoxFromTheStart()
        {
            string library = CustomProbesDialog.LibraryPath;
            byte[] kept = File.Exists(library) ? File.ReadAllBytes(library) : null;
            Directory.CreateDirectory(Path.GetDirectoryName(library));
            ProbeRegistry.Instance.LibraryProbes.Add(new ProbeSetting(Guid.NewGuid(), "Clamp", 100f, ProbeRegistry.InputRangeVolts, false));
            ProbeRegistry.Instance.SaveLibrary(library);
            ProbeRegistry.Instance.LibraryProbes.Clear();
            try
            {
                using (var form = MainWindow())
                {
                    bool offered = All(form).OfType<ComboBox>().Any(box => box.Items.Contains("Clamp"));
                    ((CaptureWindow)form.InterfaceManager.ActiveWindow).Stop();
                    form.Close();
                    Assert.True(offered);
                }
            }
            finally
            {
                ProbeRegistry.Instance.LibraryProbes.Clear();
                if (kept != null)
                    File.WriteAllBytes(library, kept);
                else
                    File.Delete(library);
            }
        }

        /// <summary> The main window, shown with the demo unit's window capturing </summary>
        private static DropHostForm MainWindow()
        {
            var form = FileTests.ShowMainWindow();
            Pump(() => form.InterfaceManager.ActiveWindow != null && All(form).OfType<PlotControl>().Any());
            return form;
        }

        private static void Pump(Func<bool> done)
        {
            for (int i = 0; i < 200 && !done(); i++)
            {
                Application.DoEvents();
                Thread.Sleep(50);
            }
        }

        private static IEnumerable<Control> All(Control root)
        {
            return new[] { root }.Concat(root.Controls.Cast<Control>().SelectMany(All));
        }

        [Fact]
        public void IpcClientListsInteractionsAndDoReachesTheMainWindow()
        {
            AutomationServer.StartIpcServer();
            if (ChannelServices.GetChannel("ipc client") == null)
                ChannelServices.RegisterChannel(new IpcClientChannel(), false);
            using (var form = FileTests.ShowMainWindow())
            {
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
        public void EveryLongConsoleLineWrapsAtTheSameWidth()
        {
            string line = string.Concat(Enumerable.Repeat("wrapped ", 15));
            var output = new StringWriter();
            TextWriter console = Console.Out;
            Console.SetOut(output);
            try
            {
                ConsoleProgress.WriteLine(line + Environment.NewLine + line);
            }
            finally
            {
                Console.SetOut(console);
            }
            string[] lines = output.ToString().Split(new[] { Environment.NewLine }, StringSplitOptions.None);
            Assert.Equal(lines[0], lines[2]);
        }

        [Fact]
        public void RouterPicksTheCommandByTheSwitchsFirstLetter()
        {
            var router = new CommandRouter();
            Assert.IsType<PrintCommand>(router.Dispatch(new[] { "/Print" }));
            Assert.IsType<NotesCommand>(router.Dispatch(new[] { "/n", "a", "note" }));
            Assert.Equal("a note", NotesCommand.Notes);
            Assert.Null(router.Dispatch(new[] { "/x" }));
            Assert.Null(router.Dispatch(new[] { "/" }));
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
        public void ASecondStartsAutomationSetsTheRunningWindowAndPrintsItsAnswer()
        {
            AutomationServer.StartIpcServer();
            var before = ChannelServices.RegisteredChannels;
            var first = new SingleInstanceManager();
            string exe = Path.Combine(Path.GetDirectoryName(typeof(AppHost).Assembly.Location), "GarraRio.exe");
            try
            {
                using (var form = MainWindow())
                using (var second = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("mono", "\"" + exe + "\" /a \"MainWindow.Title=checker one\" MainWindow.Title?") { UseShellExecute = false, RedirectStandardOutput = true }))
                {
                    Task<string> output = second.StandardOutput.ReadToEndAsync();
                    while (!second.HasExited)
                        Application.DoEvents();
                    ((CaptureWindow)form.InterfaceManager.ActiveWindow).Stop();
                    form.Close();
                    Assert.EndsWith(" - checker one", form.Text);
                    Assert.Contains(form.Text, output.Result);
                }
            }
            finally
            {
                RemotingServices.Disconnect(first);
                foreach (var channel in ChannelServices.RegisteredChannels.Except(before))
                    ChannelServices.UnregisterChannel(channel);
            }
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
