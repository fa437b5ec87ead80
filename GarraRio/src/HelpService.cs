using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

/// <summary>
/// Opens a help topic (a page of the Help folder beside the program, with an optional #anchor)
/// through the system's handler for it.
/// </summary>
internal static class HelpService
{
	public static void ShowHelp(HelpNavigator navigator, string topic)
	{
		string[] parts = topic.Split(new[] { '#' }, 2);
		string page = Path.Combine(Path.Combine(Application.StartupPath, "Help"), parts[0]);
		string address = new Uri(page).AbsoluteUri + (parts.Length > 1 ? "#" + parts[1] : string.Empty);
		try
		{
			Process.Start(new ProcessStartInfo(address) { UseShellExecute = true });
		}
		catch (Win32Exception e)
		{
			Log.Write(TraceLevel.Warning, "No handler for the help topic " + address, e);
		}
	}
}
