/*
 * Describes the digital maximum measurement, which has a constant internal name and a display name
 * looked up once through AppConfig.GetString with that name as key. It can run over the whole
 * trace or between markers and does not need complete cycles. It takes no threshold or lowpass,
 * and it returns null rather than an empty array for its dependencies.
 */
using System;
using System.ComponentModel;
using Velbebex.GarraRio.ProcessingBlocks.Measurements;

class MaximumMeasurement : MeasurementBase
{
    private readonly Guid _guid = new Guid("{FFFBDEA4-361D-4776-A529-6335D9B4FCED}");
    private readonly string _friendlyName;

    public MaximumMeasurement()
    {
        _friendlyName = AppConfig.GetString(GetMeasurementName);
    }

    public string GetMeasurementName
    {
        get
        {
            return "MeasurementMaximum";
        }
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
        get { return _guid; }
    }
    public MeasurementScope AvailableMeasurementScopes
    {
        get { return GetDefaultScopes(); }
    }

    /// <summary>
    /// This is static so the scope set is available without an instance, and
    /// AvailableMeasurementScopes returns the same value.
    /// </summary>
    public static MeasurementScope GetDefaultScopes()
    {
        return MeasurementScope.WholeTrace | MeasurementScope.BetweenMarkers;
    }

    /// <summary>
    /// Browsable(false) hides this property from property grids.
    /// </summary>
    [Browsable(false)]
    public bool RequireCompleteCycles
    {
        get { return false; }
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
        return GetMeasurementName.GetHashCode();
    }

    public Type[] GetDependances
    {
        get { return null; }
    }

    public MeasurementKind MeasurementType
    {
        get { return MeasurementKind.Digital; }
    }
}
