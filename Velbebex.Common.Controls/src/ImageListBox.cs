/*
 * An owner-drawn CustomListBox where each item's text is also looked up as a key in an optional
 * ImageList. When an image matches, it is drawn vertically centred at the left edge with the text
 * after it. Otherwise only the text is drawn at the top-left of the row.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

public class ImageListBox : CustomListBox
{
    public ImageListBox()
    {
        // With a fixed-height owner draw, OnDrawItem paints every row.
        SetDrawMode(DrawMode.OwnerDrawFixed);
        AddDrawItem(OnDrawItem);
    }

    private ImageList m_ImageList;

    public ImageList GetImageList()
    {
        return m_ImageList;
    }

    public void SetImageList(ImageList imageList)
    {
        m_ImageList = imageList;
    }

    private void OnDrawItem(object sender, DrawItemEventArgs e)
    {
        e.DrawBackground();
        e.DrawFocusRectangle();

        var rect = e.Bounds;

        var i = e.Index;
        // Background and focus are already drawn. A -1 index or an index past the item count has
        // no item to paint, so the method stops.
        if (i == -1)
            return;

        if (i >= GetItems().Count)
            return;

        var str = GetItems()[i].ToString();

        // A missing image list is treated like an unknown key; both give -1.
        var imageKey = (m_ImageList == null) ? -1 : m_ImageList.Images.IndexOfKey(str);

        if (imageKey != -1)
        {
            var format = new StringFormat();
            format.Alignment = StringAlignment.Near;
            format.LineAlignment = StringAlignment.Far;

            // Example: a 20-pixel row and a 16-pixel image give a padding of 2 above the image.
            var padding = (rect.Height - m_ImageList.ImageSize.Height)/2;
            e.Graphics.DrawImage(m_ImageList.Images[imageKey], rect.Left, rect.Top + padding);

            TextRenderer.DrawText(e.Graphics, str, e.Font,
                                  new Point(rect.Left + m_ImageList.ImageSize.Width + 1,
                                            rect.Top + (rect.Height - e.Font.Height)/2), e.ForeColor);
        }
        else
        {
            TextRenderer.DrawText(e.Graphics, str, e.Font, new Point(rect.Left, rect.Top),
                                  e.ForeColor);
        }
    }
}
