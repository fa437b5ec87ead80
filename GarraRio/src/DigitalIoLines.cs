namespace Velbebex.Common.Dal.Settings
{
    internal static class DigitalIoLines
    {
        /// <summary>
        /// The device's number of the digital line that an alarm sets through the port.
        /// </summary>
        public static int GetAlarmConfigurableLine(IDeviceModel model, int port)
        {
            return model.DigitalIoConfigs[port].Index;
        }
    }
}
