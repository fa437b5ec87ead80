/// <summary>
/// Holds equal-length arrays of layout elements for the left and right sides and computes where the
/// filled elements sit along a length. Arrange stacks filled left elements from zero, and filled
/// right elements from the highest index down, so the right block ends at the given length. Every
/// instance, copies included, takes a new Id from a static counter.
/// </summary>
internal class SlotLayout
{
    private LayoutElement[] leftSlots;

    private LayoutElement[] rightSlots;

    public int Id;

    private float leftStart;

    private float leftEnd;

    private float rightStart;

    private float totalLength;

    /// <summary>
    /// Arrays take their length from this at construction, and the loops read it again, so it has
    /// to match the array lengths.
    /// </summary>
    public static int SlotCount = 4;

    private static int nextId = 0;

    public SlotLayout()
    {
        Id = nextId++;
        leftSlots = new LayoutElement[SlotCount];
        rightSlots = new LayoutElement[SlotCount];

        for (int index = 0; index < SlotCount; index++)
        {
            leftSlots[index] = new LayoutElement();
            rightSlots[index] = new LayoutElement();
        }
    }

    public SlotLayout(SlotLayout copyFrom)
    {
        Id = nextId++;
        leftSlots = new LayoutElement[SlotCount];
        rightSlots = new LayoutElement[SlotCount];

        for (int index = 0; index < SlotCount; index++)
        {
            // New element objects are built from the source's elements, so the copy does not hold
            // the source's element references.
            leftSlots[index] = new LayoutElement(copyFrom.leftSlots[index]);
            rightSlots[index] = new LayoutElement(copyFrom.rightSlots[index]);
        }
    }

    public void Arrange(float length)
    {
        float offset = 0f;
        float total = 0f;

        foreach (LayoutElement element in leftSlots)
        {
            if (element.IsFilled())
            {
                // Example: left sizes 20 (filled), 15 (empty) and 30 (filled) give offsets 0 and
                // 20, with leftEnd 50.
                total += element.Size();
                element.SetOffset(offset);
                offset += element.Size();
            }
        }

        leftStart = 0f;
        leftEnd = total;
        offset = 0f;
        total = 0f;

        // Example: length 500 with slot 3 of size 25 and slot 1 of size 15 filled gives offsets 0
        // and 25, total 40, and rightStart 460.
        for (int index = SlotCount - 1; index >= 0; index--)
        {
            LayoutElement element = rightSlots[index];

            if (element.IsFilled())
            {
                total += element.Size();
                element.SetOffset(offset);
                offset += element.Size();
            }
        }

        rightStart = length - total;
        totalLength = length;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public LayoutElement[] LeftSlots()
    {
        return leftSlots;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public LayoutElement[] RightSlots()
    {
        return rightSlots;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public LayoutElement[] AllSlots()
    {
        // A new array with the left elements first and the right elements after them; the element
        // objects themselves are shared.
        LayoutElement[] all = new LayoutElement[SlotCount * 2];
        leftSlots.CopyTo(all, 0);
        rightSlots.CopyTo(all, SlotCount);

        return all;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public float LeftStart()
    {
        return leftStart;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public float LeftEnd()
    {
        return leftEnd;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public float RightStart()
    {
        return rightStart;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public float TotalLength()
    {
        return totalLength;
    }
}
