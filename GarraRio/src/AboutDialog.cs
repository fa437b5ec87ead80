using System;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Windows.Forms;

using Velbebex.GarraRio.Properties;

/// <summary>
/// About the GarraRio application.
/// </summary>
internal partial class AboutDialog : Form
{
	#region Member functions

	/// <summary>
	/// Puts the name first, then the value: ("1.2", "Version") gives "Version: 1.2".
	/// </summary>
	private static string FormatInfoLine(object on, string pn) { return String.Format("{0}: {1}", pn, on); }

	protected override void OnLoad(EventArgs e)
	{
		base.OnLoad(e);

		var buffer = new StringBuilder();

		var productName = AppConfig.GetString("ApplicationNameTradeMark");

		// Product name and resource text share the first line; the version is appended after the
		// trailing space.
		buffer.Append(String.Format(NumberFormatInfo.CurrentInfo, "{0} - {1} ", productName, Resources.ax()));

		var thisAssemblyName = typeof(AppInfo2).Assembly.GetName();

		buffer.AppendLine("version: " + thisAssemblyName.Version);

		var copyright = (AssemblyCopyrightAttribute)Attribute.GetCustomAttribute(typeof(AppInfo2).Assembly, typeof(AssemblyCopyrightAttribute));
		buffer.AppendLine(copyright.Copyright);

		buffer.AppendLine();
		foreach (var line in a())
		{
			buffer.AppendLine(line);
		}
		// A null char array trims all trailing white space, so the newline after the last line is
		// dropped.
		arg.Text = buffer.ToString().TrimEnd((char[])null);

		Image splashImage = AppConfig.GetImage("SplashImage");
		arf.Image = splashImage;

		// The About string is a format pattern whose {0} receives the brand name.
		Text = String.Format(AppConfig.GetString("About"), AppInfo2.GetApplicationBrandName());
	} // OnLoad

	private void LegalLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
	{
		HelpService.ShowHelp(HelpNavigator.Topic, "Legalstatement.htm");
	}

	private void CloseButton_Click(object sender, EventArgs e)
	{
		Close();
	} // CloseButton_Click

	protected override void Dispose(bool disposing)
	{
		// arh is released only on an explicit Dispose, never from the finalizer path.
		if (disposing)
		{
			if (arh != null)
			{
				arh.Dispose();
			}
		}
		base.Dispose(disposing);
	} // Dispose
	#endregion
} // AboutDialog
