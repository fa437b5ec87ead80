/*
 * Handles the device switch: it finds the first argument starting with /D in any case, parses the
 * argument after it as a DeviceVariant name ignoring case, and stores the result through
 * LastDeviceVariant.Set.
 */
using System;
using Velbebex.Common.Dal;

class DeviceCommand : SwitchCommand
{
    public DeviceCommand(string commandName) : base(commandName) {}

    internal override void ShowCommandHelp()
    {
    }
    internal override void Execute()
    {
    }

    internal override void AcceptSwitch(string[] args)
    {
        if (args == null || args.Length <= 0)
        {
            return;
        }

        // The bound stops one short of the end, so a final /D with no value after it is never
        // matched.
        for (int i = 0; i < args.Length - 1; i++)
        {
            if (args[i].ToUpper().StartsWith("/D") && i + 1 <= args.Length - 1)
            {
                try
                {
                    DeviceVariant device = (DeviceVariant)Enum.Parse(typeof(DeviceVariant), args[i + 1], true);
                    LastDeviceVariant.Set(device);
                }
                catch
                { }
                // A value that names no variant is ignored, and the search ends after the first /D
                // either way.
                break;
            }
        }
    }
}
