/*
 * Keeps one ChannelStore per integer key, each wrapping a MeasurementModBase, and a list of
 * registered crossing points. The constructor seeds a key for each device channel, AddMeasurement
 * creates further keys on demand, and the bulk calls (FlushAll, ApplyToAll, FinishAll, ClearAll)
 * forward to the module of every stored key. Access to the dictionary is serialized by locking on
 * the dictionary itself. Single-key lookups go through GetModStore and GetMod, which return null
 * for an absent key.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System;

partial class MeasurementStore
{
    partial class ChannelStore
    {
        private MeasurementModBase modifcation;

        public MeasurementModBase Store
        {
            get { return modifcation; }
        }
    }

    readonly CaptureWindow2 modelAdapters;
    /// <summary>
    /// Seeded entries are keyed by channel number and later entries by measurementIndex, so both
    /// share one key space: measurement index 2 and channel 2 reach the same store. The dictionary
    /// is also the lock object for all store access.
    /// </summary>
    readonly Dictionary<int, ChannelStore> modifiedResults = new Dictionary<int, ChannelStore>();
    /// <summary>
    /// Cleared by ClearAll under the dictionary lock.
    /// </summary>
    ArrayList crossingPoints = new ArrayList();

    /// <summary>
    /// Seeds keys 0 to NumChannels-1, each created with defaulStatSize; four channels give keys 0
    /// to 3 before any measurement is added.
    /// </summary>
    public MeasurementStore(CaptureWindow2 deviceModelAdapters, int defaulStatSize)
    {
        lock (modifiedResults)
        {
            modelAdapters = deviceModelAdapters;
            int numChannels = DeviceAdapters.a().NumChannels;
            for (int channel = 0; channel < numChannels; channel++)
            {
                modifiedResults.Add(channel, new ChannelStore(defaulStatSize));
            }
        }
    }

    public CaptureWindow2 DeviceAdapters
    {
        get { return modelAdapters; }
    }

    private ChannelStore GetModStore(int channel)
    {
        lock (modifiedResults)
        {
            ChannelStore modStore = null;
            // TryGetValue sets modStore to null when the key is absent, so callers must check the
            // result.
            modifiedResults.TryGetValue(channel, out modStore);
            return modStore;
        }
    }
    private MeasurementModBase GetMod(int channel)
    {
        ChannelStore modStore = this.GetModStore(channel);
        if (modStore == null) { return null; }
        return modStore.Store;
    }

    /// <summary>
    /// Only the first call for a key adds a store and writes the log line, and that store gets a
    /// size of 20 rather than the constructor's size. Later calls for the same key do nothing.
    /// </summary>
    private void CreateNewPacketModStore(int measurementIndex)
    {
        lock (modifiedResults)
        {
            if (!modifiedResults.ContainsKey(measurementIndex))
            {
                modifiedResults.Add(measurementIndex, new ChannelStore(20));
                TraceLevel level = TraceLevel.Info;
                string message = "Created Measurement Store Channal on Channel Index " + measurementIndex;
                Log.Write(level, message);
            }
        }
    }

    public void AddMeasurement(int measurementIndex, int channel, float frequency, float duration, float min, float max)
    {
        // Must run before GetMod so that the key exists; the lock is released between the two
        // calls.
        CreateNewPacketModStore(measurementIndex);
        MeasurementModBase mod = GetMod(measurementIndex);
        mod.Add(channel, frequency, duration, min, max);
    }

    public void AddSample(int channel, int measurementIndex, int resultCount, int packetCount)
    {
        Add(channel, measurementIndex, resultCount);
        CreateNewPacketModStore(packetCount);
    }

    public void AddSampleFromPoint(Measurement resultSet)
    {
        Add(resultSet.GetHashCode(), resultSet.PacketCount, resultSet.ResultCount);
    }

    public void SetChannelLimit(int measurementIndex, int limit)
    {
        MeasurementModBase mod = GetMod(measurementIndex);
        if (mod != null)
        {
            mod.SetLimit(limit);
        }
    }

    public void FlushAll()
    {
        lock (modifiedResults)
        {
            foreach (ChannelStore modStore in modifiedResults.Values)
            {
                modStore.Store.ForceFFTCalculation();
            }
        }
    }

    public void ApplyToAll(int length)
    {
        lock (modifiedResults)
        {
            foreach (ChannelStore modStore in modifiedResults.Values)
            {
                modStore.Store.UpdateFFT(length);
            }
        }
    }

    public void FinishAll()
    {
        lock (modifiedResults)
        {
            foreach (ChannelStore modStore in modifiedResults.Values)
            {
                modStore.Store.EvaluateBuffer();
            }
        }
    }

    public float[] GetValues(int nextIndex, int measurementIndex)
    {
        return GetMod(measurementIndex).GetValues(nextIndex);
    }

    public int GetCount(int position, int channel)
    {

        MeasurementModBase mod = GetMod(channel);
        // An unknown key gives 0 instead of a failure.
        if (mod == null) { return 0; }

        return mod.GetPacketPosition(position);
    }

    public void ClearAll()
    {
        lock (modifiedResults)
        {
            foreach (ChannelStore modStore in modifiedResults.Values)
            {
                modStore.Store.Clear();
            }

            crossingPoints.Clear();
        }
    }


    public void FinishChannel(int channel, int measurementIndex)
    {
        MeasurementModBase module;

        module = GetMod(measurementIndex);

        if (module != null)
        {
            MeasurementPackets packet = module.GetPacket(channel);
            if (packet != null)
            {
                packet.ClearAllFiles();
            }
        }
    }

    /// <summary>
    /// Clears every module and the crossing points first, then forces the FFT calculation on the
    /// emptied modules.
    /// </summary>
    public void Reset()
    {
        this.ClearAll();
        FlushAll();
    }

    /// <summary>
    /// Returns the already registered entry that matches newReadings under ==; otherwise it appends
    /// newReadings and returns it. The list is read without the dictionary lock. If enumeration
    /// throws, the failure is logged and newReadings is appended anyway.
    /// </summary>
    public CrossingPoints RegisterCrossingPoint(CrossingPoints newReadings)
    {
        CrossingPoints result;

        try
        {
            foreach (CrossingPoints cp in crossingPoints)
            {
                if (cp == newReadings)
                {
                    result = cp;

                    return result;
                }
            }
        }
        catch (Exception)
        {
            // Non-critical, the program shall continue

            Log.Write(TraceLevel.Info, "The crossing point store is broken, non critical");
        }

        crossingPoints.Add(newReadings);

        result = newReadings;

        return result;
    }
}
