/*
 * Keeps each time measurement's fixed identity, set once in the constructor, and exposes it with
 * the flags subclasses may change, all through read-only properties; Name simply forwards to
 * GetMeasurementName.
 */
using System;
using Velbebex.GarraRio.ProcessingBlocks.Measurements;

/// <summary>
/// What the scope view's measurement kinds share: their name, identifier and display text, and the
/// settings each kind keeps or changes in its constructor.
/// </summary>
internal abstract class TimeMeasurementCommon : MeasurementBase
{
    readonly string name;
    readonly Guid guid;
    readonly string friendlyName;
    /// <summary>
    /// Subclasses overwrite these defaults in their own constructor bodies, which run after these
    /// initializers, so their values win.
    /// </summary>
    protected MeasurementScope scopes = MaximumMeasurement.GetDefaultScopes();
    protected bool completeCycles;
    protected bool thresholdApplicable;
    protected MeasurementKind kind = MeasurementKind.Numeric;

    protected TimeMeasurementCommon(string name, string guid)
    {
        this.name = name;
        // The text is parsed here, so a malformed guid string throws FormatException when the
        // subclass is constructed.
        this.guid = new Guid(guid);
        friendlyName = AppConfig.GetString(name);
    }

    public string GetMeasurementName { get { return name; } }

    public string Name { get { return GetMeasurementName; } }

    public string FriendlyName { get { return friendlyName; } }

    public Guid Guid { get { return guid; } }

    public MeasurementScope AvailableMeasurementScopes { get { return scopes; } }

    public bool RequireCompleteCycles { get { return completeCycles; } }

    public bool ThresholdApplicable { get { return thresholdApplicable; } }

    public bool LowpassApplicable { get { return false; } }

    /// <summary>
    /// Callers get null here, not an empty array.
    /// </summary>
    public Type[] GetDependances { get { return null; } }

    public MeasurementKind MeasurementType { get { return kind; } }
}
