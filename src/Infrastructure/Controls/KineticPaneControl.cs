/*
 * Shows a vertically scrolling, finger-driven list on Windows CE, with one pane per tab, and
 * builds the item sets those panes display. m_Panes maps a tab number to a Pane, and CanvasIndex
 * always resolves to the pane of m_SelectedTab; when Cache is on, Pane.Create pre-renders every
 * item onto one tall bitmap. OnPaint copies the visible slice at m_yOffset into a back buffer,
 * then overlays the selection, a pinned header, a search slider and the bottom tab icons. Mouse
 * handlers drag m_yOffset directly, and on release they compute a fling velocity that a 10 ms
 * timer applies, decays and bounces back from the top. Call Create after the control is sized and
 * the selected tab's pane is assigned, because OnPaint draws nothing until the back buffer and
 * that pane exist.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using Microsoft.WindowsCE.Forms;
using OpenNETCF.ToolHelp;
using FingerPoint.Interface;
using FingerPoint.Resource;
using PocketLibrary.Drawing;
using PocketLibrary.IO;
using PocketLibrary.Window;
using Memory;
using ScreenOrientation=Microsoft.WindowsCE.Forms.ScreenOrientation;

namespace FingerPoint.Infrastructure.Controls {
    /// <summary>
    /// Implements Kinetic scrolling control
    /// </summary>
    public class KineticPaneControl :  ClickableControl
    {
        #region Properties

        /// <summary>
        /// Caps the magnitude of m_Velocity after a fling (see ClipVelocity). It is also the
        /// divisor base in ClipScrollPosition, which divides by MaxVelocity / 4, so it must stay at
        /// 4 or more. With 20 that divisor is 5.
        /// </summary>
        private int m_maxVelocity = 20;


        /// <summary>
        /// Caches Render control canvas
        /// </summary>
        public bool Cache = true;

        #endregion

        #region Fields

        /// <summary>
        /// Maximum distance pixel scroll vertical going off screen in direction of top of the list.
        /// </summary>
        private const int m_MaxTopMargin = 0;

        /// <summary>
        /// Defers a tab switch out of OnMouseUp and carries the target tab number. While a switch
        /// is pending, OnPaint highlights that tab's icon as well as the current one; Tab 0 means
        /// nothing is pending.
        /// </summary>
        private readonly TabClickTimer m_ClickTabTimer = new TabClickTimer();
        private Color m_Background = Color.LightGray;

        /// <summary>
        /// Extra scroll room used by the search slider mapping in OnMouseMove and by GetQuickSlide.
        /// With 100, slider position 0 maps to a list offset of -100.
        /// </summary>
        private int m_BottomPaneMargin = 100;

        /// <summary>
        /// Panes keyed by tab number; CanvasIndex reads and writes the entry for m_SelectedTab.
        /// </summary>
        private readonly Dictionary<int, Pane> m_Panes = new Dictionary<int, Pane>(5);

        public PaneItemContent itemContent;


        /// <summary>
        ///   Used for scrolling has velocity and direction
        /// </summary>
        private int m_Velocity = 2;

        /// <summary>
        /// Remebers mouse down click coordinates
        /// </summary>
        private int m_MouseDownY = -1;

        /// <summary>
        /// Reference to the item that is selected
        /// </summary>
        private KineticListItem m_SelectedItem;

        /// <summary>
        /// Timer controls vertical scrolling
        /// </summary>
        private readonly Timer m_timer = new Timer();

        /// <summary>
        /// True if find icon slide is activated
        /// </summary>
        private bool m_FindIconSlide;

        /// <summary>
        /// Find icon slide yoffset
        /// </summary>
        private int m_FindIconYOffset;

        /// <summary>
        /// Control updating in progress boolean, it indicates
        /// that DrawCompleted method was not yet fired
        /// </summary>
        private bool m_updating;

        /// <summary>
        /// Remembers active header
        /// </summary>
        private HeaderListItem m_ActiveHeader;
        
        // Icons
        private readonly IImage m_SearchIcon;
        /// <summary>
        /// Inactive icons for tabs 1 to 4, drawn in the bottom bar when a tab is neither current
        /// nor pending.
        /// </summary>
        private readonly IImage m_FavIcon;
        private readonly IImage m_AppsIcon;
        private readonly IImage m_ThreadIcon;
        private readonly IImage m_CloseIcon;
        /// <summary>
        /// Highlighted variants of the four tab icons, chosen per tab in OnPaint.
        /// </summary>
        private readonly IImage m_ActiveFavIcon;
        private readonly IImage m_ActiveAppsIcon;
        private readonly IImage m_ActiveThreadIcon;
        private readonly IImage m_ActiveCloseIcon;

        /// <summary>
        /// STOPPED after a press or once the timer settles; VERTICAL while the timer moves the list
        /// or a drag is vertical. The search icon and bottom tab bar are drawn only when this is
        /// STOPPED, unless sliding or m_ShowBottomTabsOnMove says otherwise.
        /// </summary>
        private Direction m_MovementType = Direction.STOPPED;

        /// <summary>
        /// When true, the bottom tab bar is drawn even while the list is moving; otherwise only
        /// when m_MovementType is STOPPED.
        /// </summary>
        private bool m_ShowBottomTabsOnMove;
        /// <summary>
        /// Backing field of Disabled. Writing it directly skips the timer start and stop that the
        /// Disabled setter performs.
        /// </summary>
        public bool m_Disabled;
        #endregion

        /// <summary>
        /// Setup of the kinetic control displaying list of data
        /// </summary>
        public KineticPaneControl() {
            // Wires the Resize handler, which restarts the slide-in animation after a size change.
            InitializeComponent();

            // Each tick adds m_Velocity pixels to m_Yoffset and decays the velocity by one every
            // tenth tick, so a velocity of 20 reaches zero after 200 ticks.
            m_timer.Interval = 10;
            m_timer.Tick += TimerTicker;

            // Icons are loaded once here from Settings paths and kept for the control's lifetime.
            m_SearchIcon = ImageFactory.LoadTransparentPng(
                ImageFactory.GetLocalPath(Settings.SearchIcon));
            m_FavIcon = ImageFactory.LoadTransparentPng(
                ImageFactory.GetLocalPath(Settings.Icon1));
            m_AppsIcon = ImageFactory.LoadTransparentPng(
                ImageFactory.GetLocalPath(Settings.Icon2));
            m_ThreadIcon = ImageFactory.LoadTransparentPng(
                ImageFactory.GetLocalPath(Settings.Icon3));
            m_CloseIcon = ImageFactory.LoadTransparentPng(
                ImageFactory.GetLocalPath(Settings.Icon4));

            m_ActiveFavIcon = ImageFactory.LoadTransparentPng(
                ImageFactory.GetLocalPath(Settings.ActiveIcon1));
            m_ActiveAppsIcon = ImageFactory.LoadTransparentPng(
                ImageFactory.GetLocalPath(Settings.ActiveIcon2));
            m_ActiveThreadIcon = ImageFactory.LoadTransparentPng(
                ImageFactory.GetLocalPath(Settings.ActiveIcon3));
            m_ActiveCloseIcon = ImageFactory.LoadTransparentPng(
                ImageFactory.GetLocalPath(Settings.ActiveIcon4));

            // Starts disabled; OnMouseUp enables it after a tab icon tap, so the tab change
            // happens on a later timer tick and not inside the mouse handler.
            m_ClickTabTimer.Interval = 10;
            m_ClickTabTimer.Enabled = false;
            m_ClickTabTimer.Tick += m_ClickTabTimer_Tick;
        }

        /// <summary>
        /// One-shot handler: it disables the timer first so it fires once per tap, then switches
        /// tabs through the parent. The cast requires the control's direct parent to be a MainForm.
        /// Resetting Tab to 0 afterwards ends the pending highlight in OnPaint.
        /// </summary>
        private void m_ClickTabTimer_Tick(object sender, EventArgs e)
        {
            m_ClickTabTimer.Enabled = false;
            
            ((MainForm)Parent).SetTab(m_ClickTabTimer.Tab);
            m_ClickTabTimer.Tab = 0;
        }
       
        /// <summary>
        /// Gets and sets selected item
        /// </summary>
        public KineticListItem SelectedItem {
            get { return m_SelectedItem; }
            set {
                // Clearing the selection also resets both selection flags on the old item, so
                // OnPaint and GetRightSelectedItem stop drawing it highlighted. Replacing one item
                // with another non-null item leaves the old item's flags untouched.
                if (value == null && SelectedItem != null) {
                    SelectedItem.LeftSelected = false;
                    SelectedItem.RightSelected = false;
                }
                m_SelectedItem = value;
            }
        }

        /// <summary>
        /// Background color
        /// </summary>
        public Color Background {
            get { return m_Background; }
            set { m_Background = value; }
        }

        /// <summary>
        /// Use to stop control from any drawing opertations
        /// Typically used when PaneCursor is Active
        /// </summary>
        public bool Disabled
        {
            get { return m_Disabled; }
            set {
                // Disabling stops the scroll timer, and OnPaint and every mouse handler return
                // early. Re-enabling starts the timer even at zero velocity; TimerTicker then
                // turns it straight off if the offset is not negative, or resumes the bounce-back
                // if it is.
                m_timer.Enabled = !value;
                m_Disabled = value; }
        }

        #region Public Methods

        /// <summary>
        /// Rebuilds the back buffer at the control's current Width and Height, disposing any
        /// previous bitmap and its Graphics first. The dimensions argument sizes only the pane
        /// canvas, typically from Pane.CaluclateDimensions. With Cache on, CanvasIndex must not be
        /// null here.
        /// </summary>
        public void Create(Dimensions dimensions) {
            if (m_SliderControlBitmap != null)
                m_SliderControlBitmap.Dispose();
            if (m_SliderControlGfxBuffer != null)
                m_SliderControlGfxBuffer.Dispose();

            m_SliderControlBitmap = new Bitmap(Width, Height);
            m_SliderControlGfxBuffer = Graphics.FromImage(m_SliderControlBitmap);

            if (Cache)
                CanvasIndex.Create(dimensions.Width, dimensions.Height);
        }

        /// <summary>
        /// Disposes the current pane's canvas, headers and items, which also swaps in a fresh Items
        /// dictionary. The Clear below then empties that new dictionary. Reset halts any scroll,
        /// but the offset is kept. CanvasIndex must not be null.
        /// </summary>
        public void Clear() {
            CanvasIndex.Dispose();
            if (CanvasIndex.Items != null)
                CanvasIndex.Items.Clear();
            Reset();
        }

        /// <summary>
        /// Paints a black layer at alpha 150 straight onto the screen, not into the back buffer, so
        /// the next OnPaint covers it again.
        /// </summary>
        public void DimScreen() {
            using (var blackBitmap = new Bitmap(Width, Height)) {
                using (var drawer = Graphics.FromImage(blackBitmap)) {
                    drawer.Clear(Color.Black);
                }

                using (var gfx = CreateGraphics()) {
                    Transparency.DrawAlpha(gfx, blackBitmap, 150, 0, 0);
                }
            }
        }


        ///<summary>
        ///  Shows progress window with desired percentage
        ///</summary>
        ///<param name = "percentage">Percentage determines progress bar length</param>
        public void ShowProgress(int percentage) {
            // The bar is 40 px narrower than the control and is drawn straight onto the screen at
            // (20, 100). The fill width is (width - 8) * percentage / 100; for example Width 240
            // gives width 200, and 50 percent fills 96 px. Multiplying before dividing keeps
            // integer precision. The percentage is expected to be between 0 and 100.
            int width = Width - 40;

            using (var progressBitmap = new Bitmap(width, 35)) {
                using (var drawer = Graphics.FromImage(progressBitmap)) {
                    using (SolidBrush gold = new SolidBrush(Color.Gold)) {
                        Pen borderPen = new Pen(Color.Black);
                        borderPen.Width = 4;

                        SolidBrush whiteBrush = new SolidBrush(Color.White);

                        drawer.FillRectangle(whiteBrush, new Rectangle(0, 0, width, 35));
                        // Insets the rectangle by half the 4 px pen width (2 px) and shrinks it by
                        // the full width, so the thick border stays inside the 35 px high bitmap.
                        drawer.DrawRectangle(borderPen, new Rectangle((int)borderPen.Width / 2, (int)borderPen.Width / 2, width - (int)borderPen.Width - 1, 35 - (int)borderPen.Width - 1));
                        drawer.FillRectangle(gold, new Rectangle(4, 4, (width - 8) * percentage / 100, 27));

                        borderPen.Dispose();
                        whiteBrush.Dispose();
                    }
                }

                using (var gfx = CreateGraphics()) {
                    gfx.DrawImage(progressBitmap, 20, 100);
                }
            }
        }

        /// <summary>
        /// Starts a slide-in from one screen height above the content. Trace with Height 320 and
        /// MaxVelocity 20: the first tick moves to -300, then ClipScrollPosition replaces the
        /// velocity with 300 / 5 = 60. Next ticks go to -240 (velocity 48), then -192 (38), and so
        /// on, slowing as the offset nears 0. Below 5 px the velocity rounds to 0, TimerTicker
        /// nudges it to 1, and the list creeps to 0, where it stops.
        /// </summary>
        public void InitShow() {
            //Start scrolling up on the screen
            m_yOffset = -Height;
            m_Velocity = 20;
            m_timer.Enabled = true;
            // Copies the current tab into the pending slot so its icon stays highlighted during
            // the slide-in.
            m_ClickTabTimer.Tab = m_SelectedTab;
        }

        public void Stop() {
            // Only zeroes the velocity; the timer keeps running until TimerTicker sees the stop
            // and disables itself.
            m_Velocity = 0;
            m_MovementType = Direction.STOPPED;
        }

        #endregion

        #region Protected Methods

        protected override void OnResize(EventArgs e) {
            // base.OnResize raises Resize, whose handler calls InitShow (velocity 20, timer on).
            // Reset then runs and turns the timer off with velocity 0, leaving the offset at
            // -Height. OnPaint later sees a stopped list above the top and restarts the timer, so
            // the slide-in still happens.
            base.OnResize(e);
            Reset();
        }

        protected override void OnPaintBackground(PaintEventArgs e) {
            //Override background erase to avoid flickering
        }

        protected override void OnPaint(PaintEventArgs e) {
            // While disabled, nothing is painted and the screen keeps its previous contents.
            if (Disabled) return;

            //Handle local drawing event onto backbuffer
            if (IsScrollStopped() && m_yOffset < 0) {
                // A list resting above the top (negative offset, zero velocity) gets its timer
                // restarted here. TimerTicker then nudges the velocity so the list returns to
                // offset 0.
                m_timer.Enabled = true;
            }

            // Nothing reaches the screen, not even the background, until Create has built the back
            // buffer and a pane exists for the selected tab.
            if (m_SliderControlGfxBuffer != null && CanvasIndex != null) {
                m_SliderControlGfxBuffer.Clear(Background);

                if (CanvasIndex.Items != null && CanvasIndex.Items.Count > 0) {
                    if (Cache) {
                        // Copies from the pre-rendered canvas the rectangle starting at (ClipLeft,
                        // m_yOffset + ClipTop), sized to the control minus the clip margins, and
                        // places it at (ClipLeft, ClipTop). For example, offset 100 with zero
                        // clips shows canvas rows 100 to 100 + Height. With a negative offset the
                        // source starts above the canvas, and that band stays Background.
                        m_SliderControlGfxBuffer.DrawImage(CanvasIndex.Canvas,
                                                           ClipLeft,
                                                           ClipTop,
                                                           new Rectangle(ClipLeft, m_yOffset + ClipTop, Width - ClipRight - ClipLeft, Height - ClipBottom - ClipTop),
                                                           GraphicsUnit.Pixel);
                    }
                    else {
                        // Uncached path: renders each item that overlaps the viewport into a
                        // temporary full-size bitmap.
                        using (var virtualCanvas = new Bitmap(Width, Height)) {
                            using (var drawer = Graphics.FromImage(virtualCanvas)) {
                                // The viewport expressed in canvas coordinates.
                                Rectangle currentRectangle = new Rectangle(0, m_yOffset, Width, Height);
                                int i = 0;
                                foreach (KeyValuePair<string, KineticListItem> itemPair in CanvasIndex.Items) {
                                    Rectangle elementRectangle = new Rectangle(itemPair.Value.X, itemPair.Value.Y, itemPair.Value.Width, itemPair.Value.Height);
                                    Rectangle commonRectangle = Rectangle.Intersect(currentRectangle, elementRectangle);

                                    if (Rectangle.Empty != commonRectangle) {
                                        Bitmap currentBitmap = itemPair.Value.Render();
                                        // The first overlapping item in enumeration order is
                                        // cropped from its bottom, because it may be cut off at
                                        // the top of the view. Later items are cropped from their
                                        // top. For example, an item at Y 90 with height 40 and
                                        // offset 100 overlaps at Y 100 with height 30, so rows 10
                                        // to 40 of the item are drawn at screen Y 0. This assumes
                                        // Items enumerates top to bottom.
                                        if (i == 0) {
                                            drawer.DrawImage(currentBitmap,
                                                             commonRectangle.X,
                                                             commonRectangle.Y - m_yOffset,
                                                             new Rectangle(0, itemPair.Value.Height - commonRectangle.Height,
                                                                           itemPair.Value.Width,
                                                                           commonRectangle.Height),
                                                             GraphicsUnit.Pixel);
                                        }
                                        else {
                                            drawer.DrawImage(currentBitmap,
                                                             commonRectangle.X,
                                                             commonRectangle.Y - m_yOffset,
                                                             new Rectangle(0, 0, itemPair.Value.Width, commonRectangle.Height),
                                                             GraphicsUnit.Pixel);
                                        }
                                        i++;
                                    }
                                }
                                m_SliderControlGfxBuffer.DrawImage(virtualCanvas, 0, 0);
                            }
                        }
                    }

                    //Handle selected item
                    if (SelectedItem != null) {
                        // Redraws the left-selected item in its selected look over the base image,
                        // at its canvas Y minus the offset; the using disposes that temporary
                        // render.
                        using (Bitmap rending = SelectedItem.RenderLeftSelected()) {
                            m_SliderControlGfxBuffer.DrawImage(rending, SelectedItem.X, SelectedItem.Y - m_yOffset, new Rectangle(0, 0, rending.Width, rending.Height), GraphicsUnit.Pixel);
                        }
                    }
                    else {
                        //drawing right selected item
                        KineticListItem rightSelectedItem = GetRightSelectedItem();

                        // A right-selected item is drawn only when there is no SelectedItem.
                        // GetRightSelectedItem scans all items on each paint.
                        if (rightSelectedItem != null) {
                            using (Bitmap rending = rightSelectedItem.RenderRightSelected()) {
                                m_SliderControlGfxBuffer.DrawImage(rending, rightSelectedItem.X, rightSelectedItem.Y - m_yOffset, new Rectangle(0, 0, rightSelectedItem.Width, rightSelectedItem.Height), GraphicsUnit.Pixel);
                            }
                        }
                    }

                    // Pins the last section header scrolled past to the top of the view. The
                    // header comes from HeaderList, which only Pane.Create fills, so a pane that
                    // was never created shows no pinned header.
                    m_ActiveHeader = CanvasIndex.GetAvtiveHeader(m_yOffset);
                    if (m_ActiveHeader != null) {
                        m_SliderControlGfxBuffer.DrawImage(m_ActiveHeader.Render(), 0, 0);
                    }

                    //Find Icon Slide Handling
                    if (m_FindIconSlide) {
                        //Find the first item
                        KineticListItem firstItem = GetFirstItemOnScreen(m_yOffset);

                        //build the image for item
                        if (firstItem != null) {
                            // Builds a 48 x 50 bubble showing the first character of the item
                            // nearest the middle of the view while the search icon is being
                            // dragged.
                            Bitmap iconBitmap = new Bitmap(48, 50);
                            using (Graphics buffer = Graphics.FromImage(iconBitmap))
                            {
                                using (Font font = new Font("Tahoma", 26, FontStyle.Regular))
                                {
                                    using (SolidBrush brush = new SolidBrush(Color.White))
                                    {
                                        StringFormat format = new StringFormat();
                                        format.Alignment = StringAlignment.Center;
                                        format.LineAlignment = StringAlignment.Center;

                                        buffer.Clear(Settings.SearchIconBackgroundColor);

                                        // The substring length is at most 1, so an empty title
                                        // yields an empty string instead of an exception.
                                        String firstCharDiplayer = firstItem.Title.Substring(0,
                                                                           firstItem.Title.Length > 1
                                                                               ? 1
                                                                               : firstItem.Title.Length);

                                        buffer.DrawString(firstCharDiplayer, font, brush,
                                                          new Rectangle(0, 0, 48,
                                                                      50), format);
                                        brush.Dispose();
                                    }

                                    buffer.Dispose();
                                    font.Dispose();
                                }
                            }

                            int top;
                            // Places the bubble 48 px above the search icon. If that would land
                            // within 20 px of the top, it goes 48 px below instead. For example,
                            // icon Y 15 gives top 63, and icon Y 200 gives top 152.
                            if ((GetFindIconY() - 48) < 20) {
                                top = GetFindIconY() + 48;
                            }
                            else {
                                top = (GetFindIconY() - 48);
                            }
                            // Blended at alpha 150 so the list stays visible under the bubble.
                            Transparency.DrawAlpha(m_SliderControlGfxBuffer,
                                                   iconBitmap,
                                                   150,
                                                   GetFindIconX(),
                                                   top);

                            iconBitmap.Dispose();
                        }
                    }

                    //Drawing find icon
                    if (m_FindIconSlide || m_MovementType == Direction.STOPPED) {
                        // The search icon is shown while it is being dragged or when the list is
                        // at rest, and hidden during scrolling.
                        ImageFactory.DrawTransparentImageOn(m_SliderControlGfxBuffer,
                                                          m_SearchIcon,
                                                          GetFindIconX(), GetFindIconY(),
                                                          Settings.SearchIconWidth, Settings.SearchIconHeight);
                    }
                    //DrawBottomTabsIcons
                    if (m_ShowBottomTabsOnMove || m_MovementType == Direction.STOPPED) {
                        // The bottom bar is hidden while the search slider is active, even at
                        // rest.
                        if (!m_FindIconSlide) {
                            // A 20 px strip across the bottom with a one-pixel separator line
                            // along its top edge.
                            using (Bitmap bottomTab = new Bitmap(Width, 20)) {
                                using (Graphics gfx = Graphics.FromImage(bottomTab)) {
                                    gfx.Clear(Settings.BottomBackgroundColor);

                                    using (Pen pen = new Pen(Settings.BottomLineColor))
                                        gfx.DrawLine(pen, 0, 0, Width, 0);

                                    m_SliderControlGfxBuffer.DrawImage(bottomTab,
                                                                       0, Height - 20);
                                }
                            }

                            //Drawing tabs
                            if (m_SelectedTab == 1 || m_ClickTabTimer.Tab == 1)
                            {
                                // Each tab icon uses its active image when the tab is current or
                                // is the pending target of m_ClickTabTimer, so the tapped tab
                                // lights up before the switch happens; tabs 2 to 4 below follow
                                // the same pattern.
                                ImageFactory.DrawTransparentImageOn(m_SliderControlGfxBuffer,
                                                         m_ActiveFavIcon,
                                                         Settings.Icon1X, Settings.Icon1Y,
                                                         Settings.Icon1Width, Settings.Icon1Height);
                            }
                            else
                            {
                                ImageFactory.DrawTransparentImageOn(m_SliderControlGfxBuffer,
                                                                    m_FavIcon,
                                                                    Settings.Icon1X, Settings.Icon1Y,
                                                                    Settings.Icon1Width, Settings.Icon1Height);
                            }

                            if (m_SelectedTab == 2 || m_ClickTabTimer.Tab == 2)
                            {
                                ImageFactory.DrawTransparentImageOn(m_SliderControlGfxBuffer,
                                                         m_ActiveAppsIcon,
                                                         Settings.Icon2X, Settings.Icon2Y,
                                                         Settings.Icon2Width, Settings.Icon2Height);
                            }
                            else
                            {
                                ImageFactory.DrawTransparentImageOn(m_SliderControlGfxBuffer,
                                                                    m_AppsIcon,
                                                                    Settings.Icon2X, Settings.Icon2Y,
                                                                    Settings.Icon2Width, Settings.Icon2Height);
                            }

                            if (m_SelectedTab == 3 || m_ClickTabTimer.Tab == 3)
                            {
                                ImageFactory.DrawTransparentImageOn(m_SliderControlGfxBuffer,
                                                         m_ActiveThreadIcon,
                                                         Settings.Icon3X, Settings.Icon3Y,
                                                         Settings.Icon3Width, Settings.Icon3Height);
                            }
                            else
                            {
                                ImageFactory.DrawTransparentImageOn(m_SliderControlGfxBuffer,
                                                                    m_ThreadIcon,
                                                                    Settings.Icon3X, Settings.Icon3Y,
                                                                    Settings.Icon3Width, Settings.Icon3Height);
                            }

                            if (m_SelectedTab == 4 || m_ClickTabTimer.Tab == 4)
                            {
                                ImageFactory.DrawTransparentImageOn(m_SliderControlGfxBuffer,
                                                         m_ActiveCloseIcon,
                                                         Settings.Icon4X, Settings.Icon4Y,
                                                         Settings.Icon4Width, Settings.Icon4Height);
                            }
                            else
                            {
                                ImageFactory.DrawTransparentImageOn(m_SliderControlGfxBuffer,
                                                                    m_CloseIcon,
                                                                    Settings.Icon4X, Settings.Icon4Y,
                                                                    Settings.Icon4Width, Settings.Icon4Height);
                            }
                        }
                    }
                }
                // Blits the finished back buffer in one draw. When the pane has no items, this is
                // just the Background fill.
                e.Graphics.DrawImage(m_SliderControlBitmap, 0, 0);
            }
        }

        protected override void OnMouseDown(MouseEventArgs e) {
            if (Disabled) return;

            // base handling runs before the state below is reset; IsClicked in OnMouseUp belongs
            // to the base class.
            base.OnMouseDown(e);

            //Stop on DOWN event
            Capture = true;
            // The velocity is not zeroed here. While Capture is set, TimerTicker skips all
            // movement, so the list halts under the finger until OnMouseUp computes a new
            // velocity.
            m_MovementType = Direction.STOPPED;
            m_oldX = e.X;
            m_oldY = e.Y;

            // Press origin, used by GetFingerMovementType to classify the whole drag as vertical
            // or horizontal.
            m_MouseDownClickX = e.X;
            m_MouseDownClickY = e.Y;

            // Start point of the fling distance measured in OnMouseUp.
            m_DistanceStartY = e.Y;

            // Press Y that IsItemClicked compares against; reset to -1 on release.
            m_MouseDownY = e.Y;
            // A press inside the 48 px square at the search icon's current position starts slider
            // mode (exclusive bounds) and zeroes the velocity.
            if (m_oldX > GetFindIconX() && m_oldX < (GetFindIconX() + 48) &&
                m_oldY > GetFindIconY() && m_oldY < (GetFindIconY() + 48)) {
                m_FindIconSlide = true;
                Stop();
            }

            // Forwards the press to whichever item is under the finger, in canvas coordinates.
            KineticListItem item = GetPressedItem(e);
            if (item != null) item.onMouseDown(e);

            // Start time for the fling speed calculation.
            m_StartTime = Environment.TickCount;
        }

        protected override void OnMouseMove(MouseEventArgs e) {
            if (Disabled) return;
            
            base.OnMouseMove(e);

            //Scroll on MOVE event
            if (SelectedItem != null)
                SelectedItem = null;

            // Only left-button drags move anything. A drag whose horizontal distance from the
            // press point exceeds its vertical distance is ignored: no scrolling and no forwarding
            // to items.
            if (e.Button == MouseButtons.Left) {
                m_MovementType = GetFingerMovementType(e.X, e.Y);

                if (m_MovementType == Direction.VERTICAL) {
                    if (m_FindIconSlide) {
                        // Subtracts the 15 px top margin and the 24 px half-icon so the icon
                        // centres under the finger. Accepted finger positions satisfy 0 < y <
                        // Height - 75; for example, Height 320 accepts e.Y from 40 to 283.
                        int yCorrection = e.Y - 15 - 24;
                        if (yCorrection > 0 && yCorrection < (Height - 15 - 48 - 12)) {
                            m_FindIconYOffset = yCorrection;
                            // Maps the slider position to a list offset: -BottomPaneMargin +
                            // sliderOffset * GetQuickSlide(). For example, canvas 2000, Height 320
                            // and margin 100 give a quick slide of 8, so slider offset 100 jumps
                            // to list offset 700.
                            m_yOffset = (-m_BottomPaneMargin) + m_FindIconYOffset * GetQuickSlide();
                            Invalidate();
                        }
                        // Returns so a slider drag does not also drag the list.
                        return;
                    }

                    // Moves the list by the finger's vertical delta since the last event.
                    CalculateDistance(e);

                    KineticListItem item = GetPressedItem(e);
                    if (item != null) item.onMouseMove(e);
                }
            }
        }

        protected override void OnMouseUp(MouseEventArgs e) {
            if (Disabled) return;

            base.OnMouseUp(e);

            // Looked up before anything else, using the current offset and the release point.
            KineticListItem pressedItem = GetPressedItem(e);
            if (IsClicked()) {
                // A tab icon tap is tested against m_oldX and m_oldY, which hold the press point
                // or the last drag point. Tapping a tab that is not current stops scrolling and
                // schedules the switch on m_ClickTabTimer. Tapping the current tab does nothing.
                if (IsIconClicked(Settings.Icon1X, Settings.Icon1Y, Settings.Icon1Width, Settings.Icon1Height) && m_SelectedTab != 1) {
                    Stop();
                    m_MovementType = Direction.STOPPED;
                    m_ClickTabTimer.Tab = 1;
                    m_ClickTabTimer.Enabled = true;
                }

                else if (IsIconClicked(Settings.Icon2X, Settings.Icon2Y, Settings.Icon2Width, Settings.Icon2Height) && m_SelectedTab != 2) {
                    Stop();
                    m_MovementType = Direction.STOPPED;
                    m_ClickTabTimer.Tab = 2;
                    m_ClickTabTimer.Enabled = true;
                }

                else if (IsIconClicked(Settings.Icon3X, Settings.Icon3Y, Settings.Icon3Width, Settings.Icon3Height) && m_SelectedTab != 3) {
                    Stop();
                    m_MovementType = Direction.STOPPED;
                    m_ClickTabTimer.Tab = 3;
                    m_ClickTabTimer.Enabled = true;
                }

                else if (IsIconClicked(Settings.Icon4X, Settings.Icon4Y, Settings.Icon4Width, Settings.Icon4Height) && m_SelectedTab != 4) {
                    Stop();
                    m_MovementType = Direction.STOPPED;
                    m_ClickTabTimer.Tab = 4;
                    m_ClickTabTimer.Enabled = true;
                }
            }

            // Counts as an item click when the release is within one item height of the press,
            // vertically only; the horizontal distance is not checked.
            if (pressedItem != null && IsItemClicked(e, pressedItem.Height)) {
                Stop();
                pressedItem = GetPressedItem(e);
                if (pressedItem != null) pressedItem.onMouseUp(e);
            }

            //Finger movement, speed up the scroll
            if (m_FindIconSlide == false) {
                // Fling: velocity = distance * inertia / elapsed ms, where an upward finger gives
                // a positive distance and a larger offset. For example, 150 px in 100 ms with an
                // inertia of 10 gives 15, then clamped to plus or minus MaxVelocity. This also
                // runs after a tap, where a small distance yields a small or zero velocity. An
                // elapsed time of 0 skips the fling.
                int timeDistance = (Environment.TickCount - m_StartTime);
                int yDistance = m_DistanceStartY - e.Y;
                if (timeDistance != 0) {
                    int flingValue;
                    if (yDistance > 0) {
                        flingValue = yDistance * Settings.scrollUpInertia / timeDistance;
                    }
                    else {
                        flingValue = yDistance * Settings.scrollDownInertia / timeDistance;
                    }

                    m_Velocity = flingValue;

                    ClipVelocity(ref m_Velocity);
                    m_DistanceStartY = 0;
                    // The timer is started even when the velocity is 0; TimerTicker then stops it,
                    // or pulls the list back if it is above the top.
                    m_timer.Enabled = true;
                }
            }
            // Returns the search icon to its top position and leaves slider mode.
            m_FindIconYOffset = 0;
            m_FindIconSlide = false;
            // -1 marks that no press is active.
            m_MouseDownY = -1;
            m_oldX = -1;
            m_oldY = -1;
            // Releasing capture lets TimerTicker move the list again.
            Capture = false;
            Invalidate();
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Converts the touch point to canvas coordinates and returns the first item, in
        /// enumeration order, that strictly contains it, so points on an item's edge miss it. The
        /// result is null when there is no pane or the point lies above the canvas or below
        /// CanvasIndex.Height.
        /// </summary>
        private KineticListItem GetPressedItem(MouseEventArgs e) {
            int x = e.X;
            int y = m_yOffset + e.Y;
            if (CanvasIndex != null && y > 0 && y < CanvasIndex.Height) {
                foreach (KeyValuePair<string, KineticListItem> itemPair in CanvasIndex.Items) {
                    if (x > itemPair.Value.X && x < (itemPair.Value.X + itemPair.Value.Width) &&
                        y > itemPair.Value.Y && y < (itemPair.Value.Y + itemPair.Value.Height)) {
                        return itemPair.Value;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Scans every item for the right-selected flag; CanvasIndex must not be null, which
        /// OnPaint checks before calling this.
        /// </summary>
        public KineticListItem GetRightSelectedItem() {
            foreach (
                KeyValuePair<string, KineticListItem> itemPair in CanvasIndex.Items) {
                if (itemPair.Value.RightSelected) {
                    return itemPair.Value;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the first item in enumeration order whose Y exceeds YOffset + Height / 2 minus
        /// the item's own height, which is the first item reaching below the middle of the view.
        /// For example, offset 400, Height 320 and height 40 pick the first item with Y above 520.
        /// </summary>
        private KineticListItem GetFirstItemOnScreen(int YOffset) {
            foreach (KeyValuePair<string, KineticListItem> itemPair in CanvasIndex.Items) {
                if (itemPair.Value.Y > (YOffset + Height / 2 - itemPair.Value.Height)) {
                    return itemPair.Value;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the first item in enumeration order whose bottom edge exceeds YOffset + Height
        /// minus its own height.
        /// </summary>
        private KineticListItem GetLastItemOnScreen(int YOffset) {
            foreach (KeyValuePair<string, KineticListItem> itemPair in CanvasIndex.Items) {
                if (itemPair.Value.Y + itemPair.Value.Height > (YOffset + Height - itemPair.Value.Height)) {
                    return itemPair.Value;
                }
            }
            return null;
        }

        private bool IsIconClicked(int x, int y, int width, int height) {
            // Exclusive bounds, tested against the last recorded pointer position and not the
            // release event.
            return (m_oldX > x && m_oldX < (x + width) && m_oldY > y && m_oldY < (y + height));
        }

        /// <summary>
        /// Called after every drag step and timer tick. Trace with MaxVelocity 20: offset exactly 0
        /// stops. Offset -60 sets velocity 60 / 5 = 12, pushing the list back down toward 0, and
        /// the pull weakens as the offset shrinks; under 5 px it rounds to 0. Past the bottom
        /// threshold (IsLastItem), a fixed -6 pulls the list back up each tick. Any other positive
        /// offset keeps its velocity.
        /// </summary>
        private void ClipScrollPosition() {
            //Stop on the TOP
            if (m_yOffset == 0) {
                Stop();
                return;
            }

            //Reverse the direction on the hit from the TOP of the list
            if (m_yOffset < 0) {
                m_Velocity = (-m_yOffset) / (MaxVelocity / 4);
                return;
            }

            if (IsLastItem()) {
                m_Velocity = -6;
            }

        }

        private bool IsLastItem() {
            // True with no pane, or once the offset passes the canvas height minus a quarter
            // screen. For example, canvas 2000 and Height 320 give a threshold of 1920.
            return CanvasIndex == null || (m_yOffset > (CanvasIndex.Height - Height / 4));
        }

        /// <summary>
        /// Counts ticks for the whole lifetime of the control and is never reset; only its value
        /// modulo 10 matters.
        /// </summary>
        private int m_timerCount;
        private void TimerTicker(object sender, EventArgs e) {
            // While a finger holds capture, ticks do nothing, not even repaint.
            if (Capture == false) {
                if (IsScrollStopped() == false) {
                    m_MovementType = Direction.VERTICAL;
                    m_yOffset += m_Velocity;
                    ClipScrollPosition();

                    // Every tenth tick moves the velocity one step toward 0.
                    if ((++m_timerCount % 10) == 0) {
                        if (m_Velocity < 0) {
                            m_Velocity++;
                        }
                        else if (m_Velocity > 0) {
                            m_Velocity--;
                        }
                    }
                }

                // A list stopped above the top gets velocity 1 so it keeps creeping down.
                // ClipScrollPosition recomputes the velocity from the remaining distance, and this
                // may repeat until the offset is exactly 0. Otherwise the timer shuts off and the
                // list counts as STOPPED.
                if (IsScrollStopped()) {
                    if (m_yOffset < 0) {
                        m_Velocity = 1;
                    }
                    else {
                        m_timer.Enabled = false;
                        m_MovementType = Direction.STOPPED;
                    }
                }
                Invalidate();
            }
        }

        private bool IsScrollStopped() {
            return m_Velocity == 0;
        }

        private int GetQuickSlide() {
            // Ratio of the total scroll range (canvas + screen + margin) to the slider track
            // (Height - 30), using integer division. For example, (2000 + 320 + 100) / 290 = 8.
            // The control must be taller than 30 px.
            return (CanvasIndex.Height + Height + m_BottomPaneMargin) / ((Height - 15 - 15));
        }

        private Direction GetFingerMovementType(int X, int Y) {
            int xDistance = Math.Abs(m_MouseDownClickX - X);
            int yDistance = Math.Abs(m_MouseDownClickY - Y);

            // Ties count as vertical, so a finger that has not moved is treated as vertical.
            return xDistance <= yDistance ? Direction.VERTICAL : Direction.HORIZONTAL;
        }

        private int GetFindIconX() {
            // Right-aligns the icon with a 15 px margin, both scaled by ResolutionFactor; factor 1
            // and Width 240 give X 177.
            return Width - 48 * Settings.ResolutionFactor - 15 * Settings.ResolutionFactor;
        }

        private int GetFindIconY() {
            // The top margin plus the current slider displacement.
            return 15 * Settings.ResolutionFactor + m_FindIconYOffset;
        }

        ///<summary>
        ///  Calculate scrolling vertical distance 
        ///</summary>
        ///<param name = "e"></param>
        private void CalculateDistance(MouseEventArgs e) {
            // Finger moving up gives a positive distance, which raises the offset and moves
            // content upward. ClipScrollPosition only adjusts the velocity, so a drag can pull the
            // list above the top freely.
            int Distance = GetDistance(e);
            m_yOffset += Distance;
            ClipScrollPosition();

            m_oldX = e.X;
            m_oldY = e.Y;
            Invalidate();
        }

        private int GetDistance(MouseEventArgs e) {
            return m_oldY - e.Y;
        }

        private bool IsItemClicked(MouseEventArgs e, int itemHeight) {
            // Only vertical travel is compared, against the pressed item's height.
            return (Math.Abs(e.Y - m_MouseDownY) < itemHeight);
        }

        /// <summary>
        ///   Resets control on any change
        /// </summary>
        private void Reset() {
            // Skipped while m_updating is set. Otherwise it halts the timer, drops capture, zeroes
            // the velocity and repaints; the offset is left as is.
            if (m_updating == false) {
                m_timer.Enabled = false;
                Capture = false;

                Stop();
                Invalidate();
            }
        }

        /// <summary>
        ///   Disposes backbuffer of the control
        /// </summary>
        private void CleanupBackBuffer() {
            // The Graphics is disposed along with its bitmap. Both become null, which makes
            // OnPaint skip drawing until Create runs again.
            if (m_SliderControlBitmap != null) {
                m_SliderControlBitmap.Dispose();
                m_SliderControlBitmap = null;

                m_SliderControlGfxBuffer.Dispose();
                m_SliderControlGfxBuffer = null;
            }
        }

        private void ClipVelocity(ref int velocity) {
            // Clamps to the range from -m_maxVelocity to m_maxVelocity; for example, 35 becomes 20
            // and -50 becomes -20.
            velocity = Math.Min(velocity, m_maxVelocity);
            velocity = Math.Max(velocity, -m_maxVelocity);
        }

        #endregion

        #region Private fields

        /// <summary>
        /// Back buffer built by Create and composed in OnPaint.
        /// </summary>
        private Bitmap m_SliderControlBitmap;
        private Graphics m_SliderControlGfxBuffer;
        #endregion

        #region public properties

        /// <summary>
        /// The four clip margins are left out of the cached canvas copy in OnPaint, so those bands
        /// show Background. The uncached path ignores them.
        /// </summary>
        public int ClipTop {
            get { return m_ClipTop; }
            set { m_ClipTop = value; }
        }

        public int ClipLeft {
            get { return m_ClipLeft; }
            set { m_ClipLeft = value; }
        }

        public int ClipRight {
            get { return m_ClipRight; }
            set { m_ClipRight = value; }
        }

        public int ClipBottom {
            get { return m_ClipBottom; }
            set { m_ClipBottom = value; }
        }

        private int m_ClipTop;
        private int m_ClipLeft;
        private int m_ClipRight;
        private int m_ClipBottom;

        public int SelectedTab
        {
            // Changing the tab switches which pane CanvasIndex returns. The offset, back buffer
            // and timer are left as they are.
            get { return m_SelectedTab; }
            set { m_SelectedTab = value; }
        }

        public int BottomPaneMargin
        {
            // Shifts the search-slider mapping and the quick-slide ratio.
            get { return m_BottomPaneMargin; }
            set { m_BottomPaneMargin = value; }
        }

        public bool OrientationCheckEnabled
        {
            // When true, a resize in any of the three checked orientations disposes the current
            // pane.
            get { return m_OrientationCheckEnabled; }
            set { m_OrientationCheckEnabled = value; }
        }

        /// <summary>
        /// Pane of the selected tab
        /// </summary>
        public Pane CanvasIndex
        {
            get {
                // Returns null when no pane is registered for the current tab; callers must check.
                if (!m_Panes.ContainsKey(m_SelectedTab)) {
                    return null;
                }
                return m_Panes[m_SelectedTab];
            }
            // Stores or replaces the pane under the current tab; a replaced pane is not disposed
            // here.
            set { m_Panes[m_SelectedTab] = value; }
        }

        public Dictionary<int, Pane> PaneIndex
        {
            // Exposes the live dictionary, so outside changes affect the control directly.
            get { return m_Panes; }
        }

        public int MaxVelocity
        {
            // Setting this below 4 makes the MaxVelocity / 4 divisor in ClipScrollPosition zero.
            get { return m_maxVelocity; }
            set { m_maxVelocity = value; }
        }

        #endregion

        /// <summary>
        /// Starts at 0, which matches none of tab icons 1 to 4 until a tab is set.
        /// </summary>
        private int m_SelectedTab;
        private bool m_OrientationCheckEnabled;

        /// <summary>
        /// Milliseconds from Environment.TickCount; the subtraction in OnMouseUp still gives the
        /// right interval across a wrap.
        /// </summary>
        private int m_StartTime;

        /// <summary>
        /// Press point, kept for the whole gesture for direction classification.
        /// </summary>
        private int m_MouseDownClickX;
        private int m_MouseDownClickY;

        /// <summary>
        /// Last pointer position; -1 when no press is active.
        /// </summary>
        private int m_oldX;
        private int m_oldY;

        /// <summary>
        /// Y where the current fling measurement began.
        /// </summary>
        private int m_DistanceStartY;
        /// <summary>
        /// Canvas row shown at the top of the view. Negative values mean the view is above the
        /// content, which triggers the bounce-back.
        /// </summary>
        private int m_yOffset;

        #region Kinetic Helper classes, enum, delegates events

        /// <summary>
        /// A timer that also carries the tab number to switch to.
        /// </summary>
        private class TabClickTimer : Timer {
            public int Tab;
        }
        /// <summary>
        /// Movement state read by OnPaint to decide which overlays to draw.
        /// </summary>
        private enum Direction {
            STOPPED, HORIZONTAL, VERTICAL
        }

        /// <summary>
        /// One tab's content: items keyed by name, the section headers among them, and an optional
        /// pre-rendered canvas whose size is kept in Width and Height.
        /// </summary>
        public class Pane : IDisposable
        {
            public Pane() { }

            /// <summary>
            /// Progress callback signature; the int is a percentage.
            /// </summary>
            public delegate void PaneEventHandler(object source,
                                                  int procentage);

            /// <summary>
            /// Invoked by Create every tenth item with the percentage rendered so far.
            /// </summary>
            public PaneEventHandler OnItemRender;

            /// <summary>
            /// Keys are item names. Enumeration order matters, because lookups and uncached drawing
            /// assume the items run top to bottom.
            /// </summary>
            private Dictionary<string, KineticListItem> items =
                new Dictionary<string, KineticListItem>();

            /// <summary>
            /// Filled by Create from the HeaderListItem entries in Items and searched by
            /// GetAvtiveHeader.
            /// </summary>
            private List<HeaderListItem> m_HeaderList = new List<HeaderListItem>();

            public List<HeaderListItem> HeaderList
            {
                get { return m_HeaderList; }
                set { m_HeaderList = value; }
            }

            public Bitmap Canvas {
                get { return m_Canvas; }
                set { m_Canvas = value; }
            }

            private Bitmap m_Canvas;

            /// <summary>
            /// Set by Create. Height bounds hit tests, the bottom bounce threshold and the
            /// quick-slide ratio.
            /// </summary>
            public int Width;
            public int Height;

            public Dictionary<string, KineticListItem> Items {
                get { return items; }
                set { items = value; }
            }

            /// <summary>
            /// Walks headers from last to first and returns the first whose Y is strictly above the
            /// offset, assuming headers were added in ascending Y. For example, headers at 0, 300
            /// and 700 with offset 350 return the one at 300. At offset 0 no header qualifies, so
            /// none is pinned.
            /// </summary>
            public HeaderListItem GetAvtiveHeader(int offsetY) {
                int count = m_HeaderList.Count;

                if(count == 0) {
                    return null;
                }

                for (int i = count; i > 0; i--) {
                    HeaderListItem header = m_HeaderList[i-1];

                    if (header.Y < offsetY) {
                        return header;
                    }
                }

                return null;
            }


            /// <summary>
            /// Bounding size measured from the origin: the largest right edge and the largest
            /// bottom edge over all items. For example, items ending at (240, 60) and (240, 1900)
            /// give 240 x 1900. With no items it falls back to the stored Width and Height, which
            /// are 0 before Create.
            /// </summary>
            public Dimensions CaluclateDimensions() {
                if (Items.Count == 0) {
                    return new Dimensions {
                        Height = Height,
                        Width = Width
                    };
                }

                int canvasWidth = 0;
                int canvasHeight = 0;

                int current;
                int objHeight;

                foreach (KeyValuePair<string, KineticListItem> item in Items) {
                    current = item.Value.X + item.Value.Width;
                    objHeight = item.Value.Y + item.Value.Height;

                    if (canvasWidth < current) {
                        canvasWidth = current;
                    }
                    if (canvasHeight < objHeight) {
                        canvasHeight = objHeight;
                    }
                }

                return new Dimensions {
                    Height = canvasHeight,
                    Width = canvasWidth
                };
            }

            /// <summary>
            /// Releases the canvas, headers and items, then replaces Items with a fresh dictionary,
            /// so the pane can be refilled and created again. GC.Collect forces a collection to
            /// reclaim the released memory promptly.
            /// </summary>
            public void Dispose() {
                if (m_Canvas != null) {
                    m_Canvas.Dispose();
                    m_Canvas = null;
                }

                foreach (HeaderListItem header in m_HeaderList) {
                    header.Dispose();
                }

                m_HeaderList.Clear();

                foreach (KeyValuePair<string, KineticListItem> itemPair in Items) {
                    itemPair.Value.Dispose();
                }

                Items.Clear();
                Items = new Dictionary<string, KineticListItem>();

                GC.Collect();
            }

            /// <summary>
            /// Stores the size, replaces any old canvas, and draws each item's Render() at its X
            /// and Y. Header items are appended to HeaderList here without clearing it first;
            /// Dispose is what empties it.
            /// </summary>
            public void Create(int width, int height) {
                Width = width;
                Height = height;

                if (m_Canvas != null) {
                    m_Canvas.Dispose();
                    m_Canvas = null;
                    GC.Collect();
                }

                m_Canvas = new Bitmap(width, height);
                using (var drawer = Graphics.FromImage(m_Canvas)) {
                    int totalItems = Items.Count;
                    int current = 0;

                    foreach (KeyValuePair<string, KineticListItem> itemPair in Items) {
                        current++;
                        if (itemPair.Value is HeaderListItem) {
                            m_HeaderList.Add((HeaderListItem)itemPair.Value);
                        }
                        drawer.DrawImage(itemPair.Value.Render(),
                                         itemPair.Value.X,
                                         itemPair.Value.Y);

                        // Reports progress every tenth item. With 45 items the reports are 22, 44,
                        // 66 and 88, and 100 appears only when the count is a multiple of 10. An
                        // empty Items skips the loop, so there is no division by zero.
                        if (OnItemRender != null && current % 10 == 0) {
                            OnItemRender(this, (current * 100) / totalItems);
                        }

                        // Forces a collection after every item to reclaim memory between renders.
                        GC.Collect();
                    }
                }
            }
        }

        /// <summary>
        /// Builds the item dictionaries shown in the tabs from XML settings, a downloaded XML list,
        /// Start Menu shortcuts and running processes. Each set except RunningApps is built on
        /// first access and cached.
        /// </summary>
        public class PaneItemContent {
            /// <summary>
            /// Factory that decides which LaunchableListItem subclass GetGroups creates for each
            /// App node.
            /// </summary>
            public delegate LaunchableListItem ObjectGetter(KineticPaneControl parent);

            /// <summary>
            /// Settings object
            /// </summary>
            private readonly XmlElement m_Settings;

            /// <summary>
            /// Parent control
            /// </summary>
            private readonly KineticPaneControl m_Parent;

            #region fields

            /// <summary>
            /// Buffer of all items
            /// </summary>
            private Dictionary<string, KineticListItem> m_Releases;

            /// <summary>
            /// Buffer of all items
            /// </summary>
            private Dictionary<string, KineticListItem> m_Favorites;

            /// <summary>
            /// Buffer of all items
            /// </summary>
            private Dictionary<string, KineticListItem> m_All;

            /// <summary>
            /// Buffer of all items
            /// </summary>
            private Dictionary<string, KineticListItem> m_ControlPanel;

            /// <summary>
            /// Buffer of all items
            /// </summary>
            private Dictionary<string, KineticListItem> m_RunningApps;

            /// <summary>
            /// Shortcut name mapped to its shortcut file; alphabetically ordered once built.
            /// </summary>
            private Dictionary<string, FileInfo> m_ApplicationsIndex;

            /// <summary>
            /// Icon file names relative to Settings.IconsFolder, keyed by display caption or
            /// executable name. Lookups are exact and case-sensitive, and several keys share one
            /// icon.
            /// </summary>
            private readonly Dictionary<string, string> m_Icons 
                = new Dictionary<string, string> {
                    {"iGO", @"\igo8.png"},
                    {"iGO8", @"\igo8.png"},
                    {"Google Maps", @"\map.png"},
                    {"AutoMapa 5", @"\map.png"},
                    {"Aparat", @"\camera.png"},
                    {"ActiveSync", @"\activesync.png"},
                    {"OggSync", @"\oggsync.png"},
                    {"ogsync.exe", @"\oggsync.png"},
                    {"Favorites", @"\favorites.png"},
                    {"Zegar", @"\alarm.png"},
                    {"Clock", @"\alarm.png"},
                    {"Wyszukaj", @"\search.png"},
                    {"Find", @"\search.png"},
                    {"Windows Live", @"\msn_protocol.png"},
                    {"Messenger", @"\msn.png"},
                    {"Pocket MSN", @"\msn.png"},
                    {"MSN Messenger", @"\msn.png"},
                    {"Calendar", @"\date.png"},
                    {"Skype", @"\skype.png"},
                    {"Album multimedialny", @"\image_folder.png"},
                    {"Pictures", @"\image_folder.png"},
                    {"Contacts", @"\addressbook.png"},
                    {"RPhoneMan.exe", @"\mobile.png"},
                    {"Kontakty", @"\addressbook.png"},
                    {"SIM Contacts", @"\addressbook.png"},
                    {"simupload.exe", @"\addressbook.png"},
                    {"Edytor Wideo", @"\video.png"},
                    {"Kalendarz", @"\date.png"},
                    {"Kalkulator", @"\calc.png"},
                    {"Calculator", @"\calc.png"},
                    {"Music ID", @"\folder_music.png"},
                    {"AM Music ID", @"\folder_music.png"},
                    {"Notatki", @"\notes.png"},
                    {"Notes", @"\notes.png"},
                    {"Spb Backup", @"\package.png"},
                    {"Pocket Word", @"\word.png"},
                    {"Word Mobile", @"\word.png"},
                    {"pword.exe", @"\word.png"},
                    {"Excel Mobile", @"\excel.png"},
                    {"Pocket Excel", @"\excel.png"},
                    {"PowerPoint Mobile", @"\powerpoint.png"},
                    {"ThumbCal", @"\calendar.png"},
                    {"Zadania", @"\task.png"},
                    {"Tasks", @"\task.png"},
                    {"Day View", @"\calendar.png"},
                    {"New Task", @"\new_task.png"},
                    {"New Appointment", @"\new_appointment.png"},
                    {"Telefon", @"\phone.png"},
                    {"Phone", @"\phone.png"},
                    {"S2P", @"\music.png"},
                    {"Bubble Breaker", @"\bubbles.png"},
                    {"jawbreaker.exe", @"\bubbles.png"},
                    {"Jawbreaker", @"\bubbles.png"},
                    {"Pasjans", @"\cards.png"},
                    {"Solitaire", @"\cards.png"},
                    {"Menu główne", @"\menu.png"},
                    {"Start Menu", @"\menu.png"},
                    {"Menu", @"\menu.png"},
                    {"Palringo", @"\palringo.png"},
                    {"Touch Player", @"\multimedia.png"},
                    {"Podgląd TV", @"\tv.png"},
                    {"Menedżer zadań", @"\process.png"},
                    {"Task manager", @"\process.png"},
                    {"Eksplorator plików", @"\explorer.png"},
                    {"Resco File Explorer", @"\explorer.png"},
                    {"fexplorer.exe", @"\explorer.png"},
                    {"File Explorer", @"\explorer.png"},
                    {"Opera Browser", @"\opera.png"},
                    {"Opera9.exe", @"\opera.png"},
                    {"Przełączanie zadań", @"\task_switch.png"},
                    {"Mobile Task Manager", @"\task_switch.png"},
                    {"Udostępnianie Internetu", @"\sharecon.png"},
                    {"Java", @"\java.png"},
                    {"Czytnik danych RSS", @"\rss.png"},
                    {"S2V", @"\photo.png"},
                    {"Obsługa wiadomości", @"\gmail.png"},
                    {"tmail.exe", @"\gmail.png"},
                    {"SMS Inbox", @"\kmail.png"},
                    {"Streaming Player", @"\film.png"},
                    {"Windows Media", @"\S2P.png"},
                    {"Pomoc", @"\help.png"},            
                    {"Help", @"\help.png"},
                    {"Spis połączeń", @"\mobile.png"},
                    {"Slajdy ze zdjęć", @"\slides.png"},
                    {"Options", @"\development.png"},
                    {"Control Panel", @"\development.png"},
                    {"Lexisgoo", @"\keyboard_layout.png"},
                    {"Inteligentny konwerter", @"\spread.png"},
                    {"Podkasty", @"\anounce.png"},
                    {"FingerPoint.exe", @"\fingerprint.png"},
                    {"FingerPoint", @"\fingerprint.png"},
                    {"Cyfrowa ramka", @"\image.png"},
                    {"Finger Keyboard", @"\fkb.png"},
                    {"SIPChange", @"\keyboard.png"},
                    {"S2U2 Settings", @"\development.png"},
                    {"Wiadomości", @"\gmail.png"},
                    {"Aplikacje Google", @"\google.png"},
                    {"youtubeplay", @"\youtube.png"},
                    {"iLock2", @"\lock.png"},
                    {"shell32.exe", @"\home.png"},
                    {"Plus Mega", @"\kservices.png" },
                    {"PowerGuard", @"\battery.png"},
                    {"Internet Explorer", @"\iexplorer.png"},
                    {"iexplorer.exe", @"\iexplorer.png"},
                    {"OneNoteMobile.exe", @"\onenote.png"},
                    {"OneNote Mobile", @"\onenote.png"},
                    {"Finger Point Launcher", @"\fingerprint.png"},
                    {"Memory", @"\memory.png"},
                    {"Battery", @"\battery.png"},
                    {"Today Screen", @"\home.png"},
                    {"Bluetooth", @"\bluetooth.png"},
                    {"Password", @"\password.png"},
                    {"Add/Remove Programs", @"\harddrive.png"},
                    {"Radio FM", @"\radio.png"},
                    {"Wifi", @"\remote.png"},
                    {"Sounds & Notification", @"\sounds.png"},
                    {"Connections", @"\sharecon.png"},
                    {"Certificates", @"\password.png"},
                    {"Regional settings", @"\keyboard_layout.png"}
                };
            #endregion

            /// <summary>
            /// Only stores references; no content is loaded until a getter is read.
            /// </summary>
            public PaneItemContent(XmlElement settings, KineticPaneControl parent) { 
                m_Settings = settings;
                m_Parent = parent;
            }

            #region Getters
            public Dictionary<string, KineticListItem> Releases {
                get {
                        // Downloads and parses the release list on first access. If the download
                        // or the XML parse throws, a message box appears and m_Releases stays
                        // null, so the getter returns null and the next access tries again.
                        if (m_Releases == null) {
                            try {
                                      XmlDocument releasesDoc = new XmlDocument();

                                     releasesDoc.LoadXml(PocketLibrary.IO.File.DownloadAsString("http://releases.example/download.php"
                                            , 10000));

                                    m_Releases = new Dictionary<string, KineticListItem>();
                                    m_Releases = GetGroups(releasesDoc.SelectNodes("/FingerPoint/Group"), null,
                                                           delegate(KineticPaneControl control) {
                                                               return new ReleaseListItem(control);
                                                           });
                                }
                                catch (Exception) {
                                    
                                    MessageBox.Show("Can not connect to the Internet! Turn on you wifi/gprs and try again!");
                                }

                        }

                    return m_Releases;
                }
            }

            public Dictionary<string, KineticListItem> Favorites {
                get {
                    // The synthetic "New releases" entry always comes first, followed by the
                    // configured favorite groups. A configured group or app with that same name
                    // would make Add throw on the duplicate key.
                    if (m_Favorites == null) {

                        m_Favorites = new Dictionary<string, KineticListItem>();

                        NewTabListItem releaseItem = new NewTabListItem(m_Parent);
                        releaseItem.LeftSelected = false;
                        releaseItem.RightSelected = false;
                        releaseItem.Title = "New releases";
                        releaseItem.Name = "New releases";
                        releaseItem.SubTitle = "See new apps in the Net";
                        releaseItem.Icon = Settings.IconsFolder + @"\globe.png";
                        m_Favorites.Add(releaseItem.Name, releaseItem);

                        Dictionary<string, KineticListItem> favorites = GetGroups(
                            m_Settings.SelectNodes("/FingerPoint/Favorites/Group"),
                            null,
                            delegate(KineticPaneControl x)
                            {
                                return new ProgramListItem(x);
                            });

                        foreach (KeyValuePair<string, KineticListItem> item in favorites)
                        {
                            
                            m_Favorites.Add(item.Key,
                                            item.Value);
                        }

                    }
                    return m_Favorites;
                }
            }

            public Dictionary<string, KineticListItem> All
            {
                get {
                    // Lists every indexed shortcut except the one keyed "icon". When
                    // ExcludeFavorites is set, it also leaves out names that are Favorites keys,
                    // which builds Favorites as a side effect. The subtitle is the shortcut's
                    // creation date, and the icon is an empty string when m_Icons has no match.
                    if (m_All == null) {
                        m_All = new Dictionary<string, KineticListItem>();

                        foreach (KeyValuePair<string, FileInfo> application in ApplicationsIndex) {
                            if (application.Key != "icon" && 
                                (!Settings.ExcludeFavorites || !Favorites.ContainsKey(application.Key))) {
                                ProgramListItem item = new ProgramListItem(m_Parent);

                                item.Title = application.Key;
                                item.Name = application.Key;
                                item.SubTitle = application.Value.CreationTime.ToLongDateString();
                                item.BackgroundColor = Color.White;

                                item.Icon = GetIcon(application.Key);

                                item.Program = application.Value;

                                m_All.Add(application.Key, item);
                            }
                        }
                    }

                    return m_All;
                }
            }

            public Dictionary<string, KineticListItem> ControlPanel {
                get {
                    if (m_ControlPanel == null) {
                        m_ControlPanel = new Dictionary<string, KineticListItem>();
                        // ControlPanel entries without their own icon fall back to the kservices
                        // icon.
                        m_ControlPanel = GetGroups(m_Settings.SelectNodes("/FingerPoint/ControlPanel/Group"),
                                                   Settings.IconsFolder + @"\kservices.png",
                                                   delegate(KineticPaneControl x) {
                                                       return new ProgramListItem(x);
                                                   });
                    }
                    return m_ControlPanel;
                }
            }

            public Dictionary<string, KineticListItem> RunningApps {
                get {
                    // Not cached: each read enumerates the processes again and returns a new
                    // dictionary.
                    m_RunningApps = GetRunningApps();
                    return m_RunningApps;
                }
            }
            #endregion

            #region private Helper methods

            /// <summary>
            /// Lists processes that have a main window with a non-empty caption, then appends the
            /// ControlPanel entries. An exception while handling one process skips only that
            /// process.
            /// </summary>
            private Dictionary<string, KineticListItem> GetRunningApps() {
                //PROCESS COLLECT THREADS START HERE
                Dictionary<string, KineticListItem> result =
                    new Dictionary<string, KineticListItem>();

                ProcessEntry[] processEntries = OpenNETCF.ToolHelp.
                                                ProcessEntry.GetProcesses();
                foreach (
                    ProcessEntry processEntry in
                    processEntries) {
                    try {
                        using (Process currentProcess =
                                Process.GetProcessById(
                                (int)processEntry.ProcessID))
                        if (currentProcess.MainWindowHandle !=
                            IntPtr.Zero)
                        {
                            // The subtitle shows the executable name and this memory figure,
                            // formatted by FormatMemoryString.
                            uint memUsage = Toolhelp32.GetMemUsage(
                                processEntry.ProcessID);
                            StringBuilder captionSB =
                                new StringBuilder(255);
                            PocketLibrary.Window.Form.GetWindowText(
                                currentProcess.MainWindowHandle,
                                captionSB, 255);

                            string caption = captionSB.ToString().
                                Trim();

                            if (String.IsNullOrEmpty(caption) == false)
                            {
                                string subTitle = "";
                                subTitle += processEntry.ExeFile;
                                subTitle += " " +
                                            FormatMemoryString(
                                                memUsage);


                                // Icon lookup order: the full untruncated caption, then the
                                // executable name, then the kservices fallback.
                                string path = GetIcon(caption);
                                if (String.IsNullOrEmpty(path)) {
                                    path = GetIcon(
                                        processEntry.ExeFile);
                                }
                                if (String.IsNullOrEmpty(path)) {
                                    path = Settings.
                                               IconsFolder +
                                           @"\kservices.png";
                                }

                                ThreadListItem item =
                                   new ThreadListItem(m_Parent);

                                // Captions longer than 15 characters become the first 15 plus
                                // "...", so a 20-character caption becomes 18 characters.
                                // Truncation can make two different windows share a name.
                                if (caption.Length > 15)
                                {
                                    caption = caption.Substring(0, 15) + "...";
                                }
                                
                                item.Title = caption;
                                item.Name = caption;
                                item.ProcessEntry = processEntry;
                                item.SubTitle = subTitle;
                                item.Icon = path;
                                item.LeftSelected = false;
                                item.BackgroundColor = Color.White;
                                // A duplicate name gets the current entry count appended; for
                                // example, a second "Notes" when three entries exist becomes
                                // "Notes 3". If that suffixed name is also taken, Add throws and
                                // the catch below drops the item.
                                if (result.ContainsKey(item.Name))
                                {
                                    item.Name += " " + result.Count;
                                }
                                result.Add(item.Name, item);
                            }
                        }

                    }
                    catch (Exception) { }
                }

                //PROCESS COLLECT THREADS END HERE
#region PROCESS COLLECT CONTROL PANEL START

                int i = 0;
                // Appends the cached ControlPanel items, so the same instances appear in every
                // result. Clashing keys get " 1", " 2" and so on from one counter shared by the
                // whole loop.
                foreach (KeyValuePair<string, KineticListItem> controlPaneItem in ControlPanel) {
                    if (!result.ContainsKey(controlPaneItem.Key))
                    {
                        result.Add(controlPaneItem.Key, controlPaneItem.Value);
                    }
                    else
                    {
                        i++;
                        result.Add(controlPaneItem.Key + " " + i, controlPaneItem.Value);
                    }

                }
                #endregion

                return result;
            }

            /// <summary>
            /// Each Group with a non-empty Name becomes a header, followed by its App children, in
            /// XML document order; the pane layout relies on this order. Groups without a Name are
            /// skipped along with their apps. Headers and apps share one key space, and the first
            /// entry with a given name wins.
            /// </summary>
            private Dictionary<string, KineticListItem> GetGroups(XmlNodeList groups,
                                                                  string defaultIcon,
                                                                  ObjectGetter getObject) {

                Dictionary<string, KineticListItem> groupsResult =
                    new Dictionary<string, KineticListItem>();
                foreach (XmlNode group in groups) {
           
                    if (group.Attributes["Name"] != null &&
                        String.IsNullOrEmpty(
                            group.Attributes["Name"].Value) == false) {
                        HeaderListItem groupHeader =
                            new HeaderListItem(m_Parent);
                        groupHeader.Name =
                            group.Attributes["Name"].Value;

                        if (group.Attributes["Title"] != null) {
                            groupHeader.Title =
                                group.Attributes["Title"].Value;
                        }

                        groupHeader.TitleColor = Color.White;

                        if (groupsResult.ContainsKey(
                            groupHeader.Name) == false) {
                            groupsResult.Add(groupHeader.Name,
                                             groupHeader);
                        }


                        XmlNodeList apps = group.SelectNodes("App");
                        if (apps != null) {
                            foreach (XmlNode app in apps) {
                                if (app.Attributes["Name"] != null &&
                                    String.IsNullOrEmpty(
                                        app.Attributes["Name"].Value) ==
                                    false) {
                                    // Both selection flags start cleared so a fresh item is not
                                    // drawn highlighted.
                                    LaunchableListItem item = getObject(m_Parent);
                                    item.LeftSelected = false;
                                    item.RightSelected = false;
                                    item.Name = app.Attributes["Name"].Value;

                                    if (app.Attributes["Title"] != null) {
                                        item.Title =
                                            app.Attributes["Title"].Value;
                                    }


                                    if (app.Attributes["Path"] != null){
                                        // The path values "@details" and "@browser", matched
                                        // case-insensitively and only when Arguments is present,
                                        // keep the literal text as the Program and use the browser
                                        // icon. Any other path is used only if the file exists, so
                                        // a missing file leaves Program unset.
                                        if(app.Attributes["Path"].Value.ToLower() == "@details" && app.Attributes["Arguments"] != null){
                                            item.Program = new FileInfo(app.Attributes["Path"].Value);
                                            item.Arguments = app.Attributes["Arguments"].Value;
                                            item.Icon = Settings.IconsFolder +
                                                        @"\browser.png";
                                        }
                                       else if (app.Attributes["Path"].Value.ToLower() == "@browser" && app.Attributes["Arguments"] != null) {
                                            item.Program = new FileInfo(app.Attributes["Path"].Value);
                                            item.Arguments = app.Attributes["Arguments"].Value;
                                            item.Icon = Settings.IconsFolder +
                                                        @"\browser.png";
                                        } else if (System.IO.File.Exists(app.Attributes["Path"].Value)) {
                                            item.Program =
                                                new FileInfo(
                                                    app.Attributes["Path"].Value);
                                            if (app.Attributes["Arguments"] != null)
                                            {
                                                item.Arguments = app.Attributes["Arguments"].Value;
                                            }
                                        }
                                    }

                                    // Only a case-insensitive "true" turns internet access on;
                                    // other values leave the item's default.
                                    if (app.Attributes["InetAccess"] != null && String.IsNullOrEmpty(app.Attributes["InetAccess"].Value) == false && "true" == app.Attributes["InetAccess"].Value.ToLower())
                                    {
                                        item.InternetAccess = true;
                                    }

                                    // Icon precedence: an explicit IconPath, under IconsFolder,
                                    // first. Otherwise, if no icon has been set yet, the
                                    // defaultIcon applies, and an m_Icons match on Name overrides
                                    // it. The browser icon set above is kept because Icon is no
                                    // longer null.
                                    if (app.Attributes["IconPath"] != null &&
                                        String.IsNullOrEmpty(
                                            app.Attributes["IconPath"].
                                                Value) == false) {
                                        item.Icon = Settings.IconsFolder +
                                                    app.Attributes[
                                                        "IconPath"].
                                                        Value;
                                    }
                                    else if (item.Icon == null) {
                                        item.Icon = defaultIcon;
                                        if (
                                            m_Icons.ContainsKey(
                                                item.Name)) {
                                            item.Icon =
                                                Settings.IconsFolder +
                                                m_Icons[item.Name];
                                        }
                                    }

                                    if (app.Attributes["Description"] != null)
                                    {
                                        item.SubTitle = app.Attributes["Description"].Value;
                                    }

                                    if(app.Attributes["ExitOnLaunch"] != null && !String.IsNullOrEmpty(app.Attributes["ExitOnLaunch"].Value))
                                    {
                                        // Any non-empty value other than a case-insensitive "true"
                                        // sets this to false.
                                        item.ExitLauncher = app.Attributes["ExitOnLaunch"].Value.ToLower() == "true";
                                    }

                                    if (groupsResult.ContainsKey(
                                        item.Name) == false) {
                                        groupsResult.Add(item.Name,
                                                         item);
                                    }
                                }
                            }
                        }
                    }
                }
                return groupsResult;
            }

            #region Private Applications Index helpers

            /// <summary>
            /// Depth-first walk: a folder's .lnk files are indexed before its subfolders are
            /// visited.
            /// </summary>
            private void ProcessDirectory(string targetDirectory) {
                string[] files = Directory.GetFiles(targetDirectory, "*.lnk");
                foreach (string fileName in files)
                    ProcessFile(fileName);

                String[] subdirEntries = Directory.GetDirectories(targetDirectory);
                foreach (string subdir in subdirEntries)
                    ProcessDirectory(subdir);
            }

            private void ProcessFile(string path) {
                // The key is the shortcut name without its extension. If two folders hold the same
                // name, the first one indexed is kept.
                string applcationName = Path.GetFileNameWithoutExtension(path);
                FileInfo fileInfo = new FileInfo(path);

                if (!m_ApplicationsIndex.ContainsKey(applcationName)) {
                    m_ApplicationsIndex.Add(applcationName, fileInfo);
                }
            }
            #endregion

            private string GetIcon(string Key) {
                // Returns an empty string for unknown keys; callers test it with IsNullOrEmpty.
                return m_Icons.ContainsKey(Key) ? Settings.IconsFolder + m_Icons[Key] : String.Empty;
            }

            private static String FormatMemoryString(uint Mem) {
                string suffix = "B";
                // Scales at most once, so large values stay in K. For example, 5,242,880 becomes
                // "5,120 K" and 900 becomes "900 B". N0 uses the current culture's digit grouping.
                if (Mem >= 1024) {
                    Mem /= 1024;
                    suffix = "K";
                }
                return
                    String.Format("{0:N0} {1}", Mem, suffix);
            }
            #endregion

            #region

            public Dictionary<string, FileInfo> ApplicationsIndex {
                get {
                    // Built on first access from the Start Menu folder, or from a local "\Start
                    // Menu" path when the platform returns an empty path. It is then sorted by
                    // name with String.CompareTo and re-added in that order, so later enumeration,
                    // as used by All, yields names alphabetically.
                    if(m_ApplicationsIndex == null) {
                        m_ApplicationsIndex = new Dictionary<string, FileInfo>();

                        string startMenu = Environment.GetFolderPath(Environment.SpecialFolder.StartMenu);
                        ProcessDirectory(startMenu.Length == 0 ? ImageFactory.GetLocalPath(@"\Start Menu") : startMenu);

                        List<KeyValuePair<string, FileInfo>> list = new List<KeyValuePair<string, FileInfo>>(m_ApplicationsIndex);
                        list.Sort(
                                delegate(KeyValuePair<string, FileInfo> firstPair, KeyValuePair<string, FileInfo> nextPair) {
                                    return firstPair.Key.CompareTo(nextPair.Key);
                                }
                        );

                        m_ApplicationsIndex.Clear();

                        foreach (KeyValuePair<string, FileInfo> pair in list) {
                            m_ApplicationsIndex.Add(pair.Key, pair.Value);
                        }
                    }
                    return m_ApplicationsIndex;
                }
            }
            #endregion
        }
        #endregion
        /// <summary>
        /// Only wires the Resize event.
        /// </summary>
        private void InitializeComponent() {
            this.SuspendLayout();
            // 
            // KineticPaneControl
            //
            this.Resize += new System.EventHandler(this.KineticListControl_Resize);
            this.ResumeLayout(false);

        }

        private void KineticListControl_Resize(object sender, EventArgs e)
        {
            // With the orientation check on, a resize in portrait (0) or either landscape angle
            // (90, 270) disposes the current pane's canvas and items. CanvasIndex must therefore
            // exist whenever the check is enabled.
            if (OrientationCheckEnabled && SystemSettings.ScreenOrientation == ScreenOrientation.Angle0)
            {
                 CanvasIndex.Dispose();
            }

            if (OrientationCheckEnabled&& (SystemSettings.ScreenOrientation == ScreenOrientation.Angle90 ||  SystemSettings.ScreenOrientation == ScreenOrientation.Angle270)) {
                 CanvasIndex.Dispose();
            }

            // Restarts the slide-in from above. OnResize's Reset then cancels the timer, and
            // OnPaint restarts it (see OnResize).
            InitShow();
        }

        /// <summary>
        /// Frees the back buffer and every pane regardless of the disposing flag, and stops the
        /// scroll timer before the base class disposes the control.
        /// </summary>
        protected override void Dispose(bool disposing) {
            CleanupBackBuffer();

            foreach (Pane pane in m_Panes.Values) {
                pane.Dispose();
            }

            m_timer.Enabled = false;
            base.Dispose(disposing);
        }
    }
}
