/*
 * Describes a scrollable value range: a maximum, small and large step sizes, and a current value.
 * Scroll subscribers are added and removed through explicit methods.
 */
using System.Windows.Forms;

public interface IScrollable
{
    int Maximum
    {
        get;
        set;
    }

    int LargeChange
    {
        get;
        set;
    }

    int SmallChange
    {
        get;
        set;
    }

    void AddScrollEventHandler(ScrollEventHandler eventHandler);

    void RemoveScrollEventHandler(ScrollEventHandler eventHandler);

    int Value
    {
        get;
        set;
    }
}
