using System.Windows.Forms;

/// <summary>
/// The main window's progress display in its status bar, driven by the capture windows' auto-repeat
/// from timer threads.
/// </summary>
internal partial class DropHostForm : oa
{
    private ToolStripProgressBar progressBar;
    private bool progressShown;

    /// <summary> Shows or hides the progress </summary>
    public void a(bool shown)
    {
        progressShown = shown;
        UiInvoker.BeginOnUiThread(new MethodInvoker(delegate { ProgressBar.Visible = shown; }), null);
    }

    /// <summary> Shows how far along the progress is </summary>
    public void a(uint done, uint total)
    {
        UiInvoker.BeginOnUiThread(new MethodInvoker(delegate
        {
            ProgressBar.Maximum = (int)total;
            ProgressBar.Value = (int)System.Math.Min(done, total);
        }), null);
    }

    /// <summary> Whether the progress is shown </summary>
    public bool a()
    {
        return progressShown;
    }

    private ToolStripProgressBar ProgressBar
    {
        get
        {
            if (progressBar == null)
            {
                progressBar = new ToolStripProgressBar();
                progressBar.Visible = false;
                statusBar.Items.Add(progressBar);
            }
            return progressBar;
        }
    }
}
