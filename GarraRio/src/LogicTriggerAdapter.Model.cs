using System;
using System.Collections.Generic;
using Velbebex.Common.Dal;
using Velbebex.GarraRio.DeviceConfiguration.Adapters.TriggerAdapters;

internal partial class LogicTriggerAdapter
{
    private readonly IDeviceModel TriggerControl;

    public LogicTriggerAdapter(IDeviceModel deviceModel)
    {
        TriggerControl = deviceModel;
        newSourcePin = new Dictionary<int, bool>();
    }

    public void StartListening()
    {
        isAttached = true;
        RefreshSources();
    }

    public void StopListening()
    {
        isAttached = false;
    }

    /// <summary>
    /// While listening, the used pins become the device's trigger source: a single pin as that
    /// source, several as the device's source expression of indices joined by '&amp;' (And, Nand)
    /// or '|' (the other operations).
    /// </summary>
    private void Reconfigure()
    {
        if (isAttached)
        {
            List<int> used = new List<int>();
            foreach (KeyValuePair<int, bool> pin in newSourcePin)
            {
                if (pin.Value)
                {
                    used.Add(pin.Key);
                }
            }
            used.Sort();
            if (used.Count == 1)
            {
                TriggerControl.TriggerConfig.Source = new TriggerSource(used[0]);
            }
            else if (used.Count > 1)
            {
                bool all = simpleLogicOperator == SimpleLogicOperation.And || simpleLogicOperator == SimpleLogicOperation.Nand;
                TriggerControl.TriggerConfig.Source = new TriggerSource(string.Join(all ? "&" : "|", used.ConvertAll(i => i.ToString()).ToArray()));
            }
        }
        DoSimpleLogicModeChanged(EventArgs.Empty);
    }
}
