/*
 * Describes a numeric burn-time measurement through fixed metadata and holds no measured data
 * itself. The only value looked up is the friendly name, read from AppConfig once in the
 * constructor using the measurement name as the key. Every other member returns a constant: all
 * five scopes, complete cycles required, no threshold, no lowpass and no dependencies.
 */
using System;
using System.ComponentModel;
using Velbebex.GarraRio.ProcessingBlocks.Measurements;

internal class BurnTimeMeasurement : MeasurementBase
{
    private readonly string _friendlyName;

    private readonly Guid _uniqueID = new Guid("{D1D6737D-BDA1-48bb-9A69-6A7C99F87AD4}");

    public BurnTimeMeasurement()
    {
        // GetMeasurementName returns a constant, so calling it from the constructor is fine;
        // FriendlyName keeps returning this value read at construction.
        _friendlyName = AppConfig.GetString(GetMeasurementName);
    }

    public string Name
    {
        get { return GetMeasurementName; }
    }

    public string FriendlyName
    {
        get
        {
            return _friendlyName;
        }
    }

    public Guid Guid
    {
        get { return _uniqueID; }
    }

    public MeasurementScope AvailableMeasurementScopes
    {
        get { return GetAllScopes; }
    }

    public static MeasurementScope GetAllScopes
    {
        get { return MeasurementScope.WholeTrace | MeasurementScope.BetweenMarkers | MeasurementScope.Marker1 | MeasurementScope.Marker2 | MeasurementScope.AtTrigger; }
    }

    [Browsable(false)]
    public bool RequireCompleteCycles
    {
        get { return true; }
    }

    public bool ThresholdApplicable
    {
        get { return false; }
    }

    public string GetMeasurementName
    {
        get { return "MeasurementBurnTime"; }
    }

    public bool LowpassApplicable
    {
        get { return false; }
    }

    /// <summary>
    /// The hash comes from the constant name string, so every instance of this class has the same
    /// hash code.
    /// </summary>
    public override int GetHashCode()
    {
        return GetMeasurementName.GetHashCode();
    }

    /// <summary>
    /// Returns null instead of an empty array, so callers have to handle null.
    /// </summary>
    public Type[] GetDependances
    {
        get
        {
            return null;
        }
    }

    public MeasurementKind MeasurementType
    {
        get { return MeasurementKind.Numeric; }
    }
}
