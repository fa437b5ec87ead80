/*
 * Internal write side for input coupling and input range.
 */
using Velbebex.Common.DalDefinitions;

internal interface IInputRangeSetter
{
    bool SetCouplingMode(Coupling newValue);

    bool SetRange(ChannelConfig newValue);
}
