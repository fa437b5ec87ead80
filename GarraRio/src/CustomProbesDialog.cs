/*
 * Dialog for a library of custom probes, driven by tree-view events, menu items, keys and a timer.
 * New probes come from a wizard run through a WizardSequencer. After OK, each probe is added to
 * ProbeRegistry's library, the library is saved to LibraryPath, and the probe is handed to asy.
 * The atd flag is true only while the wizard is modal, and OnHelpRequested reads it. User actions
 * are written to UiLog.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Velbebex.GarraRio.Properties;

/// <summary>
/// Dialog for managing custom probes.
/// </summary>
internal partial class CustomProbesDialog : Form
{
	#region Member functions

	protected override void Dispose(bool disposing)
	{
		if (disposing)
		{
			// atn is disposed only when disposing is true, before the base form is torn down.
			if (atn != null)
			{
				atn.Dispose();
			}
		}
		base.Dispose(disposing);
	} // Dispose

	private void AddNewProbe()
	{
		var probePropertiesDialog = new CustomProbesWizard();
		var probePropertiesViewModel = new WizardSequencer(probePropertiesDialog, null, atb);

		// atd stays true only while the wizard is modal, so F1 in that time is absorbed here
		// instead of opening this dialog's help.
		atd = true;
		var dialogResult = probePropertiesDialog.ShowDialog(this);
		atd = false;

		if (dialogResult == DialogResult.OK)
		{
			// The library is saved right after the add, so a cancelled wizard leaves both the
			// registry and the file untouched.
			ProbeRegistry.Instance.LibraryProbes.Add(probePropertiesViewModel.a());
			ProbeRegistry.Instance.SaveLibrary(LibraryPath);
			UiLog.Write("Custom probes dialog: Probe '{0}' Guid({1}) added to library", probePropertiesViewModel.a().GetLocalizedName(), probePropertiesViewModel.a().Guid);
			asy.b(probePropertiesViewModel.a());
		}
	} // AddNewProbe

	private static void SetFileDialogProperties(FileDialog fileDialog)
	{
		fileDialog.AddExtension = true;
		fileDialog.CheckPathExists = true;
		fileDialog.DefaultExt = "psprobe";
		fileDialog.DereferenceLinks = true;
		// Yields "<description> (*.psprobe)|*.psprobe", with one description and pattern pair.
		fileDialog.Filter = string.Format("{0} {1}", Resources.hv(), "(*.psprobe)|*.psprobe");
		fileDialog.FilterIndex = 0;
		fileDialog.InitialDirectory = AppPaths.MyDocumentsLogFolder;
		// Restores the process's current directory after the dialog closes.
		fileDialog.RestoreDirectory = true;
		fileDialog.ValidateNames = true;
	} // SetFileDialogProperties

	/// <summary>
	/// Invalid file-name characters become '_' and underscores are stripped from both ends, e.g.
	/// "?x:y?" becomes "_x_y_" and then "x_y". A name made only of invalid characters or
	/// underscores becomes an empty string.
	/// </summary>
	private static string SanitiseFileName(string fileName)
	{
		var result = new StringBuilder(fileName);

		foreach (var c in Path.GetInvalidFileNameChars())
			result.Replace(c, '_');

		while (result.Length > 0)
		{
			if (result[0] == '_')
				result.Remove(0, 1);
			else
				break;
		} // while

		while (result.Length > 0 && result[result.Length - 1] == '_')
		{
			result.Remove(result.Length - 1, 1);
		} // while

		return result.ToString();
	} // SanitiseFileName

	private void OkButton_Click(object sender, EventArgs e)
	{
		UiLog.Write("Custom probes dialog: Ok clicked");
		DialogResult = DialogResult.OK;
		Close();
	} // OkButton_Click

	protected override void OnClosing(CancelEventArgs e)
	{
		base.OnClosing(e);

		UiLog.Write("Custom probes dialog: Closing");
		// Both calls run after the base Closing event has been raised.
		asw.a(false);
		asx.a(false);
	} // OnClosing

	protected override void OnLoad(EventArgs e)
	{
		base.OnLoad(e);
		// ata acts as a one-shot timer: the first tick stops it before resizing ate to asz.
		ata.Start();
	} // OnLoad

	private void BalloonTimer_Tick(object sender, EventArgs e)
	{
		ata.Stop();
		ate.Size = asz;
	} // BalloonTimer_Tick

	private void NewProbeButton_Click(object sender, EventArgs e)
	{
		UiLog.Write("Custom probes dialog: New probe clicked");
		AddNewProbe();
	} // NewProbeButton_Click

	private void DeleteProbeMenuItem_Click(object sender, EventArgs e)
	{
		UiLog.Write("Custom probes dialog: Delete probe clicked");
		c();
	} // DeleteProbeMenuItem_Click

	private void ProbesTreeView_KeyUp(object sender, KeyEventArgs e)
	{
		if (e.KeyCode == Keys.Delete)
		{
			UiLog.Write("Custom probes dialog: Delete key up on probes tree view.");
			c();
		}
	} // ProbesTreeView_KeyUp

	private void ProbesTreeView_AfterSelect(object sender, TreeViewEventArgs e)
	{
		var options = string.Empty;
		// Only keyboard or mouse selections set a suffix, so programmatic selections are neither
		// logged nor passed to asx.
		if (e.Action == TreeViewAction.ByKeyboard)
		{
			options = " (ByKeyboard)";
		}
		else if (e.Action == TreeViewAction.ByMouse)
		{
			options = " (By Mouse)";
		}

		if (asy.a() != null)
		{
			if (options.Length > 0)
			{
				UiLog.Write("Custom probes dialog: Probe '{0}' Guid({1}) selected from tree view" + options, asy.a().GetLocalizedName(), asy.a().Guid);
				asx.a(asy.a());
			}
		}
		else
		{
			if (options.Length > 0)
			{
				if (ate.SelectedNode != null)
				{
					UiLog.Write("Custom probes dialog: Tree view item '{0}' selected." + options, ate.SelectedNode.Text);
				}
				else
				{
					UiLog.Write("Custom probes dialog: Tree view item deselected." + options);
				}
			}
		}

		// b() runs on every selection, whatever its cause.
		b();
	} // ProbesTreeView_AfterSelect

	/// <summary>
	/// Cancels whichever cancellable tree-view event it is attached to.
	/// </summary>
	private static void CancelTreeViewChange(object sender, TreeViewCancelEventArgs e)
	{
		e.Cancel = true;
	}

	private void ImportProbeMenuItem_Click(object sender, EventArgs e)
	{
		UiLog.Write("Custom probes dialog: Import probe clicked");
		// "this." is needed because the parameter e hides the method e().
		this.e();
	} // ImportProbeMenuItem_Click

	private void ProbesTreeView_MouseUp(object sender, MouseEventArgs e)
	{
		atc = e.Button;
	} // ProbesTreeView_MouseUp
	#endregion

	#region Protected member functions

	/// <summary>
	/// Intercept F1/Help and bring up application help action.  
	/// </summary>
	protected override void OnHelpRequested(HelpEventArgs hevent)
	{
		base.OnHelpRequested(hevent);
		// Marked handled even while the wizard is open, so no default help runs in either case.
		hevent.Handled = true;
		if (!atd)
		{
			UiLog.Write("Custom probes dialog: Help requested");
			HelpService.ShowHelp(HelpNavigator.Topic, "CustomProbesDialog.htm");
		}
	} // OnHelpRequested

	#endregion

	#region Event handlers

	/// <summary>
	/// The processing executed when the 'Explain probe types' link is clicked is implemented in 
	/// this handler.  In this case, it opens the help file at the explanation of probe types.
	/// </summary>
	private void ExplainProbeTypes_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
	{
		HelpService.ShowHelp(HelpNavigator.Topic, "CustomProbesDialog.htm#explain");
		UiLog.Write("Custom probes dialog: 'Explain probe types' help link clicked");
	} // ExplainProbeTypes_LinkClicked
	#endregion
} // CustomProbesDialog
