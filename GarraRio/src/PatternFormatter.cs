/// <summary>
/// The shared bit pattern the binary/hex entry dialog edits: one instance, loaded by Setup and
/// emptied by Clear.
/// </summary>
internal class PatternFormatter
{
    public static readonly PatternFormatter Instance = new PatternFormatter();

    private PatternData pattern;
    private bool readOnly;

    public PatternData Pattern
    {
        get { return pattern; }
    }

    public static void Setup(bool readOnly, PatternData data)
    {
        Instance.readOnly = readOnly;
        Instance.pattern = data;
    }

    public void Clear()
    {
        pattern = null;
        readOnly = false;
    }
}
