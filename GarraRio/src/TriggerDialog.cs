/*
 * Hosts the trigger sub-view and implements IAdvancedTriggerView, so the presenter can swap the
 * sub-view, close the hosting drop-down and refresh each time this control becomes visible.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

internal partial class TriggerDialog : UserControl, IAdvancedTriggerView
{
	private AdvancedTriggerPresenter presenter;

	private Control subGui;

	private bool suspendUpdates;

	private IContainer components;

	private ImageList imageList;

	private void CloseButton_Click(object sender, EventArgs e)
	{
		this.presenter.CloseView();
	}

	private void HelpButton_Click(object sender, EventArgs e)
	{
		this.ShowHelp();
	}

	private void ShowHelp()
	{
		// The help topic follows the type of sub-view currently hosted, with the general topic for
		// any other control.
		if (this.subGui is DigitalTriggerView)
		{
			HelpService.ShowHelp(HelpNavigator.Topic, "digitaltriggerdialog.htm");
		}
		else if (this.subGui is TriggerSourcesView)
		{
			HelpService.ShowHelp(HelpNavigator.Topic, "logictriggerdialog.htm");
		}
		else
		{
			HelpService.ShowHelp(HelpNavigator.Topic, "advancedtriggeringdialog.htm");
		}
	}

	protected override void OnHelpRequested(HelpEventArgs hevent)
	{
		this.ShowHelp();
		hevent.Handled = true;
		base.OnHelpRequested(hevent);
	}

	protected override void OnVisibleChanged(EventArgs e)
	{
		base.OnVisibleChanged(e);
		// Refreshes only when the control becomes visible, with layout suspended while the
		// presenter rebuilds.
		if (this.presenter != null && this.Visible)
		{
			this.SuspendLayout();
			this.presenter.RefreshView();
			this.ResumeLayout();
		}
	}

	void IAdvancedTriggerView.SuspendControlStateUpdates()
	{
		this.suspendUpdates = true;
	}

	void IAdvancedTriggerView.ResumeControlStateUpdates()
	{
		if (this.suspendUpdates)
		{
			this.suspendUpdates = false;
		}
	}

	void IAdvancedTriggerView.Close()
	{
		ToolStripDropDown provider = this.iov;
		if (provider != null)
		{
			provider.Close();
		}
	}

	void IAdvancedTriggerView.ReplaceSubGui(object gui)
	{
		// The old control is disposed only if it is still among Controls; a null gui clears subGui
		// without adding anything.
		if (this.subGui != null && this.Controls.Contains(this.subGui))
		{
			this.Controls.Remove(this.subGui);
			this.subGui.Dispose();
		}
		this.subGui = (Control)gui;
		if (this.subGui != null)
		{
			this.Controls.Add(this.subGui);
			// Placed to the right of ipc, separated by Padding.All and aligned with its top.
			this.subGui.Location = new Point(this.ipc.Right + this.Padding.All, this.ipc.Top);
		}
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing && this.components != null)
		{
			this.components.Dispose();
		}
		base.Dispose(disposing);
	}
}
