/*
 * Describes three waveform measurements (area under the waveform, minimum/maximum voltage and
 * overshoot) and builds value histograms for measurements. Each descriptor derives from
 * MeasurementBase, reads its display name from AppConfig using its fixed measurement name as the
 * key, and reports a fixed Guid, its allowed scopes and the Waveform kind. HistogramCollection
 * creates one Histogram per added Measurement, all sharing one MeasurementStore and one bin count.
 * AccumulateAll has each histogram read its values from the store, find their range with a native
 * min/max call, and add them into bins, so histograms must be added before accumulating.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Drawing.Imaging;
using Velbebex.Common.Interfaces;
using Velbebex.GarraRio.ProcessingBlocks.Measurements;


#region AreaUnderWaveformMeasurement

/// <summary>
/// Area is computed only between markers and needs complete cycles; it has no threshold, lowpass or
/// dependency options.
/// </summary>
internal class AreaUnderWaveformMeasurement : MeasurementBase
{
    readonly string friendlyName;

    public AreaUnderWaveformMeasurement()
    {
        // Looked up once at construction, so FriendlyName keeps whatever AppConfig returned at
        // that moment.
        friendlyName = AppConfig.GetString(GetMeasurementName);
    }

    #region IMeasurementScriptRecord Members

    public string Name { get { return GetMeasurementName; } }

    public string FriendlyName { get { return friendlyName; } }

    /// <summary>
    /// A new Guid is parsed from the same constant on every read, so the value is equal across
    /// calls and instances.
    /// </summary>
    public Guid Guid { get { return new Guid("{CDB6B2CF-254F-44cd-8016-40389ADCFDD1}"); } }

    public MeasurementScope AvailableMeasurementScopes
    {
        get
        {
            return GetDefaultScopes();
        }
    }

    /// <summary>
    /// Static so callers can learn the area scope without creating an instance.
    /// </summary>
    public static MeasurementScope GetDefaultScopes()
    {
        return MeasurementScope.BetweenMarkers;
    }

    public bool RequireCompleteCycles
    {
        get { return true; }
    }

    #endregion IMeasurementScriptRecord Members

    #region Other script record members

    public bool ThresholdApplicable
    {
        get { return false; }
    }

    public string GetMeasurementName
    {
        get { return "MeasurementAreaUnderWaveForm"; }
    }

    #endregion Other script record members


    /// <summary>
    /// Hashing the constant name gives every instance of this class the same hash code.
    /// </summary>
    public override int GetHashCode()
    {
        return GetMeasurementName.GetHashCode();
    }


    public bool LowpassApplicable
    {
        get { return false; }
    }
    #region IDependSchemaScriptInterface Members

    public Type[] GetDependances
    {
        // Null here means no dependency types, whereas the overshoot measurement returns one.
        get { return null; }
    }

    #endregion
    public MeasurementKind MeasurementType
    {
        get
        {
            return MeasurementKind.Waveform;
        }
    }
}


#endregion



#region MinMaxVoltageMeasurement

internal class MinMaxVoltageMeasurement : MeasurementBase
{
    readonly string friendlyName;

    public MinMaxVoltageMeasurement()
    {
        friendlyName = AppConfig.GetString(GetMeasurementName);
    }

    #region IMeasurementScriptRecord Members

    public string Name { get { return GetMeasurementName; } }

    public string FriendlyName { get { return friendlyName; } }

    public Guid Guid { get { return new Guid("{EA1CA8EE-6A2C-44fa-BC6A-1D0F98FF88DA}"); } }

    public MeasurementScope AvailableMeasurementScopes
    {
        get
        {
            return GetAllScopes();
        }
    }

    /// <summary>
    /// The five scope flags are combined with bitwise OR, so callers test membership by masking
    /// with a single flag.
    /// </summary>
    public static MeasurementScope GetAllScopes()
    {
        return (MeasurementScope.WholeTrace | MeasurementScope.BetweenMarkers | MeasurementScope.Marker1 |
            MeasurementScope.Marker2 | MeasurementScope.AtTrigger);
    }

    public bool RequireCompleteCycles
    {
        get { return true; }
    }

    #endregion IMeasurementScriptRecord Members

    #region Other script record members

    public bool ThresholdApplicable
    {
        get { return false; }
    }

    public string GetMeasurementName
    {
        get { return "MeasurementMinMaxVoltage"; }
    }

    #endregion Other script record members


    public override int GetHashCode()
    {
        return GetMeasurementName.GetHashCode();
    }


    public bool LowpassApplicable
    {
        get { return false; }
    }
    #region IDependSchemaScriptInterface Members

    public Type[] GetDependances
    {
        get { return null; }
    }

    #endregion
    public MeasurementKind MeasurementType
    {
        get
        {
            return MeasurementKind.Waveform;
        }
    }
}


#endregion



#region HistogramCollection

/// <summary>
/// Owns a list of histograms that all use the same bin count and read from the same store.
/// </summary>
internal class HistogramCollection
{
    private MeasurementStore measurementStore;
    private int histogramSize;
    /// <summary>
    /// Filled only through AddHistogram, in call order; adding the same measurement twice creates
    /// two independent histograms.
    /// </summary>
    List<Histogram> histograms = new List<Histogram>();

    public HistogramCollection(int histogramSize, MeasurementStore measurementStore)
    {
        this.histogramSize = histogramSize;
        this.measurementStore = measurementStore;
    }

    public void AddHistogram(Measurement measurement)
    {
        histograms.Add(new Histogram(measurement, measurementStore, histogramSize));
    }

    /// <summary>
    /// Each histogram reads fresh data from the store, so all of them reflect the store's contents
    /// at the time of this call.
    /// </summary>
    public void AccumulateAll()
    {
        foreach (Histogram histogram in histograms)
        {
            histogram.Accumulate();
        }
    }
}

#endregion



#region Histogram

/// <summary>
/// Holds bins for one measurement's values, together with the min and max of the data last
/// accumulated.
/// </summary>
internal class Histogram
{
    private MeasurementStore measurementStore;
    private Measurement processedMeasuremeents;
    private float[] histogramData;

    private float minVoltage;
    private float maxVoltage;

    public Histogram(Measurement process, MeasurementStore measurementCentralStore, int size)
    {
        processedMeasuremeents = process;
        SetBins(new float[size]);
        // -1 is what GetMinimum and GetMaximum return until an accumulation finds data.
        minVoltage = maxVoltage = -1;
        measurementStore = measurementCentralStore;
    }

    private unsafe void BuildMinMaxArray(float[] data)
    {
        float low, high;
        // Pinning the array keeps its address fixed while the native call reads it through the
        // pointer.
        fixed (float* ptargetAddress = data)
        {
            ipp.sp.Velbebex_ippsMinMax_32f(ptargetAddress, data.Length, &low, &high);
            minVoltage = low;
            maxVoltage = high;
        }

    }

    private float CalculateDelta()
    {
        // Bin width is the data range split evenly over the bins, e.g. min -2, max 6 and 4 bins
        // give width 2, so 1.5 falls in bin 1. The size passed to the constructor must be at least
        // 1, because with zero bins the clamp below yields index -1.
        return (maxVoltage - minVoltage) / histogramData.Length;
    }


    private void CalculateHistogram()
    {
        // The measurement's scope, cast to its integer value, and its trace index together select
        // which stored values are read.
        float[] data = measurementStore.GetValues((int)processedMeasuremeents.MeasurementScope, processedMeasuremeents.TraceIndex);
        // With no stored values, the bins and the previous min and max are left untouched.
        if (data == null)
            return;

        this.BuildMinMaxArray(data);
        var delta = CalculateDelta();

        foreach (float currentValue in data)
        {
            var value = (float)currentValue;
            // Bin index is the value's offset from the minimum divided by the bin width, rounded
            // down. With min 0, max 10 and 10 bins, delta is 1 and 9.6 maps to bin 9, while 10 maps
            // to bin 10, which the next line clamps to 9. When every value is equal, delta is 0 and
            // all values go to bin 0.
            var index = delta > 0 ? System.Convert.ToInt32(Math.Floor((value - minVoltage) / delta)) : 0;
            // The maximum itself maps to index Length, so the clamp is needed to avoid an
            // IndexOutOfRangeException on the top bin.
            index = Math.Min(index, histogramData.Length - 1);

            // Each bin adds up the values that fall in it rather than counting them, and nothing
            // clears the bins first, so repeated calls keep adding to the earlier totals.
            histogramData[index] += value;
        }

    }

    /// <summary>
    /// Min and max are recomputed from the current data on every call, while the bins carry over
    /// from earlier calls.
    /// </summary>
    public void Accumulate()
    {
        CalculateHistogram();
    }

    public float GetMinimum()
    {
        return minVoltage;
    }

    public void SetMinimum(float value)
    {
        minVoltage = value;
    }

    public float GetMaximum()
    {
        return maxVoltage;
    }

    public void SetMaximum(float value)
    {
        maxVoltage = value;
    }

    public float[] GetBins()
    {
        return histogramData;
    }

    /// <summary>
    /// Replacing the array also changes the bin count used by the next accumulation, since the
    /// width is derived from its length.
    /// </summary>
    public void SetBins(float[] value)
    {
        histogramData = value;
    }


}

#endregion



#region OvershootMeasurement

internal class OvershootMeasurement : MeasurementBase
{
    private readonly string friendlyName;

    /// <summary>
    /// Parsed once per instance and stored, so each read returns the same value.
    /// </summary>
    private readonly Guid guid = new Guid("961FA23A-57C2-4eeb-BA04-7482FEE39D1D");

    private MeasurementDependency measurementHarmonicWindowsPrefix = new MeasurementDependency();

    public OvershootMeasurement()
    {
        friendlyName = AppConfig.GetString(GetMeasurementName);
    }

    #region IMeasurementScriptRecord Members

    public string GetMeasurementName
    {
        get { return "MeasurementOvershoot"; }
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
        get { return GetAllScopes(); }
    }

    public static MeasurementScope GetAllScopes()
    {
        return (MeasurementScope.WholeTrace | MeasurementScope.BetweenMarkers
            | MeasurementScope.Marker1 | MeasurementScope.Marker2 | MeasurementScope.AtTrigger);
    }

    public bool RequireCompleteCycles
    {
        get { return true; }
    }

    #endregion IMeasurementScriptRecord Members

    public bool ThresholdApplicable
    {
        get { return false; }
    }

    public bool LowpassApplicable
    {
        // Unlike the other two descriptors here, overshoot allows a lowpass filter.
        get { return true; }
    }

    public override int GetHashCode()
    {
        return GetMeasurementName.GetHashCode();
    }

    #region IDependSchemaScriptInterface Members

    public Type[] GetDependances
    {
        // Declares MeasurementDependency as the one type this measurement depends on.
        get { return (new[] { typeof(MeasurementDependency) }); }
    }

    #endregion IDependSchemaScriptInterface Members

    public MeasurementKind MeasurementType
    {
        get
        {
            return MeasurementKind.Waveform;
        }
    }
}


#endregion
