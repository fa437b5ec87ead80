using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Velbebex.GarraRio.SerialDecoding;

/// <summary>
/// Shows the LIN auto-detection's status on the settings panel's status line: its message (greyed
/// while auto-detection is off), then its result messages (a warning in red).
/// </summary>
internal class StatusPresenter : IDisposable
{
    private readonly AutoDetectionViewModel model;
    private Label view;

    public StatusPresenter(AutoDetectionViewModel model)
    {
        this.model = model;
    }

    public void SetView(Label view)
    {
        this.view = view;
    }

    public void ShowMessage(string message)
    {
        if (view != null)
        {
            view.Text = message;
        }
    }

    /// <summary> The status line is greyed while auto-detection is off </summary>
    public void UpdateStatus()
    {
        if (view != null)
        {
            view.Enabled = model.IsEnabled;
        }
    }

    /// <summary> The result messages, when there are any, replace the status line's message </summary>
    public void ShowResult()
    {
        KeyValuePair<string, AutoDetectionMessageType> primary = model.PrimaryMessage;
        KeyValuePair<string, AutoDetectionMessageType> secondary = model.SecondaryMessage;
        string result = string.Join(" ", new[] { primary.Key, secondary.Key }).Trim();
        if (view == null || result.Length == 0)
        {
            return;
        }
        view.Text = result;
        if (primary.Value == AutoDetectionMessageType.Warning || secondary.Value == AutoDetectionMessageType.Warning)
        {
            view.ForeColor = Color.Red;
        }
    }

    public void Dispose()
    {
        view = null;
    }
}
