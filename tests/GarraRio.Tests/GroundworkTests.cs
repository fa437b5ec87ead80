/*
 * Checks that settings survive a save and reload, that a settings file written by a newer version
 * is ignored, and how AppConfig reports a missing key.
 */
using System;
using System.IO;
using Xunit;

namespace GarraRio.Tests
{
    public class GroundworkTests
    {
        private static string TempSettingsPath()
        {
            // A new GUID in each name keeps tests from sharing a settings file.
            return Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".PSSETTINGS");
        }

        [Fact]
        public void ASavedSettingIsReadBackByANewStore()
        {
            string path = TempSettingsPath();
            var store = new SettingsStore(path, path);
            store.SetValue("dontshow", "updatescheck", false);
            store.SetValue("culture", "Language", "de-DE");
            store.SaveToFile();

            var reloaded = new SettingsStore(path, path);
            // The default passed is true, so reading back false proves the stored value was used.
            Assert.False(reloaded.GetBool("dontshow", "updatescheck", true));
            Assert.Equal("de-DE", reloaded.GetValue("culture", "Language", null));
            File.Delete(path);
        }

        [Fact]
        public void ASettingsFileOfANewerVersionIsRefused()
        {
            string path = TempSettingsPath();
            SettingsFile newer = SettingsFile.CreateNew(new VersionNumber(2, 0, 0));
            newer.CreateItem("dontshow").SetValue("updatescheck", false);
            newer.SaveToFile(path);

            // The newer file holds false, yet the default true comes back, so the store did not
            // read the file.
            Assert.True(new SettingsStore(path, path).GetBool("dontshow", "updatescheck", true));
            File.Delete(path);
        }

        [Fact]
        public void AppConfigGivesAMissingKeyBackAsItself()
        {
            Assert.Equal("GarraRio", AppConfig.GetString("ApplicationName"));
            // A missing key comes back unchanged from GetString, but GetSetting returns null for
            // it.
            Assert.Equal("No.Such.Key", AppConfig.GetString("No.Such.Key"));
            Assert.Null(AppConfig.GetSetting("No.Such.Key"));
        }
    }
}
