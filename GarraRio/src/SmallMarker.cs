/// <summary>
/// Label style whose size is always 6 by 6, whatever the extent field holds.
/// </summary>
internal sealed class SmallMarker : LabelStyle
{
    private float extent;

    public override System.Drawing.SizeF Size
    {
        get
        {
            return new System.Drawing.SizeF(6f, 6f);
        }
    }
}
