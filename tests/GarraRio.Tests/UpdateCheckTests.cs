/*
 * Runs the update checker against a local update server fed from a temporary folder, checking
 * first whether a newer release is reported and then which release notes come back. Serve writes
 * the served files and returns the server, which each test disposes with a using block;
 * FetchReleaseNotes is called on the same checker after CheckForUpdate, and a Progress recorder
 * collects what it reports.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Xunit;

namespace GarraRio.Tests
{
    public class UpdateCheckTests
    {
        private static UpdateServer.UpdateServer Serve(string latest)
        {
            string folder = Path.Combine(Path.GetTempPath(), "updates-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            // The version is wrapped in the text the checker reads, so Serve("6.1.0") writes
            // "&ps6=6.1.0&" followed by a newline.
            File.WriteAllText(Path.Combine(folder, "latest.txt"), "&ps6=" + latest + "&\n");
            // The 6.0.0 notes carry the release list in which 6.1.0 is labelled beta, which is
            // what makes release.Beta true below.
            File.WriteAllText(Path.Combine(folder, "releasenotes-r6.0.0.html"),
                "<select>\r\n<option value=\"-r6.1.0\">R6.1.0 (beta)</option>\r\n<option value=\"-r6.0.0\">R6.0.0</option>\r\n</select>");
            File.WriteAllText(Path.Combine(folder, "releasenotes-r6.1.0.html"),
                "Release 6.1.0\r\nNew features:<ol><li>LIN decoding</li>\r\n</ol>\r\nBug fixes:<ol><li>Trigger delay kept</li>\r\n</ol>");
            return new UpdateServer.UpdateServer(folder, "http://127.0.0.1:8393/");
        }

        [Fact]
        public void TheUpdateCheckFindsANewerVersionOnlyWhenTheServerHasOne()
        {
            // Both servers use the same address, so the first using block ends before the second
            // server is made.
            using (Serve("6.1.0"))
            {
                Assert.True(new UpdateChecker2().CheckForUpdate());
            }
            using (Serve("6.0.0"))
            {
                Assert.False(new UpdateChecker2().CheckForUpdate());
            }
        }

        /// <summary>
        /// Keeps every non-null release passed to Update and notes the Done call; Range is accepted
        /// and ignored.
        /// </summary>
        private class Progress : IUpdateProgress
        {
            public readonly List<UpdateChecker2.ReleaseInfo> Releases = new List<UpdateChecker2.ReleaseInfo>();
            public bool Done;
            public int Range { set { } }
            public void Update(UpdateChecker2.ReleaseInfo release) { if (release != null) Releases.Add(release); }
            void IUpdateProgress.Done() { Done = true; }
        }

        [Fact]
        public void TheReleaseNotesOfTheNewerReleaseAreFetched()
        {
            var progress = new Progress();
            using (Serve("6.1.0"))
            {
                var checker = new UpdateChecker2();
                checker.CheckForUpdate();
                checker.FetchReleaseNotes(progress);
            }
            Assert.True(progress.Done);
            UpdateChecker2.ReleaseInfo release = Assert.Single(progress.Releases);
            Assert.Equal("6.1.0", release.Index);
            Assert.True(release.Beta);
            Assert.Equal("LIN decoding", Assert.Single(release.NewFeatures).Text);
            Assert.Equal(new[] { "Trigger delay kept" }, release.BugFixes);
        }
    }
}
