/*
 * Tests saving, loading and exporting captures. Data files written by FileStreamHandler are read
 * back by the file readers through DataLoaderRegistry, and other tests cover compressed blocks,
 * type detection by extension, GIF frames, file drops, printing, text layout, numbered file sets
 * and binary export. Later tests run the whole program: ShowMainWindow opens the main window with
 * the demo capturing, WriteDataFile and Load write and read .psdata files, and AppHost.AppMain
 * runs command lines. WaitFor polls while pumping UI messages and is shared with other test
 * classes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Velbebex.Common.Dal;
using Xunit;

public class FileTests
{
    /// <summary>
    /// The middle channel is null, and offset sets channel 0's first sample and channel 2's last,
    /// so captures built with different offsets differ in exactly those two samples.
    /// </summary>
    private static CaptureData Capture(float offset)
    {
        float[][] channels = { new float[] { offset, 1.5f, -2.25f }, null, new float[] { 0.5f, 0f, offset } };
        return new CaptureData(channels, 3, DataRequestType.Block, new IndexRange(10, 13), 1, new DateTime(2026, 1, 2, 3, 4, 5));
    }

    /// <summary>
    /// Compares channel data, sample count, indices and capture time; the request type and the
    /// value passed as 1 to the constructor are not compared.
    /// </summary>
    private static void AssertSame(CaptureData expected, CaptureData actual)
    {
        Assert.Equal(expected.NumChannels, actual.NumChannels);
        for (int channel = 0; channel < expected.NumChannels; channel++)
        {
            Assert.Equal(expected.GetChannel(channel), actual.GetChannel(channel));
        }
        Assert.Equal(expected.GetSampleCount(), actual.GetSampleCount());
        Assert.Equal(expected.Indices, actual.Indices);
        Assert.Equal(expected.CaptureTime, actual.CaptureTime);
    }

    /// <summary>
    /// The reader hands the stream to a loader held by the shared DataLoaderRegistry, so this
    /// registers two lambdas that record what FileStreamHandler.ReadCaptures returns. One passes
    /// false and the other true for its second argument. Unregistering in finally keeps the test's
    /// lambdas from outliving it, and the method returns null if neither lambda ran.
    /// </summary>
    private static List<CaptureData> Open(Stream file, VelbebexFileLoaderBase reader)
    {
        List<CaptureData> loaded = null;
        Action<Stream> current = s => loaded = FileStreamHandler.ReadCaptures(s, false);
        Action<Stream> legacy = s => loaded = FileStreamHandler.ReadCaptures(s, true);
        DataLoaderRegistry.Instance.Register(current, legacy);
        try
        {
            // Writing leaves the position at the end, so it is rewound before the reader starts.
            file.Position = 0;
            reader.Load(file);
        }
        finally
        {
            DataLoaderRegistry.Instance.Unregister(current, legacy);
        }
        return loaded;
    }

    [Fact]
    public void SavedCapturesOpenBackWithTheSameChannelsAndSamples()
    {
        MemoryStream file = new MemoryStream();
        FileStreamHandler handler = new FileStreamHandler(file, FileType.Extended, true);
        handler.WriteCapture(Capture(1f));
        handler.WriteCapture(Capture(7f));
        handler.Close();

        VelbebexFileReader reader = new VelbebexFileReader();
        List<CaptureData> loaded = Open(file, reader);
        // The reader reports the type the file was written with.
        Assert.Equal(FileType.Extended, reader.FileType);
        Assert.Equal(2, loaded.Count);
        AssertSame(Capture(1f), loaded[0]);
        AssertSame(Capture(7f), loaded[1]);
    }

    [Fact]
    public void TruncatedDataFileIsRejected()
    {
        MemoryStream file = new MemoryStream();
        FileStreamHandler handler = new FileStreamHandler(file, FileType.Basic, false);
        handler.WriteCapture(Capture(1f));
        handler.Close();
        // Cutting the last 4 bytes ends the file inside the capture's data, and the reader must
        // then raise EndOfStreamException.
        file.SetLength(file.Length - 4);

        Assert.Throws<EndOfStreamException>(() => Open(file, new VelbebexFileReader()));
    }

    [Fact]
    public void OlderLayoutIsRejectedByTheCurrentReaderAndReadByThePs5Reader()
    {
        MemoryStream file = new MemoryStream();
        BinaryWriter writer = new BinaryWriter(file);
        // Builds a file by hand with header D and a single frame, without going through
        // FileStreamHandler.
        FileMagic.WriteHeaderD(writer);
        writer.Write(1);
        FileStreamHandler.WriteFrame(writer, Capture(3f));

        // The same bytes are rejected by VelbebexFileReader but read back intact by Ps5FileReader;
        // Open rewinds the stream before each attempt.
        Assert.Throws<UnrecognisedFileTypeException>(() => Open(file, new VelbebexFileReader()));
        AssertSame(Capture(3f), Open(file, new Ps5FileReader())[0]);
    }

    [Fact]
    public void CompressedBlockRoundTrips()
    {
        byte[] data = new byte[100000];
        // A fixed seed makes the 100000 bytes the same on every run.
        new Random(1).NextBytes(data);
        MemoryStream stream = new MemoryStream();
        BinaryWriter writer = new BinaryWriter(stream);
        CompressedBlockStream blocks = new CompressedBlockStream();
        blocks.WriteCompressedBlock(data, writer, true);

        // The same CompressedBlockStream instance both writes and reads the block.
        stream.Position = 0;
        BinaryReader reader = new BinaryReader(stream);
        Assert.Equal(data, blocks.ReadCompressedBlock(reader));
    }

    [Theory]
    [InlineData("C:\\Temp\\a.PSDATA", (int)FileType.Waveform)]
    [InlineData("b.psd", (int)FileType.Waveform)]
    [InlineData("c.pss", (int)FileType.Settings)]
    [InlineData("d.mat", (int)FileType.Mat)]
    [InlineData("e.psreference", (int)FileType.Reference)]
    [InlineData("f.doc", -1)]
    public void FileTypeFollowsTheExtension(string name, int expected)
    {
        // Detection goes by extension regardless of case and directory, and an unknown extension
        // gives a type whose value is -1.
        Assert.Equal(expected, (int)FileTypeDetector.DetectFileType(name));
    }

    [Fact]
    public void AnimatedGifHoldsOneFramePerImage()
    {
        MemoryStream file = new MemoryStream();
        // The last argument requests an animated GIF, so each AddFrame becomes one time frame.
        ImageEncoder encoder = new ImageEncoder(file, ImageFormat.Gif, true);
        foreach (Color colour in new[] { Color.Red, Color.Lime, Color.Blue })
        {
            using (Bitmap frame = new Bitmap(8, 6))
            {
                using (Graphics g = Graphics.FromImage(frame))
                {
                    g.Clear(colour);
                }
                encoder.AddFrame(frame);
            }
        }
        encoder.Close();

        file.Position = 0;
        using (Image gif = Image.FromStream(file))
        {
            Assert.Equal(3, gif.GetFrameCount(FrameDimension.Time));
            gif.SelectActiveFrame(FrameDimension.Time, 2);
            Color pixel = new Bitmap(gif).GetPixel(4, 3);
            // The third frame was cleared to blue; the loose bounds allow for the GIF palette.
            Assert.True(pixel.B > 200 && pixel.R < 50 && pixel.G < 50);
        }
    }

    [Fact]
    public void DroppingOneDataFileOpensItAndOtherDropsAreRefused()
    {
        List<string> opened = new List<string>();
        using (DropHostForm form = new DropHostForm())
        {
            FileDropHandler handler = new FileDropHandler(opened.Add, form);
            // Covers a non-data file, two data files at once, and a single data file; only the
            // last drop is accepted.
            foreach (string[] files in new[] { new[] { "a.doc" }, new[] { "a.psdata", "b.psdata" }, new[] { "c.psdata" } })
            {
                DataObject data = new DataObject(DataFormats.FileDrop, files);
                DragEventArgs e = new DragEventArgs(data, 0, 0, 0, DragDropEffects.All, DragDropEffects.None);
                handler.UpdateDragEffect(e);
                // Only a single .psdata file gets the Copy effect, and the others get None.
                Assert.Equal(files[0] == "c.psdata" ? DragDropEffects.Copy : DragDropEffects.None, e.Effect);
                // HandleDragDrop returns true for every drop, including refused ones, so opened is
                // the only sign that a file was opened.
                Assert.True(handler.HandleDragDrop(e));
            }
        }
        Assert.Equal(new[] { "c.psdata" }, opened);
    }

    /// <summary>
    /// Records the page indexes it is asked for and the area it is given; asking for more pages
    /// while the index is below 2 makes exactly three pages, 0 to 2.
    /// </summary>
    private sealed class ThreePages : IPrintable
    {
        public readonly List<int> Pages = new List<int>();
        public SizeF Area;
        public bool Ended;

        public void PrintPage(System.Drawing.Printing.PrintPageEventArgs e, int pageIndex, System.Drawing.Printing.PrinterSettings printerSettings)
        {
            Pages.Add(pageIndex);
            e.HasMorePages = pageIndex < 2;
        }

        public void EndPrint()
        {
            Ended = true;
        }

        public void SetPrintableArea(SizeF size)
        {
            Area = size;
        }
    }

    [Fact]
    public void ReportPrintsToPreviewPageByPageInLandscape()
    {
        // Mono prints (and previews) only through an installed CUPS printer, e.g. cups-pdf.
        if (System.Drawing.Printing.PrinterSettings.InstalledPrinters.Count == 0)
        {
            return;
        }
        ThreePages report = new ThreePages();
        ReportPrintDocument document = new ReportPrintDocument(report);
        System.Drawing.Printing.PreviewPrintController preview = new System.Drawing.Printing.PreviewPrintController();
        document.PrintController = preview;
        document.Print();

        Assert.Equal(new[] { 0, 1, 2 }, report.Pages);
        Assert.Equal(3, preview.GetPreviewPageInfo().Length);
        Assert.True(report.Ended);
        // A width greater than the height shows the area was set for landscape.
        Assert.True(report.Area.Width > report.Area.Height);
    }

    [Fact]
    public void ReportTextWrapsToThePageWidthAtSpacesAndKeepsItsLineBreaks()
    {
        TextBlock block = new TextBlock();
        block.SetText("Engine idle test, cylinder two misfires under load\n\nNotes");
        // The width is a third of the first line's unwrapped width, which forces the first line
        // onto several lines.
        float width = block.MeasureTextSizeF(0, 1).Width / 3;
        block.LayoutWithWidth(width);

        Assert.True(block.LineCount > 4);
        for (int line = 0; line < block.LineCount; line++)
        {
            Assert.True(block.MeasureTextSizeF(line, 1).Width <= width);
        }
        // CountWrappedLines predicts the same line count that LayoutWithWidth produced.
        Assert.Equal(block.LineCount, block.CountWrappedLines(width));
        // The second-to-last line is the empty one between the two line breaks, so it measures
        // zero width.
        Assert.Equal(0f, block.MeasureTextSizeF(block.LineCount - 2, 1).Width);
    }

    [Fact]
    public void SeveralBuffersGoToZeroPaddedNumberedFiles()
    {
        string folder = Path.Combine(Path.GetTempPath(), "FileTests-set");
        Directory.CreateDirectory(folder);
        // With 10 files, numbers are padded to two digits, from run_01 to run_10.
        CaptureFileSet set = new CaptureFileSet(10, Path.Combine(folder, "run.csv"), "csv", true);
        Assert.True(set.EnsureOpen());
        // The first NextStream moves to file 01, where the text goes.
        set.NextStream(false);
        set.WriteText("first");
        set.CloseFiles();

        Assert.Equal("first", File.ReadAllText(Path.Combine(folder, "run_01.csv")));
        // File 10 exists even though only one stream was used.
        Assert.True(File.Exists(Path.Combine(folder, "run_10.csv")));
        // GetLastIndex finds the highest number among the set's files.
        Assert.Equal(10, CaptureFileSet.GetLastIndex(Path.Combine(folder, "run.csv"), "csv"));
        Directory.Delete(folder, true);
    }

    [Fact]
    public void NextAndPreviousFileFollowTheNumbersInTheNames()
    {
        string folder = Path.Combine(Path.GetTempPath(), "FileTests-adjacent");
        Directory.CreateDirectory(folder);
        foreach (string name in new[] { "run1.psd", "run2.psdata", "run10.psdata", "notes.txt" })
        {
            File.WriteAllText(Path.Combine(folder, name), "");
        }
        // Neighbours are found relative to this path.
        UserFileSession.LastFilePath = Path.Combine(folder, "run2.psdata");

        // Order follows the numbers in the names rather than text order, so run2 is followed by
        // run10. The .txt file is skipped, and .psd and .psdata count as one kind.
        Assert.Equal(Path.Combine(folder, "run10.psdata"), UserFileSession.GetAdjacentFile(false));
        Assert.Equal(Path.Combine(folder, "run1.psd"), UserFileSession.GetAdjacentFile(true));
        Directory.Delete(folder, true);
    }

    [Fact]
    public void BinaryExportWritesEachChannelsSamplesInItsOwnBlock()
    {
        // The sources are channels 0 and 2, and each block's header is expected to carry those
        // numbers.
        Channel2[] channels = { new Channel2(new ChannelSource(0, 0, null, Color.Red), null, null, null, null), new Channel2(new ChannelSource(2, 2, null, Color.Blue), null, null, null, null) };
        var results = new Dictionary<int, AcquisitionResult>
        {
            { 0, new AcquisitionResult(new ChannelResult(new NonEquidistantArray(new[] { 1f, 2f, 3f }, EngineeringUnit.Volts), null, 0), null) },
            { 2, new AcquisitionResult(new ChannelResult(new NonEquidistantArray(new[] { -4f, 5f }, EngineeringUnit.Volts), null, 0), null) },
        };
        var stream = new MemoryStream();
        // The sample count of 3 is passed in, so channel 2's two samples are padded with a zero.
        new BinarySampleExporter(stream, channels, 3).Save(results);
        var reader = new BinaryReader(new MemoryStream(stream.ToArray()));
        var blocks = new List<float[]>();
        for (int block = 0; block < 2; block++)
        {
            // Each block starts with two ints not checked here, then channel, count and stride,
            // then 32 characters before the samples.
            reader.ReadInt32();
            reader.ReadInt32();
            int channel = reader.ReadInt32(), count = reader.ReadInt32(), stride = reader.ReadInt32();
            Assert.Equal(block * 2, channel);
            // The stride is 4, the size of one float sample.
            Assert.Equal(4, stride);
            reader.ReadChars(32);
            var values = new float[count];
            for (int i = 0; i < count; i++)
                values[i] = reader.ReadSingle();
            blocks.Add(values);
        }
        Assert.Equal(new[] { 1f, 2f, 3f }, blocks[0]);
        Assert.Equal(new[] { -4f, 5f, 0f }, blocks[1]);
    }

    [Fact]
    public void ReferenceCopiedFromAChannelIsImportedAndFoundByTheNextManager()
    {
        DeviceSelectionManager devices = new DeviceSelectionManager();
        devices.EnumerateDevices(DeviceSeries.None, null, new DeviceSeries[0], true);
        IDeviceModel model = devices.SelectDevice(null, false, false, null).Open().CreateModel(false);
        model.ChannelConfig(0).Enabled = true;
        ChannelRepository repository = new ChannelRepository(model, new[] { Color.Blue, Color.Red });
        ReferenceFileManager manager = new ReferenceFileManager(repository);
        Reference copy = manager.GetRepositoryReferences()[0];
        // A unique name in the temp folder keeps runs apart; the extension is the one
        // Reference.iyu gives.
        string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + "." + Reference.iyu);
        copy.b(file);
        copy.med();
        Reference imported = manager.FindOrCreateReference(file);
        manager.AddReference(imported);
        try
        {
            Assert.Equal("A", imported.a());
            // A fresh manager over the same repository must list the copied reference among the
            // saved ones.
            Assert.Contains(copy, new ReferenceFileManager(repository).GetSavedReferences());
        }
        finally
        {
            // Removing the imported reference in finally stops it from carrying into later
            // managers.
            manager.RemoveReference(imported);
            File.Delete(file);
        }
    }

    /// <summary> The main window, shown with the demo unit's window open and capturing </summary>
    internal static DropHostForm ShowMainWindow()
    {
        DropHostForm form = new DropHostForm();
        // UiInvoker is pointed at this form, so its invocations go through the form's UI thread.
        UiInvoker.SyncInvoker = form;
        form.Show();
        // Disposing does not close the form, so its update check would still fire in a later test.
        form.StopAutoUpdateTimer();
        return form;
    }

    /// <summary> Writes a data file (.psdata) holding the captures </summary>
    internal static void WriteDataFile(string file, params CaptureData[] captures)
    {
        // FileStreamHandler is closed before the stream is disposed.
        using (FileStream stream = File.Create(file))
        {
            FileStreamHandler handler = new FileStreamHandler(stream, FileType.Extended, true);
            foreach (CaptureData capture in captures)
            {
                handler.WriteCapture(capture);
            }
            handler.Close();
        }
    }

    /// <summary>
    /// Polls up to 200 times, 50 ms apart (about 10 s), pumping UI messages so that UI-thread work
    /// and timers can run. It returns the last check, so a timeout gives false.
    /// </summary>
    internal static bool WaitFor(Func<bool> done)
    {
        for (int i = 0; i < 200 && !done(); i++)
        {
            Application.DoEvents();
            System.Threading.Thread.Sleep(50);
        }
        return done();
    }

    private static List<CaptureData> Load(string file)
    {
        using (FileLoader loader = new FileLoader())
        {
            loader.Open(file);
            // The captures are copied into a new list before the loader is disposed.
            return new List<CaptureData>(loader.Captures);
        }
    }

    [Fact]
    public void ACaptureAlarmSavesTheDemoCaptureAndItOpensInAWindowWithTheSameSamples()
    {
        string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".psdata");
        string again = Path.ChangeExtension(file, ".again.psdata");
        using (DropHostForm form = ShowMainWindow())
        {
            CaptureWindow live = (CaptureWindow)form.InterfaceManager.ActiveWindow;
            // A capture alarm whose action saves the current buffer to file.
            live.AlarmController.Devices[Velbebex.GarraRio.Alarms.AlarmSourceType.Capture].PopulateAlarms(new List<Velbebex.Common.Dal.Settings.AlarmSettings.ActionItem> { new Velbebex.Common.Dal.Settings.AlarmSettings.ActionItem(AlarmRegistry.AlarmAction.SaveCurrent, file, 0, false) });
            // Waits until the alarm has written a non-empty file.
            WaitFor(() => File.Exists(file) && new FileInfo(file).Length > 0);
            live.Stop();
            // Stopping the capture and disposing the alarms keeps further saves from rewriting the
            // file. The sleep lets work already under way finish.
            live.AlarmController.Dispose();
            System.Threading.Thread.Sleep(300);

            form.InterfaceManager.lmy(file);
            // Opening the file must give a new window holding one buffer.
            Assert.NotSame(live, form.InterfaceManager.ActiveWindow);
            Assert.Equal(1, form.InterfaceManager.ActiveWindow.CircularBuffer.NumElements);
            // Saves that window's current buffer as a waveform to the second file; the two files
            // must then hold the same samples.
            new FileSaver(null, form.InterfaceManager, null, null).Save(again, FileType.Waveform, SavePreference.CurrentBuffer, 0);
            form.Close();
        }
        AssertSame(Load(file)[0], Load(again)[0]);
        File.Delete(file);
        File.Delete(again);
    }

    /// <summary>
    /// File, Save As: every buffer of the stopped demo window goes into the file, oldest first, and
    /// the window reports itself saved.
    /// </summary>
    [Fact]
    public void TheFileMenusSaveWritesEveryBufferAndItReadsBackWithTheSameSamples()
    {
        string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".psdata");
        using (DropHostForm form = ShowMainWindow())
        {
            CaptureWindow live = (CaptureWindow)form.InterfaceManager.ActiveWindow;
            // Waits for at least three buffers so that the save covers more than one.
            WaitFor(() => live.CircularBuffer.NumElements >= 3);
            live.Stop();
            System.Threading.Thread.Sleep(300);
            bool saved = false;
            // Saved reports dirty as false once the window counts as saved.
            live.Saved += delegate(IDocumentWindow window, bool dirty) { saved = !dirty; };

            Assert.True(form.Save(file, SavePreference.AllBuffers));

            Assert.True(saved);
            List<CaptureData> back = Load(file);
            Assert.Equal(live.CircularBuffer.NumElements, back.Count);
            for (int i = 0; i < back.Count; i++)
            {
                CaptureData shown = null;
                // Buffer i of the window is compared with capture i of the file, so order is kept
                // from the oldest buffer onward.
                BufferElement element = live.CircularBuffer[i];
                element.a(new SampleRequest((uint)element.GetSize()), delegate(CaptureSignature result) { shown = (CaptureData)result.a(); }, false);
                Assert.True(WaitFor(() => shown != null));
                AssertSame(shown, back[i]);
            }
            form.Close();
        }
        File.Delete(file);
    }

    /// <summary>
    /// The launcher's /c with /b all or /b n:m: each buffer asked for goes to its own numbered file
    /// with its own samples, the last ones too.
    /// </summary>
    [Theory]
    [InlineData("all", 1, 4)]
    [InlineData("2:3", 2, 3)]
    public void ConvertingSeveralBuffersWritesEachBuffersOwnSamples(string buffers, int first, int last)
    {
        string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        Directory.CreateDirectory(folder);
        string source = Path.Combine(folder, "x.psdata");
        // Four captures whose channel 0 holds the buffer's own number, so each output file shows
        // which buffer it came from.
        WriteDataFile(source, Enumerable.Range(1, 4).Select(i => new CaptureData(new[] { new float[] { i, i }, new float[] { 0f, 0f } }, 2, DataRequestType.Block, new IndexRange(0, 2), 1, DateTime.Now)).ToArray());

        AppHost.AppMain(new[] { "/c", WindowsPath(source), "/f", "csv", "/b", buffers, "/d", WindowsPath(folder) }, true);

        for (int i = first; i <= last; i++)
        {
            // Output numbering restarts at 1. With 2:3, x_1 holds buffer 2 and x_2 holds buffer 3.
            // Row 1 is the first sample, and its second column is channel 0's value.
            Assert.Equal(i.ToString(), File.ReadAllLines(Path.Combine(folder, "x_" + (i - first + 1) + ".csv"))[1].Split(',')[1]);
        }
        // No file other than those asked for is written.
        Assert.Equal(last - first + 1, Directory.GetFiles(folder, "x_*.csv").Length);
        Directory.Delete(folder, true);
    }

    /// <summary>
    /// File, Save Settings; a value changed after it comes back when the saved file is dropped on the
    /// window (as File, Open Settings opens it).
    /// </summary>
    [Fact]
    public void ASavedSettingsFileOpenedAgainRestoresAChangedValue()
    {
        string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".pssettings");
        // The value is saved so it can be put back on the shared settings instance at the end.
        int before = GuiItemSettings.Instance.MeasurementsFontSizeIndex;
        using (DropHostForm form = ShowMainWindow())
        {
            GuiItemSettings.Instance.MeasurementsFontSizeIndex = 2;
            Assert.True(form.Save(file, SavePreference.CurrentBuffer));
            GuiItemSettings.Instance.MeasurementsFontSizeIndex = 0;

            // A file the window can't read is reported in a box, closed here so the test goes on.
            Timer boxes = new Timer { Interval = 200 };
            boxes.Tick += delegate
            {
                CustomMessageBox box = Application.OpenForms[Application.OpenForms.Count - 1] as CustomMessageBox;
                if (box != null)
                {
                    box.DialogResult = DialogResult.OK;
                }
            };
            boxes.Start();
            DataObject data = new DataObject(DataFormats.FileDrop, new[] { file });
            form.GetFileDragDropHandler().HandleDragDrop(new DragEventArgs(data, 0, 0, 0, DragDropEffects.All, DragDropEffects.None));
            boxes.Dispose();

            // Dropping the saved file restores the value 2 from before the change.
            Assert.Equal(2, GuiItemSettings.Instance.MeasurementsFontSizeIndex);
            GuiItemSettings.Instance.MeasurementsFontSizeIndex = before;
            form.Close();
        }
        File.Delete(file);
    }

    private static string WindowsPath(string path)
    {
        // Command-line paths are given with backslashes.
        return path.Replace('/', '\\');
    }

    [Theory]
    [InlineData("csv", "csv")]
    [InlineData("txt", "txt")]
    [InlineData("mat", "mat")]
    [InlineData("png", "png")]
    [InlineData("gif", "gif")]
    [InlineData("agif", "gif")]
    [InlineData("bmp", "bmp")]
    [InlineData("psdata", "psdata")]
    [InlineData("pssettings", "pssettings")]
    public void ConvertWritesEachDataFileOfAFolderInTheFormat(string format, string extension)
    {
        string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        string output = Path.Combine(folder, "out");
        Directory.CreateDirectory(output);
        float[] a = new float[100], b = new float[100];
        for (int i = 0; i < 100; i++)
        {
            a[i] = (float)Math.Sin(i / 10.0);
            b[i] = i / 100f;
        }
        foreach (string name in new[] { "one", "two" })
        {
            WriteDataFile(Path.Combine(folder, name + ".psdata"), new CaptureData(new[] { a, b }, 100, DataRequestType.Block, new IndexRange(0, 100), 1, DateTime.Now));
        }

        // A wildcard source converts every matching data file, keeping each file's name.
        AppHost.AppMain(new[] { "/c", WindowsPath(Path.Combine(folder, "*.psdata")), "/f", format, "/d", WindowsPath(output) }, true);

        string converted = Path.Combine(output, "two." + extension);
        Assert.True(File.Exists(Path.Combine(output, "one." + extension)));
        switch (extension)
        {
            case "csv":
            case "txt":
                string[] lines = File.ReadAllLines(converted);
                // One header line plus 100 sample lines.
                Assert.Equal(101, lines.Length);
                // One time column plus the two channels.
                Assert.Equal(3, lines[50].Split(extension == "csv" ? ',' : '\t').Length);
                break;
            case "psdata":
                Assert.Equal(a, Load(converted)[0].GetChannel(0));
                break;
            case "png":
            case "gif":
            case "bmp":
                using (Image image = Image.FromFile(converted))
                {
                    // Pictures come out at 800×600.
                    Assert.Equal(new Size(800, 600), image.Size);
                }
                break;
            default:
                Assert.True(new FileInfo(converted).Length > 0);
                break;
        }
        Directory.Delete(folder, true);
    }

    /// <summary>
    /// A capture taken 10.24 µs apart (the demo at a 10 ms timebase) converts with its own time: sample 99 at 1.01376 ms.
    /// </summary>
    [Fact]
    public void AReopenedCaptureKeepsItsSampleInterval()
    {
        string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        Directory.CreateDirectory(folder);
        CaptureData capture = new CaptureData(new[] { new float[100] }, 100, DataRequestType.Block, new IndexRange(0, 100), 1, DateTime.Now);
        capture.SampleSeconds = 10.24e-6;
        WriteDataFile(Path.Combine(folder, "x.psdata"), capture);

        AppHost.AppMain(new[] { "/c", WindowsPath(Path.Combine(folder, "x.psdata")), "/f", "csv", "/d", WindowsPath(folder) }, true);

        string[] lines = File.ReadAllLines(Path.Combine(folder, "x.csv"));
        Assert.StartsWith("Time (ms),", lines[0]);
        Assert.StartsWith("1.01376,", lines[100]);
        Directory.Delete(folder, true);
    }

    [Fact]
    public void PrintCommandPrintsTheOpenedFileOnTheDefaultPrinter()
    {
        // Mono prints only through an installed CUPS printer, e.g. cups-pdf.
        if (System.Drawing.Printing.PrinterSettings.InstalledPrinters.Count == 0)
        {
            return;
        }
        string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".psdata");
        WriteDataFile(file, Capture(1f));
        // Standard error is captured to check for the failure message and restored in finally.
        TextWriter error = Console.Error;
        StringWriter messages = new StringWriter();
        Console.SetError(messages);
        try
        {
            AppHost.AppMain(new[] { "/p", WindowsPath(file) }, true);
        }
        finally
        {
            Console.SetError(error);
            File.Delete(file);
        }
        Assert.DoesNotContain("not printed", messages.ToString());
    }

    /// <summary>
    /// /p /b all (the all-buffers preference) shows and prints each buffer of the loaded file once, in order.
    /// </summary>
    [Fact]
    public void PrintingAllBuffersPrintsEachBufferOnceInOrder()
    {
        if (System.Drawing.Printing.PrinterSettings.InstalledPrinters.Count == 0)
        {
            return;
        }
        string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".psdata");
        WriteDataFile(file, Capture(1f), Capture(2f), Capture(3f));
        InterfaceManager manager = new InterfaceManager(null);
        LoadFileOperation print = new LoadFileOperation(WindowsPath(file), 0, 1, SavePreference.AllBuffers, null, null);
        // The first Execute loads the file; the listener is attached afterwards so that only the
        // second Execute, which prints, is recorded.
        print.Execute(manager, false);
        List<int> shown = new List<int>();
        manager.ActiveWindow.CircularBuffer.DisplayChanged += () => shown.Add(manager.ActiveWindow.CircularBuffer.DisplayIndex);
        print.Execute(manager, true);
        File.Delete(file);
        // Each of the three buffers is shown once, in order.
        Assert.Equal(new[] { 0, 1, 2 }, shown);
    }

    /// <summary>
    /// A second start's /c runs in the main window, on its UI thread: its picture holds the graph of
    /// the buffer asked for (the same samples make the same picture, others another).
    /// </summary>
    [Fact]
    public void ASecondStartsPictureHoldsTheGraphOfTheBufferAskedFor()
    {
        string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        Directory.CreateDirectory(folder);
        string file = Path.Combine(folder, "x.psdata");
        List<CaptureData> captures = new List<CaptureData>();
        // Buffers 1 and 3 share level and date, so their pictures should match, while buffer 2 is
        // five times larger.
        foreach (float level in new[] { 1f, 5f, 1f })
        {
            float[] a = new float[100];
            for (int i = 0; i < 100; i++)
            {
                a[i] = level * (float)Math.Sin(i / 10.0);
            }
            captures.Add(new CaptureData(new[] { a }, 100, DataRequestType.Block, new IndexRange(0, 100), 1, new DateTime(2026, 1, 2)));
        }
        WriteDataFile(file, captures.ToArray());
        List<byte[]> pictures = new List<byte[]>();
        using (DropHostForm form = ShowMainWindow())
        {
            foreach (string buffer in new[] { "1", "2", "3" })
            {
                // Every picture is named x.png, so each buffer writes into its own folder.
                string picture = Path.Combine(folder, buffer, "x.png");
                Directory.CreateDirectory(Path.GetDirectoryName(picture));
                // Runs the command as a second start would, so it is carried out in the shown main
                // window; WaitFor pumps messages until the picture appears.
                AppHost.OnSecondInstance(new[] { "/c", WindowsPath(file), "/f", "png", "/b", buffer, "/d", WindowsPath(Path.GetDirectoryName(picture)) });
                Assert.True(WaitFor(() => File.Exists(picture)));
                pictures.Add(File.ReadAllBytes(picture));
            }
            form.Close();
        }
        Directory.Delete(folder, true);

        Assert.Equal(pictures[0], pictures[2]);
        Assert.NotEqual(pictures[0], pictures[1]);
    }
}
