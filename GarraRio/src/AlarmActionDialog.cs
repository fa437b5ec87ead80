/*
 * Lets the user choose an alarm action, a file path and whether an existing file is replaced, and
 * exposes these choices as properties backed by the dialog's controls. Beep, Restart, Stop and
 * DigitalOut need no file, so for them FilePath reads as null and the OK button stays enabled. For
 * any other action, OK is enabled only while the path text passes isFilenameValid. OK closes with
 * DialogResult.OK.
 */
using System;
using System.IO;
using System.Windows.Forms;

internal partial class AlarmActionDialog : DialogBase
{
    public AlarmRegistry.AlarmAction Action
    {
        get
        {
            return (AlarmRegistry.AlarmAction)AlarmActionStore.GetSelectedItem();
        }
        private set
        {
            AlarmActionStore.SelectItem(value);
        }
    }

    /// <summary>
    /// Null for actions that need no file, so callers see no path even when the box still holds
    /// text.
    /// </summary>
    public string FilePath
    {
        get
        {
            if (!AlarmActionNeedsNoFileName(this.Action))
            {
                return FilePathBox.Text;
            }
            return null;
        }
        private set
        {
            FilePathBox.Text = value;
        }
    }

    /// <summary>
    /// Index 0 of OverwriteSetting means replace and index 1 means keep the existing file.
    /// </summary>
    public bool ReplaceExisting
    {
        get
        {
            return OverwriteSetting.GetSelectedIndex() == 0;
        }
        private set
        {
            OverwriteSetting.SetSelectedIndex(value ? 0 : 1);
        }
    }

    private void BtnOKClick(object sender, EventArgs e)
    {
        base.DialogResult = DialogResult.OK;
        base.Close();
    }

    private void ctlSetOptions_CheckedChanged(object sender, EventArgs e)
    {
        base.GetOkButton().Enabled = AlarmActionNeedsNoFileName(this.Action) || this.isFilenameValid();
    }

    private bool isFilenameValid()
    {
        try
        {
            // Built only so that a malformed path throws one of the exceptions caught below, each
            // of which maps to false. For SaveAll and SaveCurrent a path that parses is enough;
            // other actions also need PathChecker.IsValidSave.
            new FileInfo(this.FilePath);
            return PathChecker.IsValidSave(this.FilePath) || (this.Action == AlarmRegistry.AlarmAction.SaveAll || this.Action == AlarmRegistry.AlarmAction.SaveCurrent);
        }
        catch (ArgumentException)
        {
        }
        catch (PathTooLongException)
        {
        }
        catch (NotSupportedException)
        {
        }
        catch (UnauthorizedAccessException)
        {
        }
        catch (System.Security.SecurityException)
        {
        }
        return false;
    }

    private static bool AlarmActionNeedsNoFileName(AlarmRegistry.AlarmAction alarmAction)
    {
        return alarmAction == AlarmRegistry.AlarmAction.Beep || alarmAction == AlarmRegistry.AlarmAction.Restart || (alarmAction == AlarmRegistry.AlarmAction.Stop || alarmAction == AlarmRegistry.AlarmAction.DigitalOut);
    }

    /// <summary>
    /// Walks up the Owner chain to the topmost form, or returns null when this dialog has no owner.
    /// </summary>
    private Form ApplicationMainForm()
    {
        if (base.Owner == null)
        {
            return null;
        }
        Form owner = base.Owner;
        while (owner.Owner != null)
        {
            owner = owner.Owner;
        }
        return owner;
    }
}
