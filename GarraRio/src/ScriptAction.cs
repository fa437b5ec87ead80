using System;

/// <summary>
/// One recorded interaction of a script and its time from the start of the recording.
/// </summary>
[Serializable]
internal class ScriptAction
{
    public ScriptAction(string action, TimeSpan time)
    {
        Action = action;
        Time = time;
    }

    public string Action { get; set; }

    public TimeSpan Time { get; set; }
}
