/// <summary>
/// Settings written by a version that this one can't read.
/// </summary>
public class SettingsVersionException : AppException
{
	public SettingsVersionException() : base("The settings were written by an incompatible version.")
	{
	}

	public SettingsVersionException(VersionNumber applyVersion, VersionNumber readVersion)
		: base("Settings of version " + readVersion + " can't be read by version " + applyVersion + ".")
	{
	}
}
