/// <summary>
/// Label style whose size is always 8 by 8, whatever the extent field holds.
/// </summary>
internal sealed class PrimaryMarker : LabelStyle
{
    private float extent;

    public override System.Drawing.SizeF Size
    {
        get
        {
            return new System.Drawing.SizeF(8f, 8f);
        }
    }
}
