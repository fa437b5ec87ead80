using System;
using System.Windows.Forms;
using System.Drawing;

public class ImageListBox2 : CustomListBox
{
    private bool useIndexKeys;
    private ImageList images;

    public ImageList Images
    {
        get => images;
        set => images = value;
    }

    /// <summary>
    /// Creates a new instance of the <see cref="ImageListBox2" /> class.
    /// </summary>
    public ImageListBox2()
    {
        base.SetDrawMode(DrawMode.OwnerDrawFixed);
        this.AddDrawItem(DrawListItem);
    }

    /// <summary>
    /// Specifies a width to increase to left of bitmap. Derived classes can override
    /// this member to specify space for their custom drawing.
    /// </summary>
    protected override int ExtraItemWidth => (images != null) ? images.ImageSize.Width : 0;

    public bool UseIndexKeys
    {
        get => useIndexKeys;
        set => useIndexKeys = value;
    }

    private void DrawListItem(object sender, DrawItemEventArgs e)
    {
        e.DrawBackground();
        e.DrawFocusRectangle();
        Rectangle bounds = e.Bounds;
        int index = e.Index;
        if (index != -1)
        {
            // Item keys are either the row index as text or the item's own text, so image list
            // keys must follow whichever scheme UseIndexKeys selects.
            string key = (useIndexKeys) ? index.ToString() : this.GetItems()[index].ToString();
            // Items with no matching key draw text only, still shifted right by ExtraItemWidth so
            // all rows line up.
            if (images != null && images.Images.IndexOfKey(key) != -1)
            {
                images.Draw(e.Graphics, bounds.Left, bounds.Top, images.Images.IndexOfKey(key));
            }

            // Text is centred vertically: a 20px row with a 14px font starts the text 3px below
            // the top.
            TextRenderer.DrawText(e.Graphics, this.GetItems()[index].ToString(), e.Font, new Point(bounds.Left + ExtraItemWidth, bounds.Top + (bounds.Height - e.Font.Height) / 2), e.ForeColor, TextFormatFlags.Default);
        }
    }
}
