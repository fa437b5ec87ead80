using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Velbebex.GarraRio.SerialDecoding;

/// <summary>
/// Writes the LIN auto-detection status of its view model to the settings panel's status line.
/// </summary>
internal class StatusPresenter : IDisposable
{
    private readonly AutoDetectionViewModel model;
    private Label view;
    private string message = string.Empty;

    public StatusPresenter(AutoDetectionViewModel model)
    {
        this.model = model;
    }

    public void SetView(Label view)
    {
        this.view = view;
    }

    public void ShowMessage(string text)
    {
        message = text ?? string.Empty;
        if (view != null)
            view.Text = message;
    }

    /// <summary>Greys the line while detection runs.</summary>
    public void UpdateStatus()
    {
        if (view != null)
            view.ForeColor = model.IsRunning ? SystemColors.GrayText : SystemColors.ControlText;
    }

    /// <summary>Adds the detection's messages to the line, marked when one is a warning.</summary>
    public void ShowResult()
    {
        if (view == null)
            return;
        string text = message;
        bool warning = false;
        foreach (KeyValuePair<string, AutoDetectionMessageType> result in new[] { model.PrimaryMessage, model.SecondaryMessage })
        {
            if (string.IsNullOrEmpty(result.Key))
                continue;
            text = text.Length == 0 ? result.Key : text + " " + result.Key;
            warning |= result.Value == AutoDetectionMessageType.Warning;
        }
        view.Text = text;
        if (warning)
            view.ForeColor = Color.DarkOrange;
    }

    public void Dispose()
    {
        view = null;
    }
}
