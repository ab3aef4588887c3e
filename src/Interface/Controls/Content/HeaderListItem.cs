/*
 * Paints a group header as a solid dark grey bar with its title vertically centered. It also
 * clears both click flags the base list item offers, so neither click kind is allowed.
 */
using System.Drawing;
using FingerPoint.Infrastructure.Controls;

namespace FingerPoint.Interface
{
    /// <summary>
    /// Group header, pinned at the top of the pane while its group is in view
    /// </summary>
    public class HeaderListItem : KineticListItem
    {
        private static readonly Color m_BarColor = Color.FromArgb(64, 64, 64);

        public HeaderListItem(KineticPaneControl parent)
            : base(parent)
        {
            m_AllowLeftClick = false;
            m_AllowRightClick = false;
        }

        /// <summary>
        /// Creates a new Width by Height bitmap on every call and returns it to the caller. Only
        /// the Graphics is disposed here.
        /// </summary>
        public override Bitmap Render()
        {
            Bitmap bitmap = new Bitmap(Width, Height);
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.Clear(m_BarColor);
                // A null or empty title leaves a plain bar.
                if (!string.IsNullOrEmpty(Title))
                {
                    using (SolidBrush brush = new SolidBrush(TitleColor))
                    using (StringFormat format = new StringFormat())
                    {
                        format.LineAlignment = StringAlignment.Center;
                        // The text box is inset 5 px and ends at the right edge, so for a Width of
                        // 240 it spans x 5 to 240.
                        g.DrawString(Title, TitleFont, brush, new RectangleF(5, 0, Width - 5, Height), format);
                    }
                }
            }
            return bitmap;
        }
    }
}
