/*
 * Holds the theme values for the scrolling list, its items, the bottom tab bar and the search icon
 * as public static fields, none of them readonly. They are shared across the process, so a value
 * that any code overwrites at run time is what every later reader sees.
 */
using System.Drawing;
using System.Windows.Forms;

namespace FingerPoint.Resource
{
    /// <summary>
    /// Theme and list settings; each starts at the value MainForm.GetThemeSettings falls back to.
    /// </summary>
    public static class Settings
    {
        #region Scroller

        public static string IconsFolder = @"\Icons\48";
        public static Color ScrollerBackgroundColor = Color.LightGray;
        public static int scrollUpInertia = 16;
        public static int scrollDownInertia = 13;
        public static bool ExcludeFavorites = false;
        /// <summary>
        /// Computed once, when the class is first initialized, by integer division of the primary
        /// screen's width by 240. A width of 240 or 320 gives 1, a width of 480 gives 2, and a
        /// screen narrower than 240 gives 0. JobTests scales the search icon's position by this
        /// factor.
        /// </summary>
        public static int ResolutionFactor = Screen.PrimaryScreen.Bounds.Width / 240;

        #endregion

        #region Item

        public static Color ItemBackgroundColor = Color.White;
        /// <summary>
        /// JobTests expects ItemTitleColor as the title colour of ordinary items and GroupFontColor
        /// as that of group headers.
        /// </summary>
        public static Color ItemTitleColor = Color.Black;
        public static Color ItemDescriptionColor = Color.White;
        public static Color ItemLineColor = Color.FromArgb(200, 200, 200);
        public static string ItemRightImagePath = @"\next.png";
        public static int ItemIconWidth = 48;
        public static int ItemIconHeight = 48;
        public static Color GroupFontColor = Color.White;

        #endregion

        #region Bottom

        public static Color BottomBackgroundColor = Color.LightGray;
        public static Color BottomLineColor = Color.Gray;

        /// <summary>
        /// Each tab icon is a 48 by 48 box with its top-left corner at IconNX, IconNY, and JobTests
        /// samples its centre at X + 24, Y + 24. Icon1 to Icon4 pair by number with ActiveIcon1 to
        /// ActiveIcon4.
        /// </summary>
        public static string Icon1 = @"\Skins\WQVGA\Icons\_fav.png";
        public static int Icon1Width = 48;
        public static int Icon1Height = 48;
        public static int Icon1X = 3;
        public static int Icon1Y = 345;

        public static string Icon2 = @"\Skins\WQVGA\Icons\_all.png";
        public static int Icon2Width = 48;
        public static int Icon2Height = 48;
        public static int Icon2X = 67;
        public static int Icon2Y = 345;

        public static string Icon3 = @"\Skins\WQVGA\Icons\_thread.png";
        public static int Icon3Width = 48;
        public static int Icon3Height = 48;
        public static int Icon3X = 121;
        public static int Icon3Y = 345;

        public static string Icon4 = @"\Skins\WQVGA\Icons\_close.png";
        public static int Icon4Width = 48;
        public static int Icon4Height = 48;
        public static int Icon4X = 176;
        public static int Icon4Y = 345;

        public static string ActiveIcon1 = @"\Skins\WQVGA\Icons\fav.png";
        public static string ActiveIcon2 = @"\Skins\WQVGA\Icons\all.png";
        public static string ActiveIcon3 = @"\Skins\WQVGA\Icons\thread.png";
        public static string ActiveIcon4 = @"\Skins\WQVGA\Icons\close.png";

        #endregion

        #region SearchIcon

        public static string SearchIcon = @"\Skins\WQVGA\Icons\search.png";
        public static int SearchIconWidth = 48;
        public static int SearchIconHeight = 48;
        public static Color SearchIconBackgroundColor = Color.FromArgb(0, 103, 255);

        #endregion
    }
}
