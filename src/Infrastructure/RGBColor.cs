/*
 * Parses a comma-separated "r,g,b" string into an opaque Color; any fields beyond the third are
 * ignored.
 */
using System;
using System.Drawing;

namespace FingerPoint.Infrastructure
{
    internal class RGBColor
    {
        public static Color GetColor(string colorString)
        {
            // Fewer than three fields, non-numeric text, or values outside 0 to 255 make the
            // conversion or FromArgb throw.
            var rgbValues = colorString.Split(new[] { ',' });
            return Color.FromArgb(Convert.ToInt32(rgbValues[0]),
                Convert.ToInt32(rgbValues[1]), Convert.ToInt32(rgbValues[2]));
        }
    }
}
