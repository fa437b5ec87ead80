/*
 * Returns a new array on every read, holding the group's items with separators before and after,
 * so changing the array does not affect the group.
 */
using System.Windows.Forms;

internal partial class ToolbarItemsHost
{
    internal partial struct ToolItemGroup
    {
        public ToolStripItem[] Items
        {
            get
            {
                return new ToolStripItem[] { _separatorBefore, _firstItem, _secondItem, _thirdItem, _separatorAfter, _fourthItem, _sixthItem, _fifthItem };
            }
        }
    }
}
