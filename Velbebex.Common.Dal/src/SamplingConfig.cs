/*
 * Sampling settings held for one device model. The public Configure methods and the
 * UseProgressiveBlockMode setter do not store values; they hand them to the model's feature set.
 * The fields change when the ISamplingConfigSetter methods run, each under the model's Lock and
 * each reporting whether the value changed. Rapid use is the exception and is stored directly.
 * Derived reads such as NumSamplesRange, IsUsingEts and UseRapidCapture combine these fields with
 * the trigger mode, and Clone copies the stored fields into an instance bound to another model.
 */
using Velbebex.Common.Dal;

public partial class SamplingConfig : ISamplingConfig, ISamplingConfigSetter
{
    public class SamplingStateHolder
    {
        public SamplingStateHolder() {}
    }
    
    private readonly IDeviceModel deviceModel;

    private int currentNumSamples;

    private bool useProgressiveBlockMode;

    private int currentEtsInterleave;

    private int currentEtsCycles;

    private bool useRapidCapture;

    private bool canUseProgressiveBlockMode;

    public SamplingConfig(IDeviceModel parent)
    {
        deviceModel = parent;

        // The copy constructor does not call bnq(); it copies bff instead.
        bnq();
    }

    private SamplingConfig(SamplingConfig copyFrom, IDeviceModel newParent)
    {
        deviceModel = newParent;
        // Fields are copied under the new parent's lock.
        lock (deviceModel.Lock) {
            bff = copyFrom.bff;
            currentNumSamples = copyFrom.currentNumSamples;
            useProgressiveBlockMode = copyFrom.useProgressiveBlockMode;
            currentEtsInterleave = copyFrom.currentEtsInterleave;
            currentEtsCycles = copyFrom.currentEtsCycles;
            useRapidCapture = copyFrom.useRapidCapture;
            canUseProgressiveBlockMode = copyFrom.canUseProgressiveBlockMode;
        }
    }

    /// <summary>
    /// A value equal to currentNumSamples is dropped unless force is set. With 1000 stored, a
    /// request for 1000 sends nothing, while a request for 2000 goes to the feature set. With no
    /// feature set the method returns quietly and leaves the field unchanged.
    /// </summary>
    private void RequestNumSamples(int value, bool force)
    {
        if (value != currentNumSamples || force) {
            FeatureSet features = GetFeatures();
            if (features == null) {
                return;
            }
            features.a<int>(FeatureId.a(3), deviceModel, value);
        }
    }

    /// <summary>
    /// Follows the same pattern as RequestNumSamples, for the ETS cycle count.
    /// </summary>
    private void RequestEtsCycles(int value, bool force)
    {
        if (currentEtsCycles != value || force) {
            FeatureSet features = GetFeatures();
            if (features == null) {
                return;
            }
            features.a<int>(FeatureId.a(32), deviceModel, value);
        }
    }

    /// <summary>
    /// Follows the same pattern, for progressive block mode.
    /// </summary>
    private void RequestProgressiveBlockMode(bool value, bool force)
    {
        if (useProgressiveBlockMode != value || force) {
            FeatureSet features = GetFeatures();
            if (features == null) {
                return;
            }
            features.a<bool>(FeatureId.a(10), deviceModel, value);
        }
    }

    private void ApplyUseRapid(bool value, bool force)
    {
        // Stored straight away under the lock, unlike the values that are sent through the feature
        // set.
        lock (deviceModel.Lock) {
            useRapidCapture = value;
        }
    }

    private FeatureSet GetFeatures()
    {
        return deviceModel.GetFeatures();
    }


    public ValueRange<int> NumSamplesRange {
        get {
            // Progressive mode switches the reported limits to the progressive range.
            if (UseProgressiveBlockMode) {
                return ProgressiveNumSamplesRange;
            }
            return BlockNumSamplesRange;
        }
    }

    public bool CanUseProgressiveBlockMode {
        set {
            lock (deviceModel.Lock) {
                canUseProgressiveBlockMode = value;
            }
        }
    }

    public int CurrentNumSamples {
        get {
            return currentNumSamples;
        }
    }

    public bool IsUsingEts {
        get {
            // ETS counts only when the trigger mode is Ets and the interleave is above 1; an
            // interleave of 1 in Ets mode gives false.
            return deviceModel.TriggerConfig.CurrentMode == TriggerMode.Ets && currentEtsInterleave > 1;
        }
    }

    public int CurrentEtsInterleave {
        get {
            return currentEtsInterleave;
        }
    }

    public int CurrentEtsCycles {
        get {
            return currentEtsCycles;
        }
    }


    public bool UseProgressiveBlockMode {
        get {
            return useProgressiveBlockMode;
        }
        set {
            // The value goes through the feature set, so the getter changes only once
            // SetUseProgressiveBlockMode stores it.
            RequestProgressiveBlockMode(value, false);
        }
    }

    public bool UseRapidCapture {
        get {
            // True when rapid was configured or the trigger mode is Rapid, and in either case only
            // if a() also holds.
            return (useRapidCapture || deviceModel.TriggerConfig.CurrentMode == TriggerMode.Rapid) && a();
        }
    }

    public void ConfigureNumSamples(int numSamples)
    {
        // Passing force as false turns a repeat of the current value into a no-op.
        RequestNumSamples(numSamples, false);
    }

    public void ConfigureEtsCycles(int numCycles)
    {
        RequestEtsCycles(numCycles, false);
    }

    public void ConfigureUseRapid(bool useRapid)
    {
        ApplyUseRapid(useRapid, false);
    }

    public ISamplingConfig Clone(IDeviceModel newParent)
    {
        return new SamplingConfig(this, newParent);
    }

    bool ISamplingConfigSetter.SetNumSamples(int numSamples)
    {
        // Reports only a real change: setting 1000 and then 2000 returns true, and setting 2000
        // again returns false.
        lock (deviceModel.Lock) {
            if (currentNumSamples != numSamples) {
                currentNumSamples = numSamples;
                return true;
            }
            return false;
        }
    }

    bool ISamplingConfigSetter.SetEtsInterleave(int interleave)
    {
        bool changed = false;
        // The result is decided inside the lock and returned after the lock is released;
        // SetEtsCycles and SetUseProgressiveBlockMode follow the same pattern.
        lock (deviceModel.Lock) {
            if (currentEtsInterleave != interleave) {
                currentEtsInterleave = interleave;
                changed = true;
            }
        }
        return changed;
    }

    bool ISamplingConfigSetter.SetEtsCycles(int cycles)
    {
        bool changed = false;
        lock (deviceModel.Lock) {
            if (currentEtsCycles != cycles) {
                currentEtsCycles = cycles;
                changed = true;
            }
        }
        return changed;
    }

    bool ISamplingConfigSetter.SetUseProgressiveBlockMode(bool useProgressive)
    {
        bool changed = false;
        lock (deviceModel.Lock) {
            if (useProgressiveBlockMode != useProgressive) {
                useProgressiveBlockMode = useProgressive;
                changed = true;
            }
        }
        return changed;
    }
}
