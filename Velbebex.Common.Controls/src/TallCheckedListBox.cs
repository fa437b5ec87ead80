/*
 * Reports each item's height as eight pixels taller than the base height.
 */
using System.Windows.Forms;

public class TallCheckedListBox : CheckedListBox
{
    public override int ItemHeight => base.ItemHeight + 8;
}
