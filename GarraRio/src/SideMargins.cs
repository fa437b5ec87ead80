internal partial class SideMargins
{
    /// <summary>
    /// Margins start at 0 until SetMargins, TopMargin or BottomMargin assigns them, and no value is
    /// clamped, so negative margins pass through.
    /// </summary>
    private float leftMargin;

    private float rightMargin;

    private float topMargin;

    private float bottomMargin;

    /// <summary>
    /// Side and justification are fixed at construction; no member reassigns them.
    /// </summary>
    private readonly AxisSide side;

    private readonly TextStyle justify;

    public SideMargins(AxisSide side, TextStyle justify)
    {
        this.side = side;
        this.justify = justify;
    }

    /// <summary>
    /// Copies only the four margins; the side and justification are kept.
    /// </summary>
    public void CopyFrom(SideMargins other)
    {
        // The fields are read directly from other, so a null other throws before anything is
        // copied.
        leftMargin = other.leftMargin;
        rightMargin = other.rightMargin;
        topMargin = other.topMargin;
        bottomMargin = other.bottomMargin;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public AxisSide Side()
    {
        return side;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public TextStyle Justify()
    {
        return justify;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public float LeftMargin()
    {
        return leftMargin;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public float RightMargin()
    {
        return rightMargin;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public float TopMargin()
    {
        return topMargin;
    }

    /// <summary>
    /// The getter and setter share the name TopMargin and differ only by the parameter;
    /// BottomMargin uses the same pairing.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public void TopMargin(float value)
    {
        topMargin = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public float BottomMargin()
    {
        return bottomMargin;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void BottomMargin(float value)
    {
        bottomMargin = value;
    }

    /// <summary>
    /// Sets only the horizontal pair; the top and bottom margins are left unchanged and are set on
    /// their own.
    /// </summary>
    public void SetMargins(float left, float right)
    {
        leftMargin = left;
        rightMargin = right;
    }
}
