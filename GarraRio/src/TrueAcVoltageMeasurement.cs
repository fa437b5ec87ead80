/*
 * Describes the true AC voltage measurement as an RMS measurement. It carries a fixed name key, a
 * display name looked up from that key in AppConfig once at construction, a fixed Guid, and the
 * scopes over which it can be measured.
 */
using System;
using System.ComponentModel;
using Velbebex.GarraRio.ProcessingBlocks.Measurements;

/// <summary>
/// The true AC voltage measurement.
/// </summary>
internal class TrueAcVoltageMeasurement : MeasurementBase
{
    readonly string friendlyName;
    readonly Guid guid = new Guid("{641A4FEE-5CCF-4d2e-A275-2C56F0A19182}");

    /// <summary>
    /// Constructor
    /// </summary>
    public TrueAcVoltageMeasurement()
    {
        // Resolved only once here, so later changes to the configured text do not reach this
        // instance.
        friendlyName = AppConfig.GetString(GetMeasurementName);
    }

    #region IMeasurementModule Members

    public string GetMeasurementName
    {
        get { return "MeasurementTrueACVoltage"; }
    }

    public string Name
    {
        get { return GetMeasurementName; }
    }

    public string FriendlyName
    {
        get { return friendlyName; }
    }

    public Guid Guid
    {
        get { return guid; }
    }

    public MeasurementScope AvailableMeasurementScopes
    {
        get { return GetMeasurementScopes(); }
    }

    public static MeasurementScope GetMeasurementScopes()
    {
        // Combines five scope flags; AvailableMeasurementScopes reports this same set.
        return MeasurementScope.WholeTrace |
               MeasurementScope.BetweenMarkers |
               MeasurementScope.Marker1 |
               MeasurementScope.Marker2 |
               MeasurementScope.AtTrigger;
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

    /// <summary>
    /// Based only on the fixed name, so every instance yields the same hash.
    /// </summary>
    public override int GetHashCode()
    {
        return GetMeasurementName.GetHashCode();
    }

    public Type[] GetDependances { get { return null; } }

    public MeasurementKind MeasurementType
    {
        get { return MeasurementKind.RMS; }
    }

    #endregion
}
