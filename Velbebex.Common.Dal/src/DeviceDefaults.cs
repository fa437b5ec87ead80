using System.Collections.Generic;
using Velbebex.Common.Dal;
using Velbebex.Common.DalDefinitions;

/// <summary>
/// A device's default setting values by feature id. A value set for index 0 stands for every index
/// that has none of its own.
/// </summary>
public class DeviceDefaults : IFeatureBag<object>
{
    private readonly Dictionary<FeatureId, object> values = new Dictionary<FeatureId, object>();

    public DeviceDefaults()
    {
        Initialise();
    }

    /// <summary>
    /// Loads the values every device starts from.
    /// </summary>
    protected void Initialise()
    {
        values.Clear();
        SetValue(3, 1000);
        SetValue(10, false);
        SetValue(17, Coupling.Dc1MOhm);
        SetValue(21, new TriggerSource(0));
        SetValue(25, TriggerMode.None);
        SetValue(26, 0f);
        SetValue(35, TriggerThresholdMode.Level);
        SetValue(38, 0f);
        SetValue(40, TriggerThresholdDirection.Rising);
        SetValue(80, true);
        SetValue(82, LogicAnalyserTriggerDirection.DontCare);
    }

    public void SetValue(int number, object value)
    {
        values[FeatureId.a(number)] = value;
    }

    public void SetValue(int number, int index, object value)
    {
        values[FeatureId.a(number, index)] = value;
    }

    public object a(FeatureId id)
    {
        object value;
        if (values.TryGetValue(id, out value) || values.TryGetValue(FeatureId.a(id.Number), out value))
        {
            return value;
        }
        return null;
    }
}
