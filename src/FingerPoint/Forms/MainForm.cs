/*
 * Runs the launcher's single full-screen window. The constructor shows a splash form, builds the
 * designer controls, reads Settings.xml and the skin file it names into the static Settings,
 * removes the splash and opens tab 1. SetTab decides what the kinetic pane shows: it fills the
 * pane's CanvasIndex with an item list from the pane's itemContent, stacks and colors the items,
 * then has the pane build and show its canvas. Tab numbers other than 1, 2, 3 and 5 close the
 * launcher, either by hiding the window or by exiting, depending on a registry value. Activation
 * events save the tab when the window is deactivated and rebuild tab 3 when it returns.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using FingerPoint.Infrastructure;
using FingerPoint.Resource;
using Microsoft.Win32;
using PocketLibrary.Window;
using Application=System.Windows.Forms.Application;
using Form=System.Windows.Forms.Form;

namespace FingerPoint.Interface
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Registry path under HKEY_LOCAL_MACHINE read by MinimizeOnExit; CreateSubKey opens the
        /// key and creates it when absent.
        /// </summary>
        private const string m_SetupRegistrySubString = @"SOFTWARE\FingerPoint\Setup";
        private SplashScreen m_SplashScreen;
        /// <summary>
        /// Holds the result of the last registry read; the getter overwrites it on every access, so
        /// it never carries a value from one call to the next.
        /// </summary>
        private bool m_MinimizeOnExit;
        /// <summary>
        /// Tab saved by MainForm_Deactivate; MainForm_Activated only acts on it when it equals 3.
        /// </summary>
        private int m_LastVisibleTab = 1;

        /// <summary>
        /// Reads the registry on every get. A Minimize value of 1 gives true and any other integer
        /// gives false. A missing value makes GetValue return null, and unboxing null to int
        /// throws, so it lands in the catch and gives true. A non-integer value also gives true
        /// through the catch.
        /// </summary>
        public bool MinimizeOnExit
        {
            get
            {
                try
                {
                    using (RegistryKey key = Registry.LocalMachine.CreateSubKey(m_SetupRegistrySubString))
                    {
                        m_MinimizeOnExit = ((int)key.GetValue(@"Minimize") == 1);
                    }
                }
                catch (Exception)
                {
                    m_MinimizeOnExit = true;
                }

                return m_MinimizeOnExit;
            }
        }

        /// <summary>
        /// The call order matters. Init must run InitializeComponent and FormLoad before SetTab(1),
        /// because SetTab uses PaneScroller and its itemContent. DestroySplash needs the splash
        /// created by ShowSplash.
        /// </summary>
        public MainForm()
        {
            ShowSplash();

            Init();

            DestroySplash();

            SetTab(1);
        }

        /// <summary>
        /// Hides and disables the main form, then shows a splash owned by it. Application.DoEvents
        /// pumps pending messages so the splash can paint before the constructor continues into the
        /// blocking Init.
        /// </summary>
        public void ShowSplash()
        {
            this.Enabled = false;
            this.Visible = false;
            m_SplashScreen = new SplashScreen();
            m_SplashScreen.Owner = this;
            this.Enabled = false;
            m_SplashScreen.Show();
            Application.DoEvents();
        }

        public void Init()
        {
            InitializeComponent();

            // Mono on X11 maximizes through a window manager only: cover the screen as the device does
            this.StartPosition = FormStartPosition.Manual;
            // Replaces the designer's 240x320 client size with the primary screen bounds. The
            // docked PaneScroller takes its size from this, and PositionItems later reads that
            // width.
            this.ClientSize = Screen.PrimaryScreen.Bounds.Size;

            // FormLoad runs after InitializeComponent because it assigns properties of
            // PaneScroller.
            FormLoad();
        }

        /// <summary>
        /// Undoes ShowSplash: re-enables and shows the main form, closes and disposes the splash,
        /// and forces a garbage collection. Calling it when no splash exists throws
        /// NullReferenceException at m_SplashScreen.Close.
        /// </summary>
        public void DestroySplash()
        {
            this.Enabled = true;
            this.Visible = true;
            m_SplashScreen.Close();
            m_SplashScreen.Dispose();
            m_SplashScreen = null;
            System.GC.Collect();
        }

        /// <summary>
        /// Copies values from the skin XML at \Skins\ plus themePath, next to the executable, into
        /// the static Settings; if the file does not exist nothing is assigned here. Each try block
        /// covers one group of values. A missing node gives a null XmlNode and a missing attribute
        /// a null XmlAttribute, so .Value throws; a non-numeric number makes Convert.ToInt32 throw.
        /// Either way, the catch writes that group's defaults.
        /// </summary>
        private static void GetThemeSettings(string themePath)
        {
            string _Path = ImageFactory.GetLocalPath(@"\Skins\" + themePath);
            if (System.IO.File.Exists(_Path))
            {
                System.Xml.XmlDocument XmlDocument = new System.Xml.XmlDocument();
                // With no resolver, external DTDs or entities referenced by the skin file are not
                // fetched.
                XmlDocument.XmlResolver = null;
                XmlDocument.Load(_Path);
                System.Xml.XmlElement root = XmlDocument.DocumentElement;
                if (root != null)
                {
                    System.Xml.XmlNode Skin = root.SelectSingleNode("/Theme");
                    System.Xml.XmlNode ScrollerSkin = root.SelectSingleNode("/Theme/Scroller");
                    System.Xml.XmlNode ScrollIcon = root.SelectSingleNode("/Theme/Scroller/ScrollIcon");
                    System.Xml.XmlNode ItemSkin = root.SelectSingleNode("/Theme/Scroller/Item");
                    System.Xml.XmlNode GroupSkin = root.SelectSingleNode("/Theme/Scroller/Group");
                    System.Xml.XmlNode BottomSkin = root.SelectSingleNode("/Theme/Scroller/Bottom");
                    System.Xml.XmlNode Icon1Skin = root.SelectSingleNode("/Theme/Scroller/Bottom/Icon1");
                    System.Xml.XmlNode Icon2Skin = root.SelectSingleNode("/Theme/Scroller/Bottom/Icon2");
                    System.Xml.XmlNode Icon3Skin = root.SelectSingleNode("/Theme/Scroller/Bottom/Icon3");
                    System.Xml.XmlNode Icon4Skin = root.SelectSingleNode("/Theme/Scroller/Bottom/Icon4");

                    try
                    {
                        Settings.IconsFolder = Skin.Attributes["IconFolder"].Value;
                    }
                    catch (Exception)
                    {
                        Settings.IconsFolder = @"\Icons\48";
                    }

                    // The three scroller values share one block, so any single failure resets all
                    // three. For example, if BackgroundColor is valid but UpInertia is missing,
                    // the color already assigned is replaced by LightGray and the inertias become
                    // 16 and 13.
                    try
                    {
                        Settings.ScrollerBackgroundColor = RGBColor.GetColor(ScrollerSkin.Attributes["BackgroundColor"].Value);
                        Settings.scrollUpInertia = Convert.ToInt32(ScrollerSkin.Attributes["UpInertia"].Value);
                        Settings.scrollDownInertia = Convert.ToInt32(ScrollerSkin.Attributes["DownInertia"].Value);
                    }
                    catch (Exception)
                    {
                        Settings.ScrollerBackgroundColor = Color.LightGray;
                        Settings.scrollUpInertia = 16;
                        Settings.scrollDownInertia = 13;
                    }

                    try
                    {
                        Settings.ItemBackgroundColor = RGBColor.GetColor(ItemSkin.Attributes["BackgroundColor"].Value);
                    }
                    catch (Exception)
                    {
                        Settings.ItemBackgroundColor = Color.White;
                    }

                    try
                    {
                        Settings.ItemTitleColor = RGBColor.GetColor(ItemSkin.Attributes["TitleColor"].Value);
                    }
                    catch (Exception)
                    {
                        Settings.ItemTitleColor = Color.Black;
                    }

                    try
                    {
                        Settings.ItemDescriptionColor = RGBColor.GetColor(ItemSkin.Attributes["DescriptionColor"].Value);
                    }
                    catch (Exception)
                    {
                        Settings.ItemDescriptionColor = Color.White;
                    }

                    try
                    {
                        Settings.ItemLineColor = RGBColor.GetColor(ItemSkin.Attributes["LineColor"].Value);
                    }
                    catch (Exception)
                    {
                        Settings.ItemLineColor = Color.FromArgb(200, 200, 200);
                    }

                    // The Width and Height read here go to ItemIconWidth and ItemIconHeight,
                    // alongside RightImageSrc; a bad value in any of them resets all three to
                    // \next.png and 48x48.
                    try
                    {
                        Settings.ItemRightImagePath = ItemSkin.Attributes["RightImageSrc"].Value;
                        Settings.ItemIconWidth = Convert.ToInt32(ItemSkin.Attributes["Width"].Value);
                        Settings.ItemIconHeight = Convert.ToInt32(ItemSkin.Attributes["Height"].Value);
                    }
                    catch (Exception)
                    {
                        Settings.ItemRightImagePath = @"\next.png";
                        Settings.ItemIconWidth = 48;
                        Settings.ItemIconHeight = 48;
                    }

                    try
                    {
                        Settings.BottomBackgroundColor = RGBColor.GetColor(BottomSkin.Attributes["BackgroundColor"].Value);
                    }
                    catch (Exception)
                    {
                        Settings.BottomBackgroundColor = Color.LightGray;
                    }

                    try
                    {
                        Settings.BottomLineColor = RGBColor.GetColor(BottomSkin.Attributes["LineColor"].Value);
                    }
                    catch (Exception)
                    {
                        Settings.BottomLineColor = Color.Gray;
                    }

                    try
                    {
                        Settings.GroupFontColor = RGBColor.GetColor(GroupSkin.Attributes["FontColor"].Value);
                    }
                    catch (Exception)
                    {
                        Settings.GroupFontColor = Color.White;
                    }

                    try
                    {
                        Settings.SearchIconBackgroundColor = RGBColor.GetColor(ScrollIcon.Attributes["LetterBackgroundColor"].Value);
                    }
                    catch (Exception)
                    {
                        Settings.SearchIconBackgroundColor = Color.FromArgb(0, 103, 255);
                    }

                    // Each bottom icon takes its source, size and position from one node. Y goes
                    // through GetPosition, so a skin can write Bottom instead of a number. The
                    // defaults place the four icons at X 3, 67, 121 and 176, all at Y 345.
                    try
                    {
                        Settings.Icon1 = Icon1Skin.Attributes["Src"].Value;
                        Settings.Icon1Width = Convert.ToInt32(Icon1Skin.Attributes["Width"].Value);
                        Settings.Icon1Height = Convert.ToInt32(Icon1Skin.Attributes["Height"].Value);
                        Settings.Icon1X = Convert.ToInt32(Icon1Skin.Attributes["X"].Value);
                        Settings.Icon1Y = MainForm.GetPosition(Icon1Skin.Attributes["Y"].Value);
                    }
                    catch (Exception)
                    {
                        Settings.Icon1 = @"\Skins\WQVGA\Icons\_fav.png";
                        Settings.Icon1Width = 48;
                        Settings.Icon1Height = 48;
                        Settings.Icon1X = 3;
                        Settings.Icon1Y = 345;
                    }

                    try
                    {
                        Settings.Icon2 = Icon2Skin.Attributes["Src"].Value;
                        Settings.Icon2Width = Convert.ToInt32(Icon2Skin.Attributes["Width"].Value);
                        Settings.Icon2Height = Convert.ToInt32(Icon2Skin.Attributes["Height"].Value);
                        Settings.Icon2X = Convert.ToInt32(Icon2Skin.Attributes["X"].Value);
                        Settings.Icon2Y = MainForm.GetPosition(Icon2Skin.Attributes["Y"].Value);
                    }
                    catch (Exception)
                    {
                        Settings.Icon2 = @"\Skins\WQVGA\Icons\_all.png";
                        Settings.Icon2Width = 48;
                        Settings.Icon2Height = 48;
                        Settings.Icon2X = 67;
                        Settings.Icon2Y = 345;
                    }

                    try
                    {
                        Settings.Icon3 = Icon3Skin.Attributes["Src"].Value;
                        Settings.Icon3Width = Convert.ToInt32(Icon3Skin.Attributes["Width"].Value);
                        Settings.Icon3Height = Convert.ToInt32(Icon3Skin.Attributes["Height"].Value);
                        Settings.Icon3X = Convert.ToInt32(Icon3Skin.Attributes["X"].Value);
                        Settings.Icon3Y = MainForm.GetPosition(Icon3Skin.Attributes["Y"].Value);
                    }
                    catch (Exception)
                    {
                        Settings.Icon3 = @"\Skins\WQVGA\Icons\_thread.png";
                        Settings.Icon3Width = 48;
                        Settings.Icon3Height = 48;
                        Settings.Icon3X = 121;
                        Settings.Icon3Y = 345;
                    }

                    try
                    {
                        Settings.Icon4 = Icon4Skin.Attributes["Src"].Value;
                        Settings.Icon4Width = Convert.ToInt32(Icon4Skin.Attributes["Width"].Value);
                        Settings.Icon4Height = Convert.ToInt32(Icon4Skin.Attributes["Height"].Value);
                        Settings.Icon4X = Convert.ToInt32(Icon4Skin.Attributes["X"].Value);
                        Settings.Icon4Y = MainForm.GetPosition(Icon4Skin.Attributes["Y"].Value);
                    }
                    catch (Exception)
                    {
                        Settings.Icon4 = @"\Skins\WQVGA\Icons\_close.png";
                        Settings.Icon4Width = 48;
                        Settings.Icon4Height = 48;
                        Settings.Icon4X = 176;
                        Settings.Icon4Y = 345;
                    }

                    // ClickedSrc sits in its own block, so a skin may omit it without losing the
                    // Src, size and position already set for that icon.
                    try
                    {
                        Settings.ActiveIcon1 = Icon1Skin.Attributes["ClickedSrc"].Value;
                    }
                    catch (Exception)
                    {
                        Settings.ActiveIcon1 = @"\Skins\WQVGA\Icons\fav.png";
                    }

                    try
                    {
                        Settings.ActiveIcon2 = Icon2Skin.Attributes["ClickedSrc"].Value;
                    }
                    catch (Exception)
                    {
                        Settings.ActiveIcon2 = @"\Skins\WQVGA\Icons\all.png";
                    }

                    try
                    {
                        Settings.ActiveIcon3 = Icon3Skin.Attributes["ClickedSrc"].Value;
                    }
                    catch (Exception)
                    {
                        Settings.ActiveIcon3 = @"\Skins\WQVGA\Icons\thread.png";
                    }

                    try
                    {
                        Settings.ActiveIcon4 = Icon4Skin.Attributes["ClickedSrc"].Value;
                    }
                    catch (Exception)
                    {
                        Settings.ActiveIcon4 = @"\Skins\WQVGA\Icons\close.png";
                    }

                    #region SearchIcon

                    // The search icon is read from the ScrollIcon node, the same node that
                    // supplied LetterBackgroundColor above.
                    try
                    {
                        Settings.SearchIcon = ScrollIcon.Attributes["Src"].Value;
                        Settings.SearchIconWidth = Convert.ToInt32(ScrollIcon.Attributes["Width"].Value);
                        Settings.SearchIconHeight = Convert.ToInt32(ScrollIcon.Attributes["Height"].Value);
                    }
                    catch (Exception)
                    {
                        Settings.SearchIcon = @"\Skins\WQVGA\Icons\search.png";
                        Settings.SearchIconWidth = 48;
                        Settings.SearchIconHeight = 48;
                    }

                    #endregion
                }
            }
        }

        /// <summary>
        /// Bottom is anchored to the screen. With a 320-pixel-high screen and ResolutionFactor 1
        /// the result is 320 - 55 = 265; with 640 pixels and factor 2 it is 640 - 110 = 530. Any
        /// other text is parsed as an integer, and a non-numeric string throws FormatException,
        /// which the caller's catch turns into the default icon values.
        /// </summary>
        private static int GetPosition(string position)
        {
            if (position == "Bottom")
            {
                return Screen.PrimaryScreen.Bounds.Height - Settings.ResolutionFactor * 55;
            }
            else
            {
                return Convert.ToInt32(position);
            }
        }

        private void MainForm_Deactivate(object sender, EventArgs e)
        {
            // A collection is forced on every deactivation, before the selected tab is saved for
            // MainForm_Activated.
            System.GC.Collect();

            // Store the last used tab so we can restore that
            m_LastVisibleTab = PaneScroller.SelectedTab;
        }

        /// <summary>
        /// Re-maximizes and shows the window on each activation. Only tab 3 is rebuilt, through
        /// SetTab(3), which reloads RunningApps every time. For other tabs the current pane is left
        /// as it is and pending messages are pumped.
        /// </summary>
        private void MainForm_Activated(object sender, EventArgs e)
        {
            this.WindowState = FormWindowState.Maximized;
            this.Visible = true;
            if (m_LastVisibleTab == 3)
            {
                SetTab(3);
            }
            else
            {
                Application.DoEvents();
            }
          }

        /// <summary>
        /// Reads Settings.xml from the executable's directory. XmlDocument.Load throws if the file
        /// is missing or malformed, and since there is no catch here the exception propagates out
        /// of Init and the constructor. The Skin attribute of the root FingerPoint element names
        /// the theme file. The ExcludeFavorites attribute of AllApps is lower-cased before
        /// comparing with true, so True gives true and yes gives false.
        /// </summary>
        private void FormLoad()
        {
            #region Load XML
            System.Xml.XmlDocument XmlDocument = new System.Xml.XmlDocument();
            XmlDocument.XmlResolver = null;
            XmlDocument.Load(ImageFactory.GetLocalPath(@"\Settings.xml"));

            if (XmlDocument.DocumentElement != null)
            {
                System.Xml.XmlNode skin = XmlDocument.DocumentElement.SelectSingleNode("/FingerPoint");
                System.Xml.XmlNode AllApps = XmlDocument.DocumentElement.SelectSingleNode("/FingerPoint/AllApps");

                if (skin.Attributes != null && skin.Attributes["Skin"] != null)
                {
                    // Get Theme Settings
                    GetThemeSettings(skin.Attributes["Skin"].Value);
                }

                if (AllApps.Attributes != null && AllApps.Attributes["ExcludeFavorites"] != null)
                {
                    Settings.ExcludeFavorites = (AllApps.Attributes["ExcludeFavorites"].Value.ToLower() == "true");
                }
            }
            #endregion

            #region Init Scroller
            // Runs after GetThemeSettings, so the pane takes the skin's scroller color. If there
            // was no Skin attribute or no skin file, it takes whatever Settings already held.
            PaneScroller.Background = FingerPoint.Resource.Settings.ScrollerBackgroundColor;
            
            // Deactivate orientation check
            PaneScroller.OrientationCheckEnabled = false;
            
            // Load the menu
            PaneScroller.itemContent = new FingerPoint.Infrastructure.Controls.KineticPaneControl.PaneItemContent(
                XmlDocument.DocumentElement,
                this.PaneScroller);
            #endregion
        }

        /// <summary>
        /// Tabs 1 and 2 reuse a CanvasIndex that already has items and only show it again; a fresh
        /// Pane is built when CanvasIndex is null or empty. Tab 3 always reloads its items and
        /// recreates the canvas. Tab 5 loads Releases once and falls back to tab 1 when that list
        /// is empty. Every build follows one order: set Items, then PositionItems, then ThemeItems,
        /// then Create, because both helpers walk CanvasIndex.Items.
        /// </summary>
        public void SetTab(int tabId)
        {
            if (tabId == 1)
            {
                // SelectedTab and SelectedItem are reset before any canvas check, so the checks
                // below run with the new tab already selected.
                PaneScroller.SelectedTab = tabId;
                PaneScroller.SelectedItem = null;

                // Tab 3's canvas is disposed before moving to this tab; tab 3 recreates its canvas
                // on every visit anyway.
                ReleaseNotChachedCanvas();

                if (PaneScroller.CanvasIndex == null || PaneScroller.CanvasIndex.Items.Count == 0)
                {
                    PaneScroller.CanvasIndex = new FingerPoint.Infrastructure.Controls.KineticPaneControl.Pane();
                    // Each new Pane reports render progress to PaneScroller.ShowProgress through
                    // renderProgress.
                    PaneScroller.CanvasIndex.OnItemRender += new FingerPoint.Infrastructure.Controls.KineticPaneControl.Pane.PaneEventHandler(renderProgress);

                    // Favorites
                    PaneScroller.CanvasIndex.Items = PaneScroller.itemContent.Favorites;

                    // Set item positions
                    PositionItems();

                    // Set the render theme
                    ThemeItems();

                    // CaluclateDimensions runs after PositionItems, so the items it measures
                    // already carry their X, Y, Width and Height.
                    PaneScroller.Create(PaneScroller.CanvasIndex.CaluclateDimensions());
                }

                PaneScroller.InitShow();

            }
            else if (tabId == 2)
            {
                PaneScroller.SelectedTab = tabId;
                PaneScroller.SelectedItem = null;

                ReleaseNotChachedCanvas();

                if (PaneScroller.CanvasIndex == null || PaneScroller.CanvasIndex.Items.Count == 0)
                {
                    PaneScroller.CanvasIndex = new FingerPoint.Infrastructure.Controls.KineticPaneControl.Pane();
                    // Unlike tab 1, the All list is built after the screen is dimmed.
                    PaneScroller.DimScreen();
                    PaneScroller.CanvasIndex.OnItemRender += new FingerPoint.Infrastructure.Controls.KineticPaneControl.Pane.PaneEventHandler(renderProgress);

                    // All Programs
                    PaneScroller.CanvasIndex.Items = PaneScroller.itemContent.All;

                    // Set item positions
                    PositionItems();

                    // Set the render theme
                    ThemeItems();

                    PaneScroller.Create(PaneScroller.CanvasIndex.CaluclateDimensions());
                }

                PaneScroller.InitShow();
            }
            else if (tabId == 3)
            {
                PaneScroller.SelectedTab = tabId;
                PaneScroller.SelectedItem = null;

                // Release last Canvas
                ReleaseNotChachedCanvas();

                // The Pane object is reused when present, but its Items are replaced
                // unconditionally below, so the running-apps list is always rebuilt.
                if (PaneScroller.CanvasIndex == null)
                {
                    PaneScroller.CanvasIndex = new FingerPoint.Infrastructure.Controls.KineticPaneControl.Pane();
                    PaneScroller.CanvasIndex.OnItemRender += new FingerPoint.Infrastructure.Controls.KineticPaneControl.Pane.PaneEventHandler(renderProgress);
                }
              
                PaneScroller.DimScreen();
                PaneScroller.CanvasIndex.Items = PaneScroller.itemContent.RunningApps;

                // Set item positions
                PositionItems();

                // Set the render theme
                ThemeItems();

                PaneScroller.Create(PaneScroller.CanvasIndex.CaluclateDimensions());

                PaneScroller.InitShow();
            }
            else if (tabId == 5)
            {
                // Tab 5 does not release tab 3's canvas before switching.
                PaneScroller.SelectedTab = tabId;
                PaneScroller.SelectedItem = null;

                if (PaneScroller.CanvasIndex == null)
                {
                    PaneScroller.CanvasIndex = new FingerPoint.Infrastructure.Controls.KineticPaneControl.Pane();
                    PaneScroller.CanvasIndex.OnItemRender += new FingerPoint.Infrastructure.Controls.KineticPaneControl.Pane.PaneEventHandler(renderProgress);
                }

                if (PaneScroller.CanvasIndex.Items == null || PaneScroller.CanvasIndex.Items.Count == 0)
                {
                    PaneScroller.DimScreen();
                    PaneScroller.CanvasIndex.Items = PaneScroller.itemContent.Releases;

                    // With no releases, control moves to tab 1, and this branch never calls Create
                    // or InitShow.
                    if (PaneScroller.CanvasIndex.Items == null || PaneScroller.CanvasIndex.Items.Count == 0)
                    {
                        SetTab(1);
                    }
                    else
                    {
                        // Set item positions
                        PositionItems();

                        // Set the render theme
                        ThemeItems();

                        PaneScroller.Create(PaneScroller.CanvasIndex.CaluclateDimensions());

                        PaneScroller.InitShow();
                    }
                }
                else
                {
                    PaneScroller.InitShow();
                }
            }
            else
            {
                // Every id other than 1, 2, 3 and 5 ends here, including 0, 4 and negative
                // numbers. MinimizeOnExit rereads the registry at this moment. Hiding keeps the
                // process and form alive, while Application.Exit ends the message loop.
                PaneScroller.DimScreen();

                if (MinimizeOnExit)
                    PocketLibrary.Window.Form.Hide(this.Handle);
                else
                    Application.Exit();
            }                
        }

        /// <summary>
        /// Attached to every Pane created in SetTab; it passes the percentage straight to the pane
        /// control's progress display.
        /// </summary>
        private void renderProgress(object sender, int percentage)
        {
            PaneScroller.ShowProgress(percentage);
        }

        /// <summary>
        /// Releases only PaneIndex entry 3: its canvas is disposed and nulled so a later visit to
        /// tab 3 creates a new one, and a collection is forced. Nothing happens when PaneIndex is
        /// null, has no key 3, or the canvas is already null.
        /// </summary>
        private void ReleaseNotChachedCanvas()
        {
            if (PaneScroller.PaneIndex != null
                && PaneScroller.PaneIndex.ContainsKey(3)
                && PaneScroller.PaneIndex[3].Canvas != null)
            {
                PaneScroller.PaneIndex[3].Canvas.Dispose();
                PaneScroller.PaneIndex[3].Canvas = null;
                System.GC.Collect();
            }
        }

        /// <summary>
        /// HeaderListItem entries get only the group font color as their title color. Every other
        /// item gets the item background, title, description and separator colors from Settings.
        /// </summary>
        private void ThemeItems()
        {
            foreach (var currentItem in PaneScroller.CanvasIndex.Items)
            {
                if (currentItem.Value is HeaderListItem)
                {
                    currentItem.Value.TitleColor = Settings.GroupFontColor;
                }
                else
                {
                    currentItem.Value.BackgroundColor = Settings.ItemBackgroundColor;
                    currentItem.Value.TitleColor = Settings.ItemTitleColor;
                    currentItem.Value.SubTitleColor = Settings.ItemDescriptionColor;
                    currentItem.Value.LineSeparatorColor = Settings.ItemLineColor;
                }
            }
        }

        /// <summary>
        /// Stacks items top to bottom in enumeration order, at full pane width, with no gaps. With
        /// ResolutionFactor 1, a header followed by two items gives Y = 0, 25 and 82, and the next
        /// item would start at 139. Factor 2 doubles every height and offset.
        /// </summary>
        private void PositionItems()
        {
            int _CurrentY = 0;
            int itemWidth = this.PaneScroller.Width;
            int itemHeight = 57 * Settings.ResolutionFactor;
            int itemHeaderHeigth = 25 * Settings.ResolutionFactor;

            foreach (var currentItem in PaneScroller.CanvasIndex.Items)
            {
                if (currentItem.Value is HeaderListItem)
                {
                    currentItem.Value.X = 0;
                    currentItem.Value.Y = _CurrentY;
                    currentItem.Value.Width = itemWidth;
                    currentItem.Value.Height = itemHeaderHeigth;
                    _CurrentY += itemHeaderHeigth;
                }
                else
                {
                    currentItem.Value.X = 0;
                    currentItem.Value.Y = _CurrentY;
                    currentItem.Value.Width = itemWidth;
                    currentItem.Value.Height = itemHeight;
                    _CurrentY += itemHeight;
                }
            }
        }
    }
}
