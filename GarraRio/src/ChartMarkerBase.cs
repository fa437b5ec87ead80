using System.Windows.Forms;

/// <summary>
/// Base of the graph's marker sprites (ThresholdMarker, TriangleMarker: each gives its own Bounds,
/// Draw and Reset), and the drop-down of a tool-strip button that stays open while its check items
/// are clicked.
/// </summary>
internal abstract class ChartMarkerBase
{
    /// <summary>The button's drop-down, made one that can stay open on the first call.</summary>
    public static StayOpenDropDown GetDropDown(ToolStripDropDownButton button)
    {
        StayOpenDropDown dropDown = button.DropDown as StayOpenDropDown;
        if (dropDown == null)
        {
            dropDown = new StayOpenDropDown();
            button.DropDown = dropDown;
        }
        return dropDown;
    }

    internal class StayOpenDropDown : ToolStripDropDownMenu
    {
        private bool checkItemClicked;

        /// <summary>True once after a check item was clicked: the closing that follows is cancelled.</summary>
        public bool KeepOpen()
        {
            bool keep = checkItemClicked;
            checkItemClicked = false;
            return keep;
        }

        protected override void OnItemClicked(ToolStripItemClickedEventArgs e)
        {
            ToolStripMenuItem item = e.ClickedItem as ToolStripMenuItem;
            checkItemClicked = item != null && item.CheckOnClick;
            base.OnItemClicked(e);
        }
    }
}
