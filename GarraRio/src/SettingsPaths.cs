using System.IO;

/// <summary>
/// Locations of the user's settings files
/// </summary>
internal class SettingsPaths
{
  /// <summary>
  /// Indicates whether any settings file exists
  /// </summary>
  public static bool SettingsExist
  {
    get
    {
      // True if either location holds a settings file.
      return File.Exists(PrimarySettingsPath) || File.Exists(FallbackSettingsPath);
    }
  }

  /// <summary>
  /// Settings file in the user's folder
  /// </summary>
  public static string PrimarySettingsPath
  {
    get
    {
      // Both paths share the same file name and differ only by folder.
      return Path.Combine(AppPaths.MyDocumentsLogFolder, "default.PSSETTINGS");
    }
  }

  /// <summary>
  /// Settings file in the shared folder
  /// </summary>
  public static string FallbackSettingsPath
  {
    get
    {
      return Path.Combine(AppPaths.CommonDataFolder, "default.PSSETTINGS");
    }
  }
}
