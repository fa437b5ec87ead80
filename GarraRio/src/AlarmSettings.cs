/*
 * Holds one alarm action as the alarms dialog edits it: its kind, argument, digital output port
 * and level, and whether it is enabled.
 */
namespace Velbebex.Common.Dal.Settings
{
    /// <summary>
    /// The alarm actions as the alarms dialog edits them.
    /// </summary>
    internal static class AlarmSettings
    {
        internal class ActionItem
        {
            public AlarmRegistry.AlarmAction ActionType;
            public string Argument;
            public int DigitalOutPort;
            public bool DigitalOutValue;
            /// <summary>
            /// A new item starts enabled; the constructor does not take this flag.
            /// </summary>
            public bool Enabled = true;

            public ActionItem(AlarmRegistry.AlarmAction actionType, string argument, int digitalOutPort, bool digitalOutValue)
            {
                ActionType = actionType;
                Argument = argument;
                DigitalOutPort = digitalOutPort;
                DigitalOutValue = digitalOutValue;
            }
        }
    }
}
