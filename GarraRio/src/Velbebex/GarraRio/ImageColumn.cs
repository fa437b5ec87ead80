/*
 * A DataGridView text column whose cells are ImageCells. It holds a column-wide image and
 * alignment that cells fall back to when they lack their own. New cells get left-aligned text,
 * while the column's image alignment starts at MiddleRight.
 */
namespace Velbebex.GarraRio
{
    using System.Drawing;
    using System.Windows.Forms;

    internal class ImageColumn : DataGridViewTextBoxColumn
    {
        private Image image;
        private Size imageSize;
        private ContentAlignment imageAlignment = ContentAlignment.MiddleRight;

        public ImageColumn()
        {
            // The template makes the grid create ImageCell instances for this column's rows.
            base.CellTemplate = new ImageCell();
            base.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
        }

        public override object Clone()
        {
            // Only image and size are copied, so the clone keeps the default MiddleRight alignment
            // rather than this column's.
            ImageColumn column = base.Clone() as ImageColumn;
            if (column != null)
            {
                column.image = image;
                column.imageSize = imageSize;
            }
            return column;
        }

        public Image GetImage()
        {
            return image;
        }

        /// <summary>
        /// No notification is raised here. Cells read the column image when they paint, so they
        /// pick up the change on their next paint.
        /// </summary>
        public void SetImage(Image value)
        {
            if (this.GetImage() != value)
            {
                image = value;
                imageSize = value != null ? value.Size : Size.Empty;
            }
        }

        internal Size GetImageSize()
        {
            return imageSize;
        }

        public ContentAlignment GetImageAlignment()
        {
            return imageAlignment;
        }

        public void SetImageAlignment(ContentAlignment value)
        {
            imageAlignment = value;
        }
    }
}
