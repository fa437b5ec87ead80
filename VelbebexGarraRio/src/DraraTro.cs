/*
 * Routes the command line: with no arguments, or one argument not starting with "/", it starts
 * GarraRio.exe as a new process and passes that argument on; otherwise it runs VelbebexApp.AppMain
 * in this process.
 */
namespace Velbebex.GarraRio
{
	using System;
	using System.Diagnostics;
	
	public sealed class DraraTro
	{
		private DraraTro()
		{
		}
		
		[STAThread]
		public static void Main(String[] args)
		{
			if (args == null || args.Length <= 0)
			{
				//StartGuiApp
				Process p = new System.Diagnostics.Process();
				p.StartInfo.FileName = "GarraRio.exe";
				p.Start();
			}
			else if (args.Length == 1 && !args[0].StartsWith("/"))
			{
				Process p = new System.Diagnostics.Process();
				p.StartInfo.FileName = "GarraRio.exe";
				p.StartInfo.Arguments = args[0];
				p.Start();
			}
			else
			{
				// Reached for two or more arguments, or for a single argument starting with "/"
				// (for example "/x").
				global::GarraRio.VelbebexApp.AppMain(args, true);
			}
		}
	}
}
