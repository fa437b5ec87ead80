/*
 * Parses arguments into a case-insensitive StringDictionary of switch names and values. Each
 * argument is split on a leading slash: a slash argument opens a switch, and the next plain
 * argument becomes its value, with one surrounding quote stripped. A switch left without a value
 * is stored as "true", so /c C:\a.psd /f png /q gives c, f and q the values C:\a.psd, png and
 * true.
 */
using System;
using System.Text.RegularExpressions;
using System.Collections.Specialized;

class CommandLineParser
{
    private readonly StringDictionary parameters;
    private readonly Regex switchPattern = new Regex("^/", RegexOptions.IgnoreCase | RegexOptions.Compiled);
    private readonly Regex quotePattern = new Regex("^['\"]?(.*?)['\"]?$", RegexOptions.IgnoreCase | RegexOptions.Compiled);

    public string this[string name]
    {
        // StringDictionary returns null for a name that was never stored.
        get { return this.parameters[name]; }
    }

    public CommandLineParser(string[] args, string commandName)
    {
        string switchName = null;

        this.parameters = new StringDictionary();

        foreach (string arg in args)
        {
            string[] parts = this.switchPattern.Split(arg.Trim(), 3);
            switch (parts.Length)
            {
                case 1:
                    if (switchName == null) { continue; }

                    if (!this.parameters.ContainsKey(switchName))
                    {
                        parts[0] = this.quotePattern.Replace(parts[0], "$1");

                        this.parameters.Add(switchName, parts[0]);
                    }
                    switchName = null;
                    break;

                case 2:
                    if (switchName != null && !this.parameters.ContainsKey(switchName))
                    {
                        this.parameters.Add(switchName, "true");
                    }

                    // A multi-character switch other than the command name keeps its first letter
                    // as the name and the rest as the value, so /b5:9 stores b as 5:9; a following
                    // plain argument then finds b already present and is dropped.
                    if (parts[1].Length > 1 && parts[1].ToLower() != commandName)
                    {
                        switchName = parts[1][0].ToString();

                        this.parameters.Add(switchName, parts[1].Substring(1));
                    }
                    else switchName = parts[1];
                    break;
                default:
                    break;
            }
        }

        if (switchName != null && !this.parameters.ContainsKey(switchName))
        {
            this.parameters.Add(switchName, "true");
        }
    }
}
