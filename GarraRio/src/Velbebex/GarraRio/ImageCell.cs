/*
 * A DataGridView text cell that also paints an image aligned within its bounds. Image and
 * alignment can be set per cell. When the cell holds no image, or its alignment is still
 * MiddleCenter, and its column is an ImageColumn, the column's value is used instead. Setting
 * either value recomputes the cell style padding from the cell's own image, so text is pushed off
 * the side the image occupies. It then raises the cell-value-changed notification.
 */
namespace Velbebex.GarraRio
{
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Windows.Forms;

    internal class ImageCell : DataGridViewTextBoxCell
    {
        private Image image;
        private Size imageSize;
        /// <summary>
        /// MiddleCenter doubles as the unset value: while the cell holds it, GetCellAlignment
        /// defers to an ImageColumn owner.
        /// </summary>
        private ContentAlignment alignment = ContentAlignment.MiddleCenter;

        public ImageCell()
        {
        }

        public override object Clone()
        {
            // The base clone builds the new cell but does not know these derived fields, so they
            // are copied by hand.
            ImageCell cell = base.Clone() as ImageCell;
            cell.image = image;
            cell.imageSize = imageSize;
            cell.alignment = alignment;
            return cell;
        }

        public ContentAlignment GetCellAlignment()
        {
            // A cell outside any column, or in a column of another type, only ever uses its own
            // alignment.
            if (this.OwningColumn == null || this.OwnerColumn() == null)
            {
                return alignment;
            }
            if (alignment == ContentAlignment.MiddleCenter)
            {
                return this.OwnerColumn().GetImageAlignment();
            }
            return alignment;
        }

        /// <summary>
        /// Always raises the change notification, even when the value is unchanged, unlike
        /// SetCellImage.
        /// </summary>
        public void SetCellAlignment(ContentAlignment value)
        {
            alignment = value;
            UpdatePadding();
            this.RaiseCellValueChanged(new DataGridViewCellEventArgs(this.ColumnIndex, this.RowIndex));
        }

        public Image GetCellImage()
        {
            if (this.OwningColumn == null || this.OwnerColumn() == null)
            {
                return image;
            }
            if (image != null)
            {
                return image;
            }
            return this.OwnerColumn().GetImage();
        }

        public void SetCellImage(Image value)
        {
            if (image != value)
            {
                image = value;
                // The size is cached alongside the image; a null image stores Size.Empty.
                imageSize = value != null ? value.Size : Size.Empty;
                UpdatePadding();
                this.RaiseCellValueChanged(new DataGridViewCellEventArgs(this.ColumnIndex, this.RowIndex));
            }
        }

        /// <summary>
        /// Reserves room only for the cell's own image, not a column fallback. Left-aligned images
        /// set the left padding to the image width, and right-aligned ones set the right padding.
        /// TopCenter and BottomCenter set the top or bottom padding to the image height, and
        /// MiddleCenter changes nothing. Other sides keep their current values, so padding set by
        /// an earlier alignment remains. Example: a 16x16 image at MiddleLeft with padding
        /// (2,2,2,2) gives (16,2,2,2).
        /// </summary>
        private void UpdatePadding()
        {
            Padding padding = this.Style.Padding;
            int left = padding.Left;
            int right = padding.Right;
            int top = padding.Top;
            int bottom = padding.Bottom;
            if (image != null)
            {
                if (alignment == ContentAlignment.BottomLeft || alignment == ContentAlignment.MiddleLeft || alignment == ContentAlignment.TopLeft)
                {
                    left = image.Width;
                }
                if (alignment == ContentAlignment.BottomRight || alignment == ContentAlignment.MiddleRight || alignment == ContentAlignment.TopRight)
                {
                    right = image.Width;
                }
                if (alignment == ContentAlignment.TopCenter)
                {
                    top = image.Height;
                }
                if (alignment == ContentAlignment.BottomCenter)
                {
                    bottom = image.Height;
                }
            }
            this.Style.Padding = new Padding(left, top, right, bottom);
        }

        protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex, DataGridViewElementStates cellState, object value, object formattedValue, string errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
        {
            // The base text is painted first so the image lands on top of it.
            base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState, value, formattedValue, errorText, cellStyle, advancedBorderStyle, paintParts);
            if (this.GetCellImage() != null)
            {
                // The container saves the graphics state, so EndContainer undoes the clip set
                // below and it does not affect later painting.
                GraphicsContainer container = graphics.BeginContainer();
                // Starts from the centred offset; e.g. a 100x20 cell and a 16x16 image give
                // (42,2). Right alignments double the horizontal part to 84, so the image's right
                // edge meets the cell's, and left alignments use 0. Bottom and top alignments do
                // the same vertically.
                Size offset = new Size((cellBounds.Width - this.GetCellImage().Width) / 2, (cellBounds.Height - this.GetCellImage().Height) / 2);
                ContentAlignment cellAlignment = this.GetCellAlignment();
                if (cellAlignment == ContentAlignment.BottomRight || cellAlignment == ContentAlignment.MiddleRight || cellAlignment == ContentAlignment.TopRight)
                {
                    offset.Width = 2 * offset.Width;
                }
                if (cellAlignment == ContentAlignment.BottomLeft || cellAlignment == ContentAlignment.MiddleLeft || cellAlignment == ContentAlignment.TopLeft)
                {
                    offset.Width = 0;
                }
                if (cellAlignment == ContentAlignment.BottomRight || cellAlignment == ContentAlignment.BottomCenter || cellAlignment == ContentAlignment.BottomLeft)
                {
                    offset.Height = 2 * offset.Height;
                }
                if (cellAlignment == ContentAlignment.TopLeft || cellAlignment == ContentAlignment.TopCenter || cellAlignment == ContentAlignment.TopRight)
                {
                    offset.Height = 0;
                }
                // Clipping to the cell keeps an image larger than the cell inside it. In that case
                // the offsets go negative and the image is cropped around its centre.
                graphics.SetClip(cellBounds);
                graphics.DrawImageUnscaled(this.GetCellImage(), cellBounds.Location + offset);
                graphics.EndContainer(container);
            }
        }

        /// <summary>
        /// Null when the cell has no column or the column is not an ImageColumn.
        /// </summary>
        private ImageColumn OwnerColumn()
        {
            return this.OwningColumn as ImageColumn;
        }
    }
}
