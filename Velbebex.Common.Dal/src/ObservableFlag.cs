/*
 * Wraps a volatile bool that converts implicitly to bool and reports each write to a callback.
 */
using System;
using System.Diagnostics;

[DebuggerDisplay("{Flag}")]
public class ObservableFlag
{
    private Action<bool> flagChanged;
    private volatile bool flag;

    public static implicit operator bool(ObservableFlag observableFlag)
    {
        return observableFlag.flag;
    }

    public bool Flag
    {
        get
        {
            return flag;
        }
        // The callback fires on every set, even when the value is unchanged.
        set
        {
            flag = value;
            if (flagChanged != null)
            {
                flagChanged.Invoke(flag);
            }
        }
    }
}
