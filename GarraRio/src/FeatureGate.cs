/// <summary>
/// Features switched on by an app.config setting of "true"; off when the setting is missing.
/// </summary>
internal static class FeatureGate
{
	public static bool IsEnabled(string feature)
	{
		bool enabled;
		return bool.TryParse(AppConfig.GetSetting(feature), out enabled) && enabled;
	}
}
