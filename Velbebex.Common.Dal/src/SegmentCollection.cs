public partial class SegmentCollection
{
    private readonly ParserState parserState;

    /// <summary>
    /// Returns 0 when bfr is null and its Count otherwise, so callers need no null check.
    /// </summary>
    public int GetSegmentCount()
    {
        if (bfr == null)
        {
            return 0;
        }
        return this.bfr.Count;
    }

    public class SegmentCollectionHolder
    {
    }
}
