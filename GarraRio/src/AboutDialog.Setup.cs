/*
 * Builds the about box: a fill label, a zoomed picture at the top, and a legal link and close
 * button at the bottom, in a fixed, centred dialog that stays off the taskbar. The iterator a()
 * gives one FormatInfoLine result for each loaded assembly whose name starts with either prefix.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

internal partial class AboutDialog
{
	private readonly IContainer arh = new Container();
	private readonly Label arg = new Label { Dock = DockStyle.Fill, Padding = new Padding(8) };
	private readonly PictureBox arf = new PictureBox { Dock = DockStyle.Top, Height = 120, SizeMode = PictureBoxSizeMode.Zoom };

	public AboutDialog()
	{
		LinkLabel legalLink = new LinkLabel { Text = AppConfig.GetString("LegalStatement"), Dock = DockStyle.Bottom };
		legalLink.LinkClicked += LegalLink_LinkClicked;
		Button closeButton = new Button { Text = AppConfig.GetString("Close"), Dock = DockStyle.Bottom, DialogResult = DialogResult.Cancel };
		closeButton.Click += CloseButton_Click;
		// The last control added is docked first. The close button therefore sits at the very
		// bottom, the link sits above it, the picture sits at the top, and the label fills what is
		// left.
		Controls.Add(arg);
		Controls.Add(arf);
		Controls.Add(legalLink);
		Controls.Add(closeButton);
		CancelButton = closeButton;
		ClientSize = new Size(420, 360);
		FormBorderStyle = FormBorderStyle.FixedDialog;
		MaximizeBox = MinimizeBox = ShowInTaskbar = false;
		StartPosition = FormStartPosition.CenterParent;
	}

	/// <summary>
	/// The program's own assemblies loaded now, one "name: version" line each.
	/// </summary>
	private static IEnumerable<string> a()
	{
		foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
		{
			AssemblyName name = assembly.GetName();
			if (name.Name.StartsWith("Velbebex") || name.Name.StartsWith("GarraRio"))
			{
				yield return FormatInfoLine(name.Version, name.Name);
			}
		}
	}
}
