using System.Windows.Forms;

/// <summary>
/// The main window's progress display in its status bar, driven by the capture windows' auto-repeat
/// from timer threads, and its busy form.
/// </summary>
internal partial class DropHostForm : IProgressDisplay
{
    private ToolStripProgressBar progressBar;
    private bool progressShown;
    private CustomMessageBox busyForm;
    private float busySteps;
    private float busyTotal = 100;
    private DialogResult powerSourceBusyFormResult = DialogResult.None;

    /// <summary> Shows or hides the progress </summary>
    public void ShowProgress(bool shown)
    {
        progressShown = shown;
        UiInvoker.BeginOnUiThread(new MethodInvoker(delegate { ProgressBar.Visible = shown; }), null);
    }

    /// <summary> Shows how far along the progress is </summary>
    public void SetProgress(uint done, uint total)
    {
        UiInvoker.BeginOnUiThread(new MethodInvoker(delegate
        {
            ProgressBar.Maximum = (int)total;
            ProgressBar.Value = (int)System.Math.Min(done, total);
        }), null);
    }

    /// <summary> Whether the progress is shown </summary>
    public bool IsProgressShown()
    {
        return progressShown;
    }

    /// <summary>
    /// Asks the user to wait, with the progress shown in the status bar meanwhile; suppressed, the
    /// form is not shown again and the last answer stands. OK goes on, Cancel gives up.
    /// </summary>
    public DialogResult ShowModalBusyForm(string message, string buttonMessage, string buttonMessag1, string dontShow, ref bool suppress)
    {
        if (suppress)
        {
            return powerSourceBusyFormResult;
        }
        busySteps = 0;
        SetBusyFormProgress(0, busyTotal);
        using (busyForm = new CustomMessageBox(message, Text, MessageBoxButtons.OKCancel, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1, dontShow, suppress))
        {
            powerSourceBusyFormResult = busyForm.ShowMessage(this);
            suppress = busyForm.GetDontAskAgain();
        }
        busyForm = null;
        return powerSourceBusyFormResult;
    }

    public DialogResult PowerSourceBusyFormResult
    {
        get { return powerSourceBusyFormResult; }
    }

    public void SetBusyFormProgress(float steps, float total)
    {
        busySteps = steps;
        busyTotal = total;
        ShowProgress(true);
        SetProgress((uint)steps, (uint)total);
    }

    public void IncrementBusyForm(float steps)
    {
        SetBusyFormProgress(busySteps + steps, busyTotal);
    }

    /// <summary> Closes the busy form, if it is up, and hides the progress </summary>
    public void CloseBusyForm()
    {
        UiInvoker.BeginOnUiThread(new MethodInvoker(delegate
        {
            if (busyForm != null)
            {
                busyForm.Close();
            }
        }), null);
        ShowProgress(false);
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
