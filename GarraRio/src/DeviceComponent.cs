/// <summary>
/// A part of a window's device-model adapters that follows the device model while attached.
/// </summary>
internal interface DeviceComponent
{
    bool IsAttached { get; }

    void AttachToDeviceModel();

    void DetachFromDeviceModel();
}
