/*
 * Models one digital I/O line of a device, backed by a DigitalIoController from ResolveController.
 * The public property setters do not change that controller: WriteDirection, WriteOutputValue and
 * WritePwmDutyCycle only pass a differing value on to the device's feature set. The stored value
 * changes only through the IDigitalIoSetter methods, which update it under device.Lock, raise
 * PropertyChanged and report whether anything changed. A getter therefore keeps returning the old
 * value until that setter path runs.
 */
using System;
using System.ComponentModel;
using Velbebex.Common.Dal.Settings;

internal partial class DigitalIo : IDigitalIo, IDigitalIoSetter, INotifyPropertyChanged
{
    private readonly int index;
    private readonly IDeviceModel device;
    private DigitalIoController settings;
    private FeatureSet getFeatures()
    {
        return device.GetFeatures();
    }
    public DigitalIo(int index, IDeviceModel parent)
    {
        this.index = index;
        device = parent;
        settings = ResolveController();
    }
    /// <summary>
    /// Clone uses this constructor: the controller is resolved for the new parent under its lock.
    /// The four values are copied from the source only when that controller is not the new device's
    /// own controller for this index.
    /// </summary>
    private DigitalIo(DigitalIo copyFrom, IDeviceModel newParent)
    {
        device = newParent;
        index = copyFrom.index;
        lock (device.Lock)
        {
            settings = ResolveController();
            if (settings != device.Device.DigitalIoController(index))
            {
                settings.Direction = copyFrom.Direction;
                settings.OutputValue = copyFrom.OutputValue;
                settings.PwmDutyCycle = copyFrom.PwmDutyCycle;
                settings.PwmPeriod = copyFrom.PwmPeriod;
            }
        }
    }
    public bool Available
    {
        get
        {
            int v = device.NumChannels - device.DigitalIoConfigs.Count;
            return Direction != DigitalIoDirection.In || !device.ChannelConfig(v + index).Enabled;
        }
    }
    public DigitalIoDirection Direction { get { return settings.Direction; } set { WriteDirection(value, false); } }
    public int OutputValue { get { return settings.OutputValue; } set { WriteOutputValue(value, false); } }
    public int PwmDutyCycle { get { return settings.PwmDutyCycle; } set { WritePwmDutyCycle(value, false); } }
    public int Index { get { return index; } }
    public event EventHandler Notify;
    public IDigitalIo Clone(IDeviceModel newParent)
    {
        return new DigitalIo(this, newParent);
    }
    private void WriteDirection(DigitalIoDirection newValue, bool forceWriteToDevice)
    {
        FeatureSet features = getFeatures();
        if (features != null)
        {
            // Every property setter passes false for forceWriteToDevice, so an unchanged value
            // sends nothing to the device.
            if (settings.Direction != newValue || forceWriteToDevice)
            {
                features.a<DigitalIoDirection>(FeatureId.a(71, index), device, newValue);
            }
        }
    }
    private void WriteOutputValue(int newValue, bool forceWriteToDevice)
    {
        FeatureSet features = getFeatures();
        if (features != null)
        {
            if (settings.OutputValue != newValue || forceWriteToDevice)
            {
                features.a<int>(FeatureId.a(72, index), device, newValue);
            }
        }
    }
    private void WritePwmDutyCycle(int newValue, bool forceWriteToDevice)
    {
        FeatureSet features = getFeatures();
        if (features != null)
        {
            if (settings.PwmDutyCycle != newValue || forceWriteToDevice)
            {
                features.a<int>(FeatureId.a(73, index), device, newValue);
            }
        }
    }
    bool IDigitalIoSetter.SetDirection(DigitalIoDirection newValue)
    {
        // The comparison runs outside the lock, which guards only the write, and PropertyChanged
        // is raised after the lock is released.
        if (settings.Direction != newValue)
        {
            lock (device.Lock)
            {
                settings.Direction = newValue;
            }
            notifyPropertyChanged("Direction");
            return true;
        }
        return false;
    }
    bool IDigitalIoSetter.SetOutputValue(int newValue)
    {
        if (settings.OutputValue != newValue)
        {
            lock (device.Lock)
            {
                settings.OutputValue = newValue;
            }
            notifyPropertyChanged("OutputValue");
            return true;
        }
        return false;
    }
    bool IDigitalIoSetter.SetDutyCycle(int newValue)
    {
        if (settings.PwmDutyCycle != newValue)
        {
            lock (device.Lock)
            {
                settings.PwmDutyCycle = newValue;
            }
            notifyPropertyChanged("PwmDutyCycle");
            return true;
        }
        return false;
    }
    private void notifyPropertyChanged(string name)
    {
        PropertyChangedEventHandler handler = PropertyChanged;
        if (handler != null)
        {
            handler(this, new PropertyChangedEventArgs(name));
        }
    }
    public event PropertyChangedEventHandler PropertyChanged;
}
