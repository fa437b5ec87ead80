/*
 * Internal write side for a logic-analyser trigger direction.
 */
using Velbebex.Common.Dal;

internal interface IDirectionSetter
{
    bool SetDirection(LogicAnalyserTriggerDirection direction);
}
