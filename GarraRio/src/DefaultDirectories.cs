using System;

/// <summary>
/// Where file dialogs start: the user's documents, then the folder last chosen.
/// </summary>
internal static class DefaultDirectories
{
	private static string lastSelectedDocumentFolderPath;

	public static string DataFileFolder
	{
		get { return Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments); }
	}

	public static string LastSelectedDocumentFolderPath
	{
		get { return lastSelectedDocumentFolderPath ?? DataFileFolder; }
		set { lastSelectedDocumentFolderPath = value; }
	}
}
