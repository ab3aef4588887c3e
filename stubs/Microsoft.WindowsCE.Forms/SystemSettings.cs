// Stand-in for Microsoft.WindowsCE.Forms (.NET Compact Framework): the screen orientation of the device.
// Here it is read from the primary screen's shape.
using System.Windows.Forms;

namespace Microsoft.WindowsCE.Forms
{
    public enum ScreenOrientation
    {
        Angle0,
        Angle90,
        Angle180,
        Angle270
    }

    public static class SystemSettings
    {
        public static ScreenOrientation ScreenOrientation
        {
            get
            {
                return Screen.PrimaryScreen.Bounds.Height > Screen.PrimaryScreen.Bounds.Width
                    ? ScreenOrientation.Angle0
                    : ScreenOrientation.Angle90;
            }
        }
    }
}
