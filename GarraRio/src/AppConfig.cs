using System.Configuration;
using System.Drawing;
using Velbebex.GarraRio.Properties;

/// <summary>
/// Display strings and images from the program's resources, settings and switches from app.config.
/// </summary>
internal static class AppConfig
{
	/// <summary>
	/// A display string; a key that no resource holds comes back as itself.
	/// </summary>
	public static string GetString(string key)
	{
		return Resources.ResourceManager.GetString(key, Resources.Culture) ?? key;
	}

	/// <summary>
	/// The app.config setting of this key, or null.
	/// </summary>
	public static string GetSetting(string key)
	{
		return ConfigurationManager.AppSettings[key];
	}

	public static Image GetImage(string key)
	{
		return (Image)Resources.ResourceManager.GetObject(key, Resources.Culture);
	}
}
