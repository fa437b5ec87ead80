using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

internal partial class ReleaseNotesForm : IUpdateProgress
{
    private static readonly ComponentResourceManager text = new ComponentResourceManager(typeof(ReleaseNotesForm));
    private IContainer components;
    private readonly TreeView releaseNotes = new TreeView { Dock = DockStyle.Fill };
    private readonly ProgressBar progressBar = new ProgressBar { Dock = DockStyle.Bottom };
    private readonly Version _currentVersion;
    private int currentRelease;
    private int totalReleases;

    /// <param name="latestVersion">The newest release on the server, the one Download fetches.</param>
    public ReleaseNotesForm(Version latestVersion)
    {
        _currentVersion = latestVersion;
        Text = text.GetString("Title");
        ClientSize = new Size(520, 360);
        mainPanel.Controls.Add(releaseNotes);
        mainPanel.Controls.Add(progressBar);
        releaseNotes.NodeMouseClick += OpenDownloadPage;
        GetOkButton().Text = text.GetString("Download");
        ((CellButtonPainter)GetOkButton()).AddClick(OnDownloadClicked);
        SetApplyVisible(false);
        SetHelpVisible(false);
        DownloadEnabled = false;
        CancelEnabled = false;
    }

    int IUpdateProgress.Range
    {
        set { ProgressMaximum = value; }
    }

    void IUpdateProgress.Update(UpdateChecker2.ReleaseInfo release)
    {
        AddReleaseNode(release);
    }

    void IUpdateProgress.Done()
    {
        ResetView();
    }

    /// <summary>
    /// Asks the update server for a newer release; when there is one its notes are shown, and
    /// Download opens its download page. Unless silent, a check finding nothing or failing says so.
    /// Each check made is recorded, so the weekly check falls due a week later.
    /// </summary>
    public static void CheckForUpdates(IWin32Window owner, bool silent)
    {
        UpdateChecker2 checker = new UpdateChecker2();
        bool newer;
        try
        {
            newer = checker.CheckForUpdate();
        }
        catch (Exception e)
        {
            Log.Write(TraceLevel.Warning, "Update check failed", e);
            if (!silent)
            {
                CustomMessageBox.Show(owner, text.GetString("CheckFailed"), text.GetString("Title"));
            }
            return;
        }
        UpdateChecker.Instance.CheckDue = true;
        if (!newer)
        {
            if (!silent)
            {
                CustomMessageBox.Show(owner, text.GetString("NoUpdate"), text.GetString("Title"));
            }
            return;
        }
        using (ReleaseNotesForm form = new ReleaseNotesForm(checker.LatestVersion))
        {
            form.Shown += delegate { ThreadPool.QueueUserWorkItem(delegate { checker.FetchReleaseNotes(form); }); };
            if (form.ShowDialog(owner) == DialogResult.Yes)
            {
                checker.OpenDownloadPage();
            }
        }
    }
}
