using System;

/// <summary>
/// Thrown when stored settings are of a version (or a unit type) this build cannot read.
/// </summary>
public class SettingsVersionException : Exception
{
	public SettingsVersionException() : base("The settings are of an unknown version.")
	{
	}

	public SettingsVersionException(VersionNumber applyVersion, VersionNumber readVersion)
		: base("Settings of version " + readVersion + " cannot be read as version " + applyVersion + ".")
	{
	}
}
