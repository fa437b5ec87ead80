/*
 * Tests how settings are stored and how the main window handles dropped files. Most tests build a
 * SettingsFile in memory and pass it through Save and Load on a MemoryStream, checked against a
 * reader version. This covers stored value types, version checks and the shape of the XML without
 * touching disk. The last two tests show the main window, hand a temp file to its drag-drop
 * handler, and check what the window keeps or shows in its title.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Xunit;

// The program keeps its settings, device registry and demo unit in process-wide singletons, so
// the test classes run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GarraRio.Tests
{
    public class SettingsTests
    {
        /// <summary>
        /// Reader version that every load is checked against. The version test places 2.0.0 above
        /// it and 1.1.5 below it.
        /// </summary>
        private static readonly VersionNumber Current = new VersionNumber(1, 2, 0);

        /// <summary>
        /// The position is rewound to 0 after Save because the stream is left at its end, and Load
        /// would otherwise find nothing to read.
        /// </summary>
        private static SettingsFile SaveAndLoad(SettingsFile file, VersionNumber applyVersion)
        {
            var stream = new MemoryStream();
            file.Save(stream);
            stream.Position = 0;
            return SettingsFile.Load(stream, applyVersion);
        }

        [Fact]
        public void TypedValuesAndBinaryComeBackAfterSaveAndLoad()
        {
            SettingsFile file = SettingsFile.CreateNew(Current);
            IDataNode scope = file.CreateItem("window/scope");
            scope.SetValue("samples", 10000);
            scope.SetValue("range", 2.5f);
            scope.SetValue("name", "Probe x10");
            scope.SetValue("kind", DayOfWeek.Friday);
            scope.SetValue("saved", new DateTime(2026, 12, 17, 18, 43, 43, 250));
            scope.SetBinary("blob", new MemoryStream(Encoding.UTF8.GetBytes("first payload")));
            // The same binary key is set twice, and the read-back expects only the second payload,
            // so a second set must replace the first.
            scope.SetBinary("blob", new MemoryStream(Encoding.UTF8.GetBytes("binary payload")));
            // A collection nested in the item, whose one member holds a bool, checks that
            // collections survive the round trip and are read back by index.
            scope.CreateCollection("channels").Add("A").SetValue("enabled", true);

            IDataNode loaded = SaveAndLoad(file, Current).GetItem("window/scope");

            Assert.Equal(10000, loaded.GetInt("samples", 0));
            Assert.Equal(2.5f, loaded.GetFloat("range", 0f));
            Assert.Equal("Probe x10", loaded.GetString("name", null));
            Assert.Equal(DayOfWeek.Friday, loaded.GetEnum("kind", DayOfWeek.Monday));
            Assert.Equal(new DateTime(2026, 12, 17, 18, 43, 43, 250), loaded.GetDateTime("saved", DateTime.MinValue));
            Assert.Equal("binary payload", new StreamReader(loaded.GetBinary("blob")).ReadToEnd());
            Assert.True(loaded.GetCollection("channels")[0].GetBool("enabled", false));
            // An absent key yields the caller's default instead of throwing.
            Assert.Equal(-1, loaded.GetInt("missing", -1));
        }

        [Fact]
        public void ANewerBreakingVersionIsRefusedAnOlderOneRead()
        {
            // A file written at major version 2 is refused against reader 1.2.0. One at 1.1.5, the
            // same major with a lower minor, still loads.
            SettingsFile newer = SettingsFile.CreateNew(new VersionNumber(2, 0, 0));
            Assert.Throws<SettingsVersionException>(() => SaveAndLoad(newer, Current));

            SettingsFile older = SettingsFile.CreateNew(new VersionNumber(1, 1, 5));
            Assert.NotNull(SaveAndLoad(older, Current));
        }

        [Fact]
        public void ADocumentWithoutSettingsRootIsInvalid()
        {
            // Well-formed XML whose root is not settings must give InvalidSettingsException, which
            // is a different error from the version refusal.
            var stream = new MemoryStream(Encoding.UTF8.GetBytes("<other version=\"1.0.0\"/>"));
            Assert.Throws<InvalidSettingsException>(() => SettingsFile.Load(stream, Current));
        }

        [Fact]
        public void ACommentInACollectionIsNotAnItem()
        {
            // The comment node sits before the one element in a node marked as a collection, and
            // it must be counted neither by Count nor by enumeration.
            var stream = new MemoryStream(Encoding.UTF8.GetBytes(
                "<settings version=\"1.2.0\"><list collection=\"True\"><!-- edited by hand --><a/></list></settings>"));
            IDataCollection list = SettingsFile.Load(stream, Current).GetCollection("list");
            Assert.Equal(1, list.Count);
            Assert.Single(list.Cast<IDataNode>());
        }

        [Fact]
        public void CreatingAnExistingItemIsADuplicate()
        {
            SettingsFile file = SettingsFile.CreateNew(Current);
            file.CreateItem("a/b");
            // CreateItem refuses a path that already exists, while CreateItemAlways still returns
            // an item for it. A sibling under the same parent is still new.
            Assert.Throws<DuplicateItemException>(() => file.CreateItem("a/b"));
            Assert.NotNull(file.CreateItemAlways("a/b"));
            Assert.NotNull(file.CreateItem("a/c"));
        }

        /// <summary> A settings file opened (here dropped) that is refused is told of in a box and leaves the settings in use </summary>
        [Fact]
        public void ARefusedSettingsFileLeavesAChangedValueInUse()
        {
            // Unique temp path with the settings extension, filled with text that is not XML so
            // that loading it must fail.
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".pssettings");
            File.WriteAllText(file, "not xml");
            // The singleton value is kept so it can be put back, since the other tests share the
            // same instance.
            int before = GuiItemSettings.Instance.MeasurementsFontSizeIndex;
            bool told = false;
            using (DropHostForm form = FileTests.ShowMainWindow())
            using (Timer boxes = new Timer { Interval = 200 })
            {
                // The value is changed after the window is up, and the failed drop must leave 2 in
                // place rather than reload or reset it.
                GuiItemSettings.Instance.MeasurementsFontSizeIndex = 2;
                boxes.Tick += delegate
                {
                    CustomMessageBox box = Application.OpenForms.OfType<CustomMessageBox>().FirstOrDefault();
                    if (box != null)
                    {
                        told = true;
                        box.DialogResult = DialogResult.OK;
                    }
                };
                boxes.Start();
                DataObject data = new DataObject(DataFormats.FileDrop, new[] { file });
                // The drop is fed straight to the form's handler as a FileDrop payload naming the
                // one file, with no real drag.
                form.GetFileDragDropHandler().HandleDragDrop(new DragEventArgs(data, 0, 0, 0, DragDropEffects.All, DragDropEffects.None));

                Assert.Equal(2, GuiItemSettings.Instance.MeasurementsFontSizeIndex);
                Assert.True(told);
                GuiItemSettings.Instance.MeasurementsFontSizeIndex = before;
                form.Close();
            }
            File.Delete(file);
        }

        /// <summary> A data file opened (here dropped) is named in the main window's title, as a saved one is </summary>
        [Fact]
        public void TheTitleNamesTheFileOpenedAfterAnotherSaved()
        {
            // Both files are saved from the same stopped window, opened first and saved last. The
            // title therefore does not name opened before the drop, and the assertion shows that
            // the drop changed it.
            string opened = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".psdata");
            string saved = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".psdata");
            using (DropHostForm form = FileTests.ShowMainWindow())
            {
                CaptureWindow live = (CaptureWindow)form.InterfaceManager.ActiveWindow;
                // WaitFor polls until the live window has at least one capture in its circular
                // buffer. The window is then stopped before both saves take all buffers.
                FileTests.WaitFor(() => live.CircularBuffer.NumElements >= 1);
                live.Stop();
                Assert.True(form.Save(opened, SavePreference.AllBuffers));
                Assert.True(form.Save(saved, SavePreference.AllBuffers));

                DataObject data = new DataObject(DataFormats.FileDrop, new[] { opened });
                form.GetFileDragDropHandler().HandleDragDrop(new DragEventArgs(data, 0, 0, 0, DragDropEffects.All, DragDropEffects.None));

                // The title must end in a dash and the dropped file's name.
                Assert.EndsWith(" - " + Path.GetFileName(opened), form.Text);
                form.Close();
            }
            // The temp files are removed after the window has closed.
            File.Delete(opened);
            File.Delete(saved);
        }
    }
}
