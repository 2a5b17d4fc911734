/*
 * Supplies a grid column whose cells paint a green bar with a centered percentage in place of
 * their text.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Monitor
{
    /// <summary>
    /// A column whose cells draw their value (0 to 100) as a bar with its percentage.
    /// </summary>
    public class DataGridViewProgressColumn : DataGridViewColumn
    {
        public DataGridViewProgressColumn()
            : base(new DataGridViewProgressCell())
        {
        }
    }

    public class DataGridViewProgressCell : DataGridViewTextBoxCell
    {
        protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex,
            DataGridViewElementStates cellState, object value, object formattedValue, string errorText,
            DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
        {
            // Only an int value counts, and anything else (null, a double) shows as 0; the value
            // is then clamped, so 150 draws a full bar labelled 100%.
            int progress = Math.Max(0, Math.Min(100, value is int ? (int)value : 0));
            // The base paints background, borders and selection with an empty formatted value and
            // no foreground content, so the cell's own text never appears beneath the bar.
            base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState, value, "", errorText, cellStyle,
                advancedBorderStyle, paintParts & ~DataGridViewPaintParts.ContentForeground);
            // The bar sits 2 pixels inside the cell and has a full width of Width - 5. For a
            // 105-pixel cell at 40, the width is 100 * 40 / 100 = 40 pixels; integer division
            // truncates.
            Rectangle bar = new Rectangle(cellBounds.X + 2, cellBounds.Y + 2, (cellBounds.Width - 5) * progress / 100, cellBounds.Height - 5);
            graphics.FillRectangle(Brushes.YellowGreen, bar);
            TextRenderer.DrawText(graphics, progress + "%", cellStyle.Font, cellBounds, cellStyle.ForeColor,
                TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
        }
    }
}
