/*
 * Keeps one process-wide table from key combinations to action names, created in the static
 * constructor and reached through Instance. SetBinding is the only way entries are added, and it
 * removes a name's old key first, so each name holds at most one key.
 */
using System.Collections.Generic;
using System.Windows.Forms;

public class ShortcutMap
{
    private static readonly ShortcutMap singletonInstance;
    private readonly IDictionary<Keys, string> hotkeyMap;

    static ShortcutMap()
    {
        singletonInstance = new ShortcutMap();
    }

    public static ShortcutMap Instance
    {
        get
        {
            return singletonInstance;
        }
    }

    public IEnumerable<string> Hotkeys
    {
        get
        {
            return hotkeyMap.Values;
        }
    }

    private ShortcutMap()
    {
        hotkeyMap = new Dictionary<Keys, string>();
    }

    /// <summary>
    /// Linear search by name; it returns Keys.None when the name is unbound.
    /// </summary>
    public Keys GetKey(string hotkey)
    {
        Keys keyToReturn = Keys.None;

        foreach (KeyValuePair<Keys, string> entry in hotkeyMap)
        {
            if (entry.Value == hotkey)
            {
                keyToReturn = entry.Key;
                break;
            }
        }

        return keyToReturn;
    }

    /// <summary>
    /// Example: with Copy on Ctrl+C and Paste on Ctrl+V, SetBinding("Paste", Ctrl+C) leaves only
    /// Ctrl+C mapped to Paste, and Copy becomes unbound. Keys.None only unbinds. The result is
    /// always true.
    /// </summary>
    public bool SetBinding(string hotkey, Keys newKeys)
    {
        Keys currentKey = Keys.None;

        foreach (KeyValuePair<Keys, string> entry in hotkeyMap)
        {
            if (entry.Value == hotkey)
            {
                currentKey = entry.Key;
            }
        }

        if (currentKey != Keys.None)
        {
            hotkeyMap.Remove(currentKey);
        }

        if (newKeys != Keys.None)
        {
            hotkeyMap[newKeys] = hotkey;
        }

        return true;
    }

    /// <summary>
    /// Returns null for keys bound to no action.
    /// </summary>
    public string GetActionName(Keys keys)
    {
        string hotkey;

        if(!hotkeyMap.TryGetValue(keys, out hotkey))
        {
            return null;
        }

        return hotkey;
    }
    
    public void ClearBindings()
    {
        hotkeyMap.Clear();
    }
}
