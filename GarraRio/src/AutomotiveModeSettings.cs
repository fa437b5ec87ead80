/*
 * Reads the AutomotiveMode key from the application's appSettings once, in the static constructor,
 * and exposes it as a read-only flag that defaults to false.
 */
using System;
using System.Collections;
using System.Configuration;
using System.Windows.Forms;

internal class AutomotiveModeSettings
{
    public static readonly bool IsAutomotiveMode;

    static AutomotiveModeSettings()
    {
        ArrayList list = new ArrayList(ConfigurationManager.AppSettings.AllKeys);
        IsAutomotiveMode = false;
        try
        {
            if (list.Contains("AutomotiveMode"))
            {
                // bool.Parse accepts only "true" or "false", in any case; other text throws
                // FormatException, which is swallowed, so the flag stays false.
                IsAutomotiveMode = bool.Parse(ConfigurationManager.AppSettings["AutomotiveMode"]);
            }
        }
        catch (FormatException)
        {
        }
    }
}
