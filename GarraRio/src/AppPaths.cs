using System;
using System.IO;

/// <summary>
/// The program's folders. The folder in the user's documents holds the settings file, the probe
/// library and the reference waveforms; it is created when first asked for.
/// </summary>
internal static class AppPaths
{
	private static string referenceWaveformsFolder;

	public static string MyDocumentsLogFolder
	{
		get { return Folder(Environment.SpecialFolder.MyDocuments); }
	}

	public static string WritableDataFolder
	{
		get { return Folder(Environment.SpecialFolder.LocalApplicationData); }
	}

	public static string CommonDataFolder
	{
		get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Velbebex", "GarraRio"); }
	}

	/// <summary>
	/// The folder that reference waveforms were last imported from.
	/// </summary>
	public static string CurrentReferenceWaveformsFolder
	{
		get { return referenceWaveformsFolder ?? MyDocumentsLogFolder; }
		set { referenceWaveformsFolder = value; }
	}

	public static string GetInitialDirectory()
	{
		return MyDocumentsLogFolder;
	}

	private static string Folder(Environment.SpecialFolder root)
	{
		return Directory.CreateDirectory(Path.Combine(Environment.GetFolderPath(root), "GarraRio")).FullName;
	}
}
