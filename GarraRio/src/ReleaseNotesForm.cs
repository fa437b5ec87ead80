/*
 * Fills a tree with the release notes of available updates, one top-level node per release, and
 * tracks loading progress. The caller sets ProgressMaximum first, then calls AddReleaseNode once
 * per release, possibly off the UI thread, and finally calls ResetView. Feature notes with a URL
 * keep it as their tooltip, and OpenDownloadPage opens it on click.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

/// <summary>
/// Shows the release notes of the available software updates.
/// </summary>
internal partial class ReleaseNotesForm : DialogBase
{
    private void OnDownloadClicked(object sender, EventArgs e)
    {
        this.DialogResult = DialogResult.Yes;
        this.Close();
    }

    /// <summary>
    /// Adds a release with its new features and bug fixes to the release notes
    /// </summary>
    public void AddReleaseNode(UpdateChecker2.ReleaseInfo release)
    {
        // Re-runs this call on the tree's UI thread and then returns.
        if (this.releaseNotes.InvokeRequired)
        {
            this.releaseNotes.Invoke(new MethodInvoker(() => AddReleaseNode(release)), null);
            return;
        }

        // A null release adds no node but still advances progress below.
        if (release != null)
        {
            releaseNotes.BeginUpdate();
            Font nodeFont = releaseNotes.Font;

            StringBuilder title = new StringBuilder(80);
            // Example: Index 2.4.1 marked Beta gives "Release 2.4.1 (Beta)".
            title.Append(string.Format("Release {0}{1}", release.Index, (release.Beta) ? " (Beta)" : ""));

            // if this is the current version of the application then suggest to download new version
            if (release.Index.CompareTo(_currentVersion.ToString(3)) == 0)
            {
                title.Append(" [Click 'Download' button to get this Release]");
            }

            TreeNode node = new TreeNode(title.ToString());
            node.NodeFont = new Font(nodeFont, FontStyle.Bold);

            if (release.HasNewFeatures)
            {
                TreeNode features = new TreeNode("New features");
                features.NodeFont = new Font(nodeFont, FontStyle.Italic);

                // new features - these have a url attached to it 
                foreach (UpdateChecker2.ReleaseNoteItem feature in release.NewFeatures)
                {
                    TreeNode subnode = new TreeNode(feature.Text);
                    // The URL stored as tooltip is what OpenDownloadPage later reads. Nodes
                    // without a URL keep an empty tooltip.
                    if (feature.Url != null)
                    {
                        subnode.ForeColor = Color.Blue;
                        subnode.ToolTipText = feature.Url;
                    }

                    features.Nodes.Add(subnode);
                }

                node.Nodes.Add(features);
            }

            // bug features - do not have a url
            if (release.HasBugFixes)
            {
                TreeNode fixes = new TreeNode("Bug fixes");
                fixes.NodeFont = new Font(nodeFont, FontStyle.Italic);

                foreach (string feature in release.BugFixes)
                {
                    TreeNode subnode = new TreeNode(feature);
                    fixes.Nodes.Add(subnode);
                }
                node.Nodes.Add(fixes);
            }

            releaseNotes.Nodes.Add(node);
            releaseNotes.EndUpdate();
        }

        currentRelease++;
        this.UpdateProgress();
    }

    public void ResetView()
    {
        // Forces progress to complete even if fewer releases were added, which hides the bar. It
        // then enables both buttons and expands the tree.
        this.currentRelease = this.totalReleases;
        this.UpdateProgress();
        this.DownloadEnabled = true;
        this.CancelEnabled = true;
        this.ExpandReleaseNotes();
    }

    public int ProgressMaximum
    {
        // UpdateProgress divides by this value, so it must be set before any release is added.
        set { this.totalReleases = value; }
    }

    private bool DownloadEnabled
    {
        set
        {
            if (UiInvoker.IsInvokeRequired())
            {
                UiInvoker.InvokeOnUiThread(new MethodInvoker(() => DownloadEnabled = value), null);
                return;
            }

            base.GetOkButton().Enabled = value;
        }
    }

    private bool CancelEnabled
    {
        set
        {
            if (UiInvoker.IsInvokeRequired())
            {
                UiInvoker.InvokeOnUiThread(new MethodInvoker(() => CancelEnabled = value), null);
                return;
            }

            base.GetCancelButton().Enabled = value;
        }
    }

    private void ExpandReleaseNotes()
    {
        if (UiInvoker.IsInvokeRequired())
        {
            UiInvoker.InvokeOnUiThread(new MethodInvoker(this.ExpandReleaseNotes), null);
            return;
        }

        // Nothing to select or expand until at least one release node has been added.
        if (this.releaseNotes.Nodes.Count == 0)
        {
            return;
        }

        this.releaseNotes.SelectedNode = this.releaseNotes.Nodes[0];
        this.releaseNotes.ShowNodeToolTips = true;
        this.releaseNotes.ExpandAll();
        this.releaseNotes.SelectedNode.EnsureVisible();
    }

    private void UpdateProgress() 
    {
        if (UiInvoker.IsInvokeRequired())
        {
            UiInvoker.InvokeOnUiThread(new MethodInvoker(this.UpdateProgress), null);
            return;
        }

        // The value is a percentage. Example: 3 of 12 releases gives 25, and 12 of 12 gives 100.
        // The bar hides once its value equals Maximum.
        this.progressBar.Value = (int) ((float) this.currentRelease / (float) this.totalReleases * 100f);
        this.progressBar.Visible = !(this.progressBar.Value == this.progressBar.Maximum);
    }

    private void OpenDownloadPage(object sender, TreeNodeMouseClickEventArgs e)
    {
        string url = e.Node.ToolTipText;
        Uri uri;
        // Only absolute http or https URLs are started. Nodes with empty tooltips, such as
        // headings and bug fixes, are ignored.
        if (url.Length > 0
            && Uri.TryCreate(url, UriKind.Absolute, out uri)
            && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps))
        {
            System.Diagnostics.Process.Start(url);
        }
    }

    /// <summary>
    /// Cleans up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }
}
