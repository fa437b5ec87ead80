using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Velbebex.Common.Dal;

internal partial class CustomProbesDialog
{
	/// <summary>
	/// Shows a probe's name and description, or hides itself.
	/// </summary>
	private sealed class ProbeDetailsView
	{
		private readonly Control view;

		public ProbeDetailsView(Control view)
		{
			this.view = view;
		}

		public void a(ProbeSetting probe)
		{
			view.Text = probe.GetLocalizedName() + Environment.NewLine + probe.GetLocalizedDescription();
			view.Visible = true;
		}

		public void a(bool visible)
		{
			view.Visible = visible;
		}
	}

	private IContainer atn;
	private Velbebex.GarraRio.ProbeTreePanel asy;
	private ProbeDetailsView asw;
	private ProbeDetailsView asx;
	private DeviceVariant atb = DeviceVariant.None;
	private bool atd;
	private MouseButtons atc;
	private Size asz;
	private Timer ata;
	private TreeView ate;
	private ContextMenuStrip probeMenu;
	private ToolStripMenuItem deleteProbeMenuItem;
	private Button newProbeButton;

	/// <summary>
	/// The user's probe library file.
	/// </summary>
	public static string LibraryPath
	{
		get { return Path.Combine(AppPaths.MyDocumentsLogFolder, "UserLibrary.psprobe"); }
	}

	public CustomProbesDialog()
	{
		InitializeComponent();
		asy = new Velbebex.GarraRio.ProbeTreePanel(ate);
		if (File.Exists(LibraryPath))
		{
			ProbeRegistry.Instance.LoadLibrary(LibraryPath);
		}
		foreach (ProbeSetting probe in ProbeRegistry.Instance.LibraryProbes)
		{
			asy.b(probe);
		}
		ate.SelectedNode = null;
		asz = ate.Size;
		b();
	}

	private void InitializeComponent()
	{
		atn = new Container();
		ata = new Timer(atn);
		ate = new TreeView();
		probeMenu = new ContextMenuStrip(atn);
		deleteProbeMenuItem = new ToolStripMenuItem("Delete");
		ToolStripMenuItem importProbeMenuItem = new ToolStripMenuItem("Import...");
		newProbeButton = new Button();
		Button okButton = new Button();
		Label details = new Label();
		LinkLabel explain = new LinkLabel();
		SuspendLayout();
		ata.Interval = 500;
		ata.Tick += BalloonTimer_Tick;
		ate.Dock = DockStyle.Fill;
		ate.HideSelection = false;
		ate.ContextMenuStrip = probeMenu;
		ate.AfterSelect += ProbesTreeView_AfterSelect;
		ate.KeyUp += ProbesTreeView_KeyUp;
		ate.MouseUp += ProbesTreeView_MouseUp;
		ate.BeforeCollapse += CancelTreeViewChange;
		deleteProbeMenuItem.Click += DeleteProbeMenuItem_Click;
		importProbeMenuItem.Click += ImportProbeMenuItem_Click;
		probeMenu.Items.AddRange(new ToolStripItem[] { deleteProbeMenuItem, importProbeMenuItem });
		details.Dock = DockStyle.Bottom;
		details.Height = 48;
		details.Visible = false;
		explain.Text = "Explain probe types";
		explain.Dock = DockStyle.Bottom;
		explain.LinkClicked += ExplainProbeTypes_LinkClicked;
		newProbeButton.Text = "New probe...";
		newProbeButton.AutoSize = true;
		newProbeButton.Click += NewProbeButton_Click;
		okButton.Text = "OK";
		okButton.Click += OkButton_Click;
		FlowLayoutPanel buttons = new FlowLayoutPanel();
		buttons.Dock = DockStyle.Bottom;
		buttons.Height = 36;
		buttons.FlowDirection = FlowDirection.RightToLeft;
		buttons.Controls.AddRange(new Control[] { okButton, newProbeButton });
		Controls.Add(ate);
		Controls.Add(details);
		Controls.Add(explain);
		Controls.Add(buttons);
		asx = new ProbeDetailsView(details);
		asw = new ProbeDetailsView(explain);
		AcceptButton = okButton;
		ClientSize = new Size(360, 400);
		Text = "Custom probes";
		ResumeLayout(false);
	}

	/// <summary>
	/// A probe can be deleted only while one is selected.
	/// </summary>
	private void b()
	{
		deleteProbeMenuItem.Enabled = asy.a() != null;
	}

	/// <summary>
	/// Deletes the selected probe from the library.
	/// </summary>
	private void c()
	{
		ProbeSetting probe = asy.a();
		if (probe == null)
		{
			return;
		}
		ProbeRegistry.Instance.LibraryProbes.Remove(probe);
		ProbeRegistry.Instance.SaveLibrary(LibraryPath);
		UiLog.Write("Custom probes dialog: Probe '{0}' Guid({1}) deleted from library", probe.GetLocalizedName(), probe.Guid);
		asy.Remove(probe);
		asx.a(false);
		b();
	}

	/// <summary>
	/// Adds the probes of a probe file that the library does not hold yet.
	/// </summary>
	private void e()
	{
		using (OpenFileDialog dialog = new OpenFileDialog())
		{
			SetFileDialogProperties(dialog);
			dialog.CheckFileExists = true;
			if (dialog.ShowDialog(this) != DialogResult.OK)
			{
				return;
			}
			foreach (ProbeSetting probe in ProbeRegistry.LoadProbes(dialog.FileName))
			{
				if (ProbeRegistry.Instance.LibraryProbes.Exists(p => p.Guid == probe.Guid))
				{
					continue;
				}
				ProbeRegistry.Instance.LibraryProbes.Add(probe);
				asy.b(probe);
				UiLog.Write("Custom probes dialog: Probe '{0}' Guid({1}) imported", probe.GetLocalizedName(), probe.Guid);
			}
			ProbeRegistry.Instance.SaveLibrary(LibraryPath);
		}
		b();
	}
}
