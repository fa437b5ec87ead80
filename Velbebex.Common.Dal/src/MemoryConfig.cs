/*
 * Memory settings held for one device model: the current segment, a maximum element count and a
 * scratch flag, each written under the model's Lock. Scratch use and rapid-capture support are
 * worked out on every read from the model's trigger mode and feature set, and Clone copies the
 * stored fields into an instance bound to another model.
 */
using System;
using Velbebex.Common.Dal;

public partial class MemoryConfig : IMemoryConfig
{
    private Action<ushort> onNotify;

    private readonly IDeviceModel deviceModel;

    private ushort currentSegment;

    private ushort maxElements;

    private bool useScratch;

    public MemoryConfig(IDeviceModel parent)
    {
        deviceModel = parent;
    }


    private MemoryConfig(MemoryConfig copyFrom, IDeviceModel newParent)
    {
        deviceModel = newParent;

        // Copies under the new parent's lock, not the source's.
        lock (deviceModel.Lock)
        {
            currentSegment = copyFrom.currentSegment;
            maxElements = copyFrom.maxElements;
            useScratch = copyFrom.useScratch;
        }
    }

    public bool UseScratch
    {
        get
        {
            // The stored flag counts only outside the Single and Rapid trigger modes; a stored
            // true with mode Rapid reads as false.
            return deviceModel.TriggerConfig.CurrentMode != TriggerMode.Single && deviceModel.TriggerConfig.CurrentMode != TriggerMode.Rapid && useScratch;
        }
        set
        {
            lock (deviceModel.Lock) {
                useScratch = value;
            }
        }
    }

    public bool CanRapidCapture
    {
        get
        {
            FeatureSet _Features = deviceModel.GetFeatures();
            // False when the model returns no feature set.
            return (_Features != null && _Features.a(FeatureId.a(67)));

        }
    }

    public ushort CurrentSegment
    {
        get
        {
            return currentSegment;
        }
        set
        {
            lock (deviceModel.Lock) {
                currentSegment = value;
            }
        }
    }
    public ushort MaxElements
    {
        get
        {
            return maxElements;
        }
    }

    public IMemoryConfig Clone(IDeviceModel settings)
    {
        return new MemoryConfig(this, settings);
    }
}
