/*
 * A list row that draws itself into a bitmap and reacts to horizontal swipes instead of plain
 * taps. A press near either edge starts a gesture, and moves drag the row via m_HorizontalOffset.
 * A release past half the row width either runs the left action or arms the right one. The left
 * action stops the parent pane, marks the row selected, then raises SelectedItemLeftClick from a
 * one-shot 100 ms timer; the right action uses SelectedItemRightClick and its own timer the same
 * way. Rendering clones a cached background, draws an icon or raises NoIconFound, then draws the
 * title and subtitle.
 */
using System;
using System.IO;
using System.Drawing;
using System.Windows.Forms;

using FingerPoint.Resource;

using PocketLibrary.Drawing;

namespace FingerPoint.Infrastructure.Controls
{
    public class KineticListItem : IKineticListItem, IDisposable
    {
        /// <summary>
        /// Separator colour, passed along with the background colour when fetching the cached row
        /// background.
        /// </summary>
        private Color m_LineSeparatorColor = Color.FromArgb(200, 200, 200);
        private bool m_LeftSelected;
        private bool m_RightSelected;
        private string m_Title;
        private string m_Name;
        private int m_Width;
        private int m_Height;
        private int m_X;
        private int m_Y;

        public bool LeftSelected
        {
            get { return m_LeftSelected; }
            set { m_LeftSelected = value; }
        }

        public bool RightSelected
        {
            get { return m_RightSelected; }
            set { m_RightSelected = value; }
        }

        public string Title
        {
            get { return m_Title; }
            set { m_Title = value; }
        }

        public string Name
        {
            get { return m_Name; }
            set
            {
                // Setting the name also fills the title while no title has been set; a later name
                // change leaves that title as it is.
                m_Name = value;
                if (m_Title == null)
                {
                    m_Title = value;
                }
            }
        }

        public int Width
        {
            get { return m_Width; }
            set { m_Width = value; }
        }

        public int Height
        {
            get { return m_Height; }
            set { m_Height = value; }
        }

        public int X
        {
            get { return m_X; }
            set { m_X = value; }
        }

        public int Y
        {
            get { return m_Y; }
            set { m_Y = value; }
        }

        /// <summary>
        /// Virtual so subclasses can draw extra marks over the base row; the two selected variants
        /// below reuse the same drawing with a fixed highlight colour.
        /// </summary>
        public virtual Bitmap Render()
        {
            return RenderItem(m_BackgroundColor);
        }

        public Bitmap RenderLeftSelected()
        {
            return RenderItem(Color.Gold);
        }

        public Bitmap RenderRightSelected()
        {
            return RenderItem(Color.Tomato);
        }

        public void onMouseUp(MouseEventArgs e)
        {
            m_EndX = e.X;
            // Net horizontal travel since the press; an action needs more than half the row width.
            // For example, width 240 gives a minimum of 120, so a press at 30 released at 170
            // (travel 140) runs the left action.
            int movedForward = (m_EndX - m_StartX);
            int MinimalDimensionToExec = (int)(Width * 0.5);
            if (isSlidedToRightEnoughToExec(movedForward, MinimalDimensionToExec))
            {
                /* visual effect */
                m_HorizontalOffset = Width - 52; 
                /* execute program */
                if (SelectedItemLeftClick != null)
                { 
                    // Clearing the start marks the gesture as spent, so further moves don't act
                    // until the next valid press.
                    m_StartX = -1;                    
                    m_Parent.Stop();
                    // Execute only arms the click timer, so SelectedItemLeftClick fires about 100
                    // ms later on the UI thread instead of inside this mouse handler.
                    Execute();
                }
             
            }
            else if (isSlidedToLeftEnoughToExec(movedForward, MinimalDimensionToExec))
            {
                /* visual effect */
                m_HorizontalOffset = -Width;
                /* execute gesture */ 
                if (SelectedItemRightClick != null)
                {
                    m_StartX = -1;
                    // The right action is deferred the same way through its own timer, and
                    // RightSelected is set before the parent repaints.
                    m_RightClickTimer.Enabled = true;
                    m_RightSelected = true;                
                    m_Parent.Stop();
                    m_Parent.Invalidate();
                }
            }
            else
            {
                m_HorizontalOffset = 0; //not enough gesture found or not enough hit.
            }
        }

        public void onMouseDown(MouseEventArgs e)
        {          
            // Each press cancels any leftover slide offset.
            m_HorizontalOffset = 0;
            // Only presses near the edges start a gesture; elsewhere the start is set to -1, so
            // moves and the release are ignored.
            if (IsInRightVerticalPane(e.X))
            {
                m_StartX = e.X;
                m_StartY = e.Y;
            }
            else
            {
                m_StartX = -1;
                m_StartY = -1;
            }
        }

        public void onMouseMove(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // The row follows the finger only in a direction whose action is allowed; with the
                // defaults, only rightward drags move it.
                if (isFristTapCorrect())
                {
                    if (IsFingerMovingRight(e.X) && m_AllowLeftClick)
                    {
                        m_HorizontalOffset = e.X - m_StartX;
                    }
                    else
                    {
                        if (IsFingerMovingLeft(e.X) && m_AllowRightClick)
                        {
                            m_HorizontalOffset = e.X - m_StartX;
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Both events are raised from timer ticks after a completed swipe, not directly from the
        /// mouse handlers.
        /// </summary>
        public event EventHandler SelectedItemLeftClick;
        public event EventHandler SelectedItemRightClick;

        public string SubTitle
        {
            get { return m_SubTitle; }
            set { m_SubTitle = value; }
        }

        public string Icon
        {
            get { return m_IconPath; }
            set { m_IconPath = value; }
        }

        public Font TitleFont
        {
            get { return m_TitleFont; }
            set { m_TitleFont = value; }
        }

        public Font SubTitleFont
        {
            get { return m_SubTitleFont; }
            set { m_SubTitleFont = value; }
        }

        public Color TitleColor
        {
            get { return m_TitleColor; }
            set { m_TitleColor = value; }
        }

        public Color SubTitleColor
        {
            get { return m_SubTitleColor; }
            set { m_SubTitleColor = value; }
        }

        public Color BackgroundColor
        {
            get { return m_BackgroundColor; }
            set { m_BackgroundColor = value; }
        }

        public Color LineSeparatorColor
        {
            get { return m_LineSeparatorColor; }
            set { m_LineSeparatorColor = value; }
        }
        
        /// <summary>
        /// Raised during RenderItem when no custom icon is drawn, with a PaintEventArgs covering
        /// the whole row so a handler can paint a fallback onto the bitmap being built.
        /// </summary>
        protected event PaintEventHandler NoIconFound;

        private string m_SubTitle;

        private string m_IconPath;

        private Font m_TitleFont;

        private Font m_SubTitleFont;

        private Color m_TitleColor;

        private Color m_SubTitleColor;

        private Color m_BackgroundColor;

        private StringFormat m_stringFormat = new StringFormat();

        /// <summary>
        /// Subclasses choose which swipe directions act: rightward runs the left action and
        /// leftward runs the right action. By default only rightward is allowed.
        /// </summary>
        protected bool m_AllowLeftClick = true;
        protected bool m_AllowRightClick = false;
        protected KineticPaneControl m_Parent;

        protected int m_HorizontalOffset;

        /// <summary>
        /// -1 means there is no valid gesture start; isFristTapCorrect checks for it.
        /// </summary>
        private int m_StartX = -1;
        private int m_StartY = -1;
        private int m_EndX;
        /// <summary>
        /// One-shot timers: each tick handler disables its timer before raising its event, so each
        /// armed swipe raises one event.
        /// </summary>
        private System.Windows.Forms.Timer m_ClickTimer = new System.Windows.Forms.Timer();
        private System.Windows.Forms.Timer m_RightClickTimer = new System.Windows.Forms.Timer();

        /// <summary>
        /// When false, RenderItem skips the icon file and goes straight to NoIconFound.
        /// </summary>
        public bool CustomIcons = true;

        public KineticListItem(KineticPaneControl parent)
        {
            m_Parent = parent;
            m_stringFormat.Alignment = StringAlignment.Near;
            m_stringFormat.LineAlignment = StringAlignment.Center;
            m_TitleFont = new Font("Tahoma", 13f, FontStyle.Regular);
            m_SubTitleFont = new Font("Tahoma", 9f, FontStyle.Regular);
            m_SubTitleColor = Color.FromArgb(180, 180, 180);
            m_TitleColor = Color.Black;
            // Both timers start disabled and are only enabled by a finished swipe.
            this.m_ClickTimer.Interval = 100;
            this.m_ClickTimer.Tick += new EventHandler(this.ClickTimer);
            this.m_ClickTimer.Enabled = false;

            this.m_RightClickTimer.Interval = 100;
            this.m_RightClickTimer.Tick += new EventHandler(this.RightClickTimer);
            this.m_RightClickTimer.Enabled = false;
        }

        /// <summary>
        /// Releases the two fonts held at the time of the call and the string format.
        /// </summary>
        public void Dispose()
        {
            m_TitleFont.Dispose();
            m_SubTitleFont.Dispose();
            m_stringFormat.Dispose();
        }

        private void ClickTimer(object sender, EventArgs e)
        {
            this.m_ClickTimer.Enabled = false;
            this.SelectedItemLeftClick(this, EventArgs.Empty);
        }

        private void RightClickTimer(object sender, EventArgs e)
        {
            this.m_RightClickTimer.Enabled = false;
            this.SelectedItemRightClick(this, EventArgs.Empty);
        }

        private Bitmap RenderItem(Color BackGroundColor)
        {
            // Drawing happens on a clone, which leaves the cached background image itself
            // untouched.
            Bitmap bitmap = (Bitmap)ImageFactory.CacheStandardItemBackground(BackGroundColor, LineSeparatorColor, this.Width, this.Height).Clone();
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                // Width of the icon column, scaled by the resolution factor. Text starts at this x
                // and the icon is centred inside the column; for example, factor 1 and an icon 32
                // wide gives x = (58 - 32) / 2 = 13.
                int maxWidth = 58 * Settings.ResolutionFactor;
        
                if (CustomIcons &&
                    !string.IsNullOrEmpty(m_IconPath) &&
                    File.Exists(ImageFactory.GetLocalPath(m_IconPath)))
                {

                    int y = (Height - Settings.ItemIconHeight) / 2;
                    int x = (maxWidth - Settings.ItemIconWidth) / 2;
                    // On a plain white background the icon is loaded and drawn directly, scaled
                    // into the icon box; other backgrounds go through the transparent drawing
                    // helper.
                    if (BackGroundColor == Color.White)
                    {
                        using (Bitmap b = new Bitmap(ImageFactory.GetLocalPath(m_IconPath)))
                        {
                            g.DrawImage(b, new Rectangle(x, y, Settings.ItemIconWidth, Settings.ItemIconHeight), new Rectangle(0, 0, b.Width, b.Height), GraphicsUnit.Pixel);
                        }
                    }
                    else
                    {
                        ImageFactory.DrawTransparentImageOn(
                            bitmap,
                            ImageFactory.GetLocalPath(m_IconPath), 
                            x, 
                            y, 
                            Settings.ItemIconWidth,
                            Settings.ItemIconHeight);
                    }
                }
                else
                {
                    if (null != NoIconFound)
                    {
                        NoIconFound(this, new PaintEventArgs(g, new Rectangle(0, 0, Width, Height)));
                    }
                }

                // The title sits at one third of the height and the subtitle at two thirds, so a
                // row 60 high gives 20 and 40. Because line alignment is Center, each line is
                // centred on that y. A subtitle is only drawn when a title exists.
                if (!string.IsNullOrEmpty(m_Title))
                {
                    int verticalMargin = Height / 3;
                    using (SolidBrush brush = new SolidBrush(m_TitleColor))
                    {
                        g.DrawString(m_Title, m_TitleFont, brush, maxWidth, verticalMargin, m_stringFormat);

                        if (!string.IsNullOrEmpty(m_SubTitle))
                        {
                            using (SolidBrush subTitleBrush = new SolidBrush(m_SubTitleColor))
                            {
                                g.DrawString(m_SubTitle, m_SubTitleFont, subTitleBrush, maxWidth, verticalMargin * 2,
                                             m_stringFormat);
                            }
                        }
                    }
                }

                g.Dispose();
            }
            /* I don't like clean up but need, to much cache if you go via jump, skip slider */
            GC.Collect();

            return bitmap;
        }

        /// <summary>
        /// Rightward travel beyond the minimum, accepted only when left actions are allowed and the
        /// press was valid.
        /// </summary>
        private bool isSlidedToRightEnoughToExec(int Slided,int Minimum)
        {
            return (m_AllowLeftClick && isFristTapCorrect() && (Slided>0) && (Slided > Minimum));
        }
        
        private bool isSlidedToLeftEnoughToExec(int Slided,int Minimum)
        {
            // -Slided turns leftward travel into a positive distance for the same comparison.
            return (m_AllowRightClick && isFristTapCorrect() && (Slided<0) && (-Slided > Minimum));
        }

        private bool IsFingerMovingLeft(int X)
        {
            return (X - m_StartX) < 0;
        }

        private bool IsFingerMovingRight(int X)
        {
            return (X - m_StartX) > 0;
        }

        private void Execute()
        {
            m_ClickTimer.Enabled = true;
            m_LeftSelected = true;
            m_Parent.SelectedItem = this;
            m_Parent.Invalidate();
        }

        /// <summary>
        /// True within the first 200 pixels or the last 100. For example, width 480 accepts X &lt;
        /// 200 or X &gt; 380, while on a row narrower than 300 every X passes.
        /// </summary>
        private bool IsInRightVerticalPane(int X)
        {
            return ((X < 200) || (X > (Width - 100)));
        }

        private bool isFristTapCorrect()
        {
            return (m_StartX != -1);
        }

    }
}
