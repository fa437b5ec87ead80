/*
 * Describes a digital measurement named MeasurementBurnVoltagePeak whose available scopes and
 * complete-cycle requirement are forwarded from a private MaximumMeasurement. Its display name is
 * read once in the constructor through AppConfig.GetString, keyed by the internal name. It takes
 * no threshold or lowpass and returns null for its dependencies.
 */
using System;
using Velbebex.GarraRio.ProcessingBlocks.Measurements;

class BurnVoltagePeakMeasurement : MeasurementBase
{
    private readonly Guid _guid = new Guid("{C29787B4-23DF-4c4a-A844-C0BE2B57FA67}");
    private readonly string _friendlyName;
    /// <summary>
    /// Used only to forward AvailableMeasurementScopes and RequireCompleteCycles, which resolve to
    /// WholeTrace | BetweenMarkers and false.
    /// </summary>
    private readonly MaximumMeasurement _measurementMaximum = new MaximumMeasurement();

    public BurnVoltagePeakMeasurement()
    {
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
        get { return _guid; }
    }
    public MeasurementScope AvailableMeasurementScopes
    {
        get { return _measurementMaximum.AvailableMeasurementScopes; }
    }
    public bool RequireCompleteCycles
    {
        get { return _measurementMaximum.RequireCompleteCycles; }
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
        // The hash depends only on the constant name, so every instance of this class hashes
        // alike.
        return GetMeasurementName.GetHashCode();
    }

    public Type[] GetDependances
    {
        get { return null; }
    }

    public string GetMeasurementName
    {
        get
        {
            return "MeasurementBurnVoltagePeak";
        }
    }

    public MeasurementKind MeasurementType
    {
        get { return MeasurementKind.Digital; }
    }
}
