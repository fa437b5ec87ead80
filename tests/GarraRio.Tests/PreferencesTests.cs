/*
 * Works the preference screens through their controls and checks what gets stored. The buffer size
 * is saved on OK and left alone on Cancel, and a colour is stored only on Apply. The update check
 * falls due seven days after the last one, and a test-menu file splices in its include file and
 * merges the language companions. The buffer test resets its setting first, and the colour test
 * writes back the colour it changed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using Velbebex.GarraRio.Graphing;
using Xunit;

namespace GarraRio.Tests
{
    public class PreferencesTests
    {
        /// <summary>
        /// Depth first, a parent before its children, in Controls order; the buffer test depends on
        /// this order to pick its spin box.
        /// </summary>
        private static List<T> Find<T>(Control root) where T : Control
        {
            var found = new List<T>();
            foreach (Control child in root.Controls)
            {
                if (child is T)
                {
                    found.Add((T)child);
                }
                found.AddRange(Find<T>(child));
            }
            return found;
        }

        private static void ChangeBufferSizeAndClose(decimal size, DialogResult result)
        {
            using (var dialog = new PreferencesDialog())
            {
                dialog.Show();
                // The second NumericUpDown in that order is taken as the buffer-size box.
                Find<NumericUpDown>(dialog)[1].Value = size;
                // The result is set before Close, so closing sees OK or Cancel.
                dialog.DialogResult = result;
                dialog.Close();
            }
        }

        [Fact]
        public void APreferenceAppliedWithOkIsSavedAndCancelLeavesIt()
        {
            // Starts from the default so that an earlier run's value does not matter.
            MeasurementStoreController.MaximumBufferSize.Reset();

            ChangeBufferSizeAndClose(37, DialogResult.OK);
            string path = SettingsStore.GetFilePath();
            // A fresh store on the settings file reads what OK wrote, giving 0 if the key is
            // missing.
            Assert.Equal(37, new SettingsStore(path, path).GetInt("measurementstorebuffer", "maximumBufferSize", 0));

            ChangeBufferSizeAndClose(12, DialogResult.Cancel);
            Assert.Equal(37, MeasurementStoreController.MaximumBufferSize.Value);
        }

        [Fact]
        public void AColourChosenOnTheColourPageIsStoredOnApply()
        {
            var store = PreferenceStore.Instance;
            // The store is shared, so the colour is kept here and written back at the end.
            Color before = store.GetColourPreferences()[ColourPreference.Background][0];
            using (var view = new ColourPageView())
            {
                var page = (TraceColourPage)view.Controller;
                view.ReloadColours();
                page.SelectKey("Background");
                page.SetDefaultColourName("Red");
                Assert.Equal(before, store.GetColourPreferences()[ColourPreference.Background][0]);
                page.Apply();
            }
            // Compared as ARGB because Color equality also compares names, and a colour read from
            // the store need not be the named Color.Red.
            Assert.Equal(Color.Red.ToArgb(), store.GetColourPreferences()[ColourPreference.Background][0].ToArgb());
            store.SetColour(ColourPreference.Background, 0, before);
        }

        [Fact]
        public void TheUpdateCheckIsDueAWeekAfterTheLastOne()
        {
            // Each call marks the check as on and dates the last one the given number of days ago,
            // in invariant dd/MM/yyyy. It then makes a new UpdateChecker through its non-public
            // constructor and reads CheckDue: six days is not due, seven is.
            Func<int, bool> dueAfterDays = days =>
            {
                SettingsStore.GetInstance().SetValue("dontshow", "updatescheck", true);
                SettingsStore.GetInstance().SetValue("dontshow", "updateslastcheckdate",
                    DateTime.Today.AddDays(-days).ToString("dd/MM/yyyy", CultureInfo.InvariantCulture));
                return ((UpdateChecker)Activator.CreateInstance(typeof(UpdateChecker), true)).CheckDue;
            };
            Assert.False(dueAfterDays(6));
            Assert.True(dueAfterDays(7));
        }
        [Fact]
        public void ATestMenuWithAnIncludeFileGivesTheIncludedItemsInPlace()
        {
            // A fresh folder for each run keeps earlier files out.
            string folder = Path.Combine(Path.GetTempPath(), "testmenu-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            // Item 1 opens a file, item 2 stands for the include file, and item 3, with caption
            // "-", is a separator.
            File.WriteAllText(Path.Combine(folder, "engine.xml"),
                "<testmenu><caption>Engine</caption>" +
                "<menuitem key=\"1\"><caption>Starting</caption><garrariofile>start.psdata</garrariofile></menuitem>" +
                "<menuitem key=\"2\"><includefile>parts/charging.xml</includefile></menuitem>" +
                "<menuitem key=\"3\"><caption>-</caption></menuitem></testmenu>");
            // The .de companion changes only item 1's caption.
            File.WriteAllText(Path.Combine(folder, "engine.de.xml"),
                "<testmenu><menuitem key=\"1\"><caption>Anlassen</caption></menuitem></testmenu>");
            Directory.CreateDirectory(Path.Combine(folder, "parts"));
            File.WriteAllText(Path.Combine(folder, "parts", "charging.xml"),
                "<testmenu><menuitem key=\"4\"><caption>Alternator</caption></menuitem>" +
                "<menuitem key=\"5\"><caption>Battery</caption></menuitem></testmenu>");
            File.WriteAllText(Path.Combine(folder, "parts", "charging.de.xml"),
                "<testmenu><menuitem key=\"4\"><caption>Lichtmaschine</caption></menuitem></testmenu>");

            var opened = new List<string>();
            // Exactly one top menu is expected; each click records the file its item names.
            ToolStripMenuItem menu = Assert.Single(TestMenu.CreateMenus(folder, item => opened.Add(item.GarraRioFile)));
            var labels = new List<string>();
            foreach (ToolStripItem item in menu.DropDownItems)
            {
                labels.Add(item is ToolStripSeparator ? "-" : item.Text);
            }
            Assert.Equal("Engine", menu.Text);
            // The two included items take item 2's place.
            Assert.Equal(new[] { "Starting", "Alternator", "Battery", "-" }, labels);
            menu.DropDownItems[0].PerformClick();
            Assert.Equal(new[] { "start.psdata" }, opened);

            Dictionary<string, System.Xml.XmlDocument> satellites;
            // Loading directly gives the document and its language companions keyed by code; with
            // "de" the first item's label comes from the companion.
            var german = new TestMenu(new TestMenuLoader(true).Load(Path.Combine(folder, "engine.xml"), out satellites), satellites) { LanguageCode = "de" };
            Assert.Equal("Anlassen", german.ChildItems[0].LabelName);
            // the include's companion is merged once, though the include holds two items
            Assert.Equal(2, satellites["de"].GetElementsByTagName("menuitem").Count);
        }
    }
}
