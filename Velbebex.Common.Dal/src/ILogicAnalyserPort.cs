/*
 * One logic-analyser port: its number, enable flag, list of enabled bits, custom-threshold flag
 * and channel count, with a PropertyChanged event.
 */
using System;
using System.Collections.Generic;
using Velbebex.Common.Dal.Settings;
using Velbebex.Common.DalDefinitions;

public interface ILogicAnalyserPort
{
    int Port { get; }
    bool Enabled { get; set; }
    List<int> EnabledBits { get; set; }
    bool IsCustomThresholdSetting { get; set; }
    int NumChannelsInPort { get; }

    event Action<int> PropertyChanged;
    ILogicAnalyserPort Clone(IDeviceModel parent);
}
