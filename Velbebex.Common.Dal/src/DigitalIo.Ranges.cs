/*
 * Answers a digital I/O line's choices and limits from the device features for that line's index,
 * and swaps in the device's controller when the device changes.
 */
using System.Collections.Generic;
using Velbebex.Common.Dal.Settings;

internal partial class DigitalIo
{
    /// <summary>
    /// The device's controller for the line, or one of this model's own when the device has none.
    /// </summary>
    private DigitalIoController ResolveController()
    {
        // When the device has no controller, a fresh one is made on every call, so settings
        // written to it are lost at the next resolve.
        DigitalIoController controller = device.Device == null ? null : device.Device.DigitalIoController(index);
        return controller ?? new DigitalIoController();
    }

    public IEnumerable<DigitalIoDirection> AvailableDirections
    {
        get
        {
            FeatureSet features = getFeatures();
            IFeatureHandle<DigitalIoDirection> feature = features == null ? null : features.Find(FeatureId.a(71, index)) as IFeatureHandle<DigitalIoDirection>;
            // Missing features, or a feature of another type, give an empty list.
            return feature == null ? new List<DigitalIoDirection>() : feature.QueryList(device);
        }
    }

    public ValueRange<int> OutputRange
    {
        get { return QueryRange(72); }
    }

    public ValueRange<int> PwmDutyCycleRange
    {
        get { return QueryRange(73); }
    }

    private ValueRange<int> QueryRange(int number)
    {
        FeatureSet features = getFeatures();
        IComparableFeature<int> feature = features == null ? null : features.Find(FeatureId.a(number, index)) as IComparableFeature<int>;
        // Unlike AvailableDirections, this returns null rather than an empty value when the
        // feature is absent.
        return feature == null ? null : feature.QueryRange(device);
    }

    public void NotifyDeviceChanged()
    {
        // Replaced first because WriteDirection then reads the direction from the new controller.
        settings = ResolveController();
        WriteDirection(settings.Direction, true);
    }
}
