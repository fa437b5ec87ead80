/*
 * Apply saves the source window's current trigger mode in savedMode, sets the trigger
 * configuration's Mode to the enum's default value, and then makes three calls to a. Mode exposes
 * the saved value, and IncrementCount raises Count by one per call.
 */
using System;
using Velbebex.Common.Dal;

partial class TriggerSuspender
{
    private readonly int increment;
    private int index;
    private TriggerMode savedMode;
    private int count;

    public void Apply(CaptureWindow2 source, CaptureWindow2 target)
    {
        TriggerConfiguration config = source.GetTriggerController().TriggerConfig;
        savedMode = config.CurrentMode;
        config.Mode = default(TriggerMode);
        a(source, target.a());
        a(source.a());
        a(source);
    }

    public int Index
    {
        get { return index; }
        set { index = value; }
    }

    public TriggerMode Mode
    {
        get { return savedMode; }
        set { savedMode = value; }
    }

    public int Count { get { return count; } }
    public void IncrementCount() { count++; }
}
