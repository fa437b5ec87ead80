/*
 * Describes a numeric burn-voltage measurement through fixed metadata, using the same members as
 * the burn-time measurement. Only the friendly name is looked up, from AppConfig in the
 * constructor and keyed by "MeasurementBurnVoltage". All scopes, complete cycles, no threshold, no
 * lowpass and no dependencies are constants.
 */
using System;
using System.ComponentModel;
using Velbebex.GarraRio.ProcessingBlocks.Measurements;

internal class BurnVoltageMeasurement : MeasurementBase
{
    private readonly string _friendlyName; 

    public string GetMeasurementName
    {
        get { return "MeasurementBurnVoltage"; }
    }

    /// <summary>
    /// This field initializer runs before the constructor body, even though it is declared below
    /// the GetMeasurementName property.
    /// </summary>
    private readonly Guid _uniqueID = new Guid("{EA3A7150-D67A-49da-84E1-E24475B07A00}");

    public BurnVoltageMeasurement()
    {
        // The lookup happens once, so FriendlyName returns the string read here.
        _friendlyName = AppConfig.GetString(GetMeasurementName);
    }

    public string Name
    {
        get { return GetMeasurementName; }
    }

    public string FriendlyName
    {
        get { return _friendlyName; }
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

    public bool LowpassApplicable
    {
        get { return false; }
    }

    public override int GetHashCode()
    {
        // Hashing the constant name gives every instance the same hash code.
        return GetMeasurementName.GetHashCode();
    }

    public Type[] GetDependances
    {
        // Null, not an empty array, means there are no dependencies.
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
