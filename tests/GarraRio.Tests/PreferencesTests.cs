using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace GarraRio.Tests
{
    public class PreferencesTests
    {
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
                Find<NumericUpDown>(dialog)[1].Value = size;
                Assert.True(dialog.ApplyEnabled);
                dialog.DialogResult = result;
                dialog.Close();
            }
        }

        [Fact]
        public void APreferenceAppliedWithOkIsSavedAndCancelLeavesIt()
        {
            MeasurementStoreController.MaximumBufferSize.Reset();

            ChangeBufferSizeAndClose(37, DialogResult.OK);
            string path = SettingsStore.GetFilePath();
            Assert.Equal(37, new SettingsStore(path, path).GetInt("measurementstorebuffer", "maximumBufferSize", 0));

            ChangeBufferSizeAndClose(12, DialogResult.Cancel);
            Assert.Equal(37, MeasurementStoreController.MaximumBufferSize.Value);
        }

        [Fact]
        public void TheUpdateCheckIsDueAWeekAfterTheLastOne()
        {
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
    }
}
