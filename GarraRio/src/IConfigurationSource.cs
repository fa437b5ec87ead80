using System;

/// <summary>
/// A sample-settings adapter that tells when its settings change.
/// </summary>
internal interface IConfigurationSource
{
    event Action SettingsChanged;
}
