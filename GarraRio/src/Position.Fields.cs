internal partial struct Position
{
    private readonly System.Drawing.Point location;
    private readonly LocationSpec locationSpec;

    /// <summary>
    /// A position is a fixed value: it stays where it was given.
    /// </summary>
    public void UpdateLocation()
    {
    }
}
