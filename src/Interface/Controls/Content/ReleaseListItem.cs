/*
 * A list row for a release entry that can open a shared details panel instead of launching. A
 * rightward swipe on an @details item with non-empty Arguments resets the single static
 * ReleaseDetails panel to placeholder text, shows it, disables and dims the parent, and starts a
 * 100 ms timer. The tick loads an XML description from an http URL or a local file, fills the
 * panel from the App element, picks an icon and enables the buttons. All other items fall through
 * to the inherited Execute. The default and broken icons are static and loaded once for all items.
 */
using System;
using System.Windows.Forms;
using System.Xml;
using FingerPoint.Infrastructure.Controls;
using FingerPoint.Resource;

using PocketLibrary.IO;


namespace FingerPoint.Interface
{
    public class ReleaseListItem : LaunchableListItem
    {
        private const int verticalMargin = 5;
        private const int horizontalMargin = 10;

        /// <summary>
        /// One panel is shared by every release row; each constructor adds it to its parent's
        /// Controls again.
        /// </summary>
        private static readonly ReleaseDetails m_DetailsControl = new ReleaseDetails();

        private static System.Drawing.Bitmap m_DefaultIcon;
        private static System.Drawing.Bitmap m_BrokenIcon;
        private readonly System.Windows.Forms.Timer m_IconLoaderTimer = new System.Windows.Forms.Timer();

        public ReleaseListItem(KineticPaneControl parent) : base(parent)
        {
            // Loaded by the first constructor; the null checks keep later items from reloading
            // them.
            if (m_DefaultIcon == null)
            {
                m_DefaultIcon = new System.Drawing.Bitmap(File.GetLocalPath("\\Skins\\empty.png"));
            }
            if (m_BrokenIcon == null)
            {
                m_BrokenIcon = new System.Drawing.Bitmap(File.GetLocalPath("\\Skins\\file_broken.png"));
            }
            m_AllowLeftClick = true;
            m_AllowRightClick = false;
            SelectedItemLeftClick += SelectedItemRun;

            m_DetailsControl.Enabled = false;
            m_DetailsControl.Visible = false;
            m_DetailsControl.Location = new System.Drawing.Point(5, horizontalMargin);
            m_Parent.Controls.Add(m_DetailsControl);

            m_IconLoaderTimer.Enabled = false;
            // Stays disabled until SelectedItemRun arms it. The delay returns control to the
            // message loop first, so the placeholder panel can paint before the blocking load.
            m_IconLoaderTimer.Interval = 100;
            m_IconLoaderTimer.Tick += m_IconLoaderTimer_Tick;
        }

        private void m_IconLoaderTimer_Tick(object sender, EventArgs e)
        {
            // One-shot: the timer is disabled first so further ticks can't restart a slow
            // download.
            m_IconLoaderTimer.Enabled = false;

            try
            {
                XmlDocument xmlDoc;
                // Arguments is either an http URL fetched as text or a path passed through
                // ImageFactory.GetLocalPath.
                if (CheckUrl(Arguments))
                {
                    var descriptionSource = File.DownloadAsString(Arguments, 10000);
                    xmlDoc = new XmlDocument();
                    // A null resolver stops the parser from fetching external DTDs or entities.
                    xmlDoc.XmlResolver = null;
                    xmlDoc.LoadXml(descriptionSource);
                }
                else
                {
                    xmlDoc = new XmlDocument();
                    xmlDoc.XmlResolver = null;
                    xmlDoc.Load(ImageFactory.GetLocalPath(Arguments));
                }
                // Only the root App element is read: its text becomes the description and its
                // attributes fill the fields. Version and Author default to n/a, and the others
                // default to empty or null.
                var xmlNode = xmlDoc.SelectSingleNode("/App");
                if (xmlNode != null)
                {
                    if (xmlNode.InnerText != null)
                    {
                        m_DetailsControl.ProgramDescription.Text = xmlNode.InnerText.Trim();
                    }
                    if (xmlNode.Attributes != null)
                    {
                        string type = xmlNode.Attributes["Type"] != null ? xmlNode.Attributes["Type"].Value : string.Empty;
                        string releaseYear = xmlNode.Attributes["Released"] != null ? xmlNode.Attributes["Released"].Value : string.Empty;
                        string downloadIcon = xmlNode.Attributes["Icon"] != null ? xmlNode.Attributes["Icon"].Value : string.Empty;
                        string saveIcon = xmlNode.Attributes["SaveIcon"] != null ? xmlNode.Attributes["SaveIcon"].Value : string.Empty;
                        string version = xmlNode.Attributes["Version"] != null ? xmlNode.Attributes["Version"].Value : "n/a";
                        string author = xmlNode.Attributes["Author"] != null ? xmlNode.Attributes["Author"].Value : "n/a";
                        m_DetailsControl.ProgramType.Text = type;
                        m_DetailsControl.DownloadIcon = downloadIcon;
                        m_DetailsControl.SaveIcon = saveIcon;
                        m_DetailsControl.Release.Text = releaseYear;
                        m_DetailsControl.Version.Text = version;
                        m_DetailsControl.Author.Text = author;
                        m_DetailsControl.DownloadCab = xmlNode.Attributes["Download"] != null ? xmlNode.Attributes["Download"].Value : null;
                    }
                }
            }
            catch (Exception)
            {            
                // Any failure in download, parsing or lookup leaves failure text and no download
                // package, so the download button stays hidden.
                m_DetailsControl.ProgramDescription.Text = "Download failed!";
                m_DetailsControl.Release.Text = "n/a";
                m_DetailsControl.Version.Text = "n/a";
                m_DetailsControl.Author.Text = "n/a";
                m_DetailsControl.ProgramType.Text = "n/a";
                m_DetailsControl.DownloadCab = null;
            }


            // Pumps pending messages so the filled-in text paints before the icon fetch, which may
            // block again.
            Application.DoEvents();

            // The broken icon is the fallback unless a saved local copy exists or a download
            // succeeds.
            m_DetailsControl.Icon.Image = m_BrokenIcon;

            if (!string.IsNullOrEmpty(m_DetailsControl.SaveIcon) && System.IO.File.Exists(PocketLibrary.IO.File.GetLocalPath(m_DetailsControl.SaveIcon)))
            {
                m_DetailsControl.Icon.Image = new System.Drawing.Bitmap(PocketLibrary.IO.File.GetLocalPath(m_DetailsControl.SaveIcon));
            }
            else
            {
                // A download is only tried for http URLs.
                if (CheckUrl(m_DetailsControl.DownloadIcon))
                {
                    var image = PocketLibrary.IO.File.DownloadAsBitmap(m_DetailsControl.DownloadIcon, m_DetailsControl.SaveIcon);
                    if (image != null)
                    {
                        m_DetailsControl.Icon.Image = image;
                    }
                }
            }

            m_DetailsControl.BackButton.Enabled = true;
            m_DetailsControl.BackButton.Visible = true;
            // The download button appears only when the description named a package.
            if (m_DetailsControl.DownloadCab != null)
            {
                m_DetailsControl.DownloadButton.Enabled = true;
                m_DetailsControl.DownloadButton.Visible = true;
            }
        }

        private static bool CheckUrl(string txtUrl)
        {
            System.Globalization.CompareInfo cmpUrl = System.Globalization.CultureInfo.InvariantCulture.CompareInfo;
            return cmpUrl.IsPrefix(txtUrl, "http://");
        }

        private void SelectedItemRun(object sender, EventArgs e)
        {
            if (Program != null &&
                Program.Name.ToLower() == "@details" &&
                !String.IsNullOrEmpty(Arguments))
            {
                // The previous item's icon is disposed before the panel is reused, but the shared
                // static icons never are, because other items still need them.
                if (m_DetailsControl.Icon.Image != null && m_DetailsControl.Icon.Image != m_DefaultIcon && m_DetailsControl.Icon.Image != m_BrokenIcon)
                {
                    m_DetailsControl.Icon.Image.Dispose();
                }
                m_DetailsControl.Icon.Image = m_DefaultIcon;
                m_DetailsControl.Title = Title;
                // The panel is sized to the parent minus margins: 10 narrower and 20 shorter.
                m_DetailsControl.Width = m_Parent.Width - horizontalMargin;
                m_DetailsControl.Height = m_Parent.Height - 20;
                m_DetailsControl.BackButton.Enabled = false;
                m_DetailsControl.BackButton.Visible = false;
                m_DetailsControl.DownloadButton.Enabled = false;
                m_DetailsControl.DownloadButton.Visible = false;
                m_DetailsControl.ProgramDescription.Text = "Downloading...";
                m_DetailsControl.ProgramType.Text = "Downloading...";
                m_DetailsControl.Release.Text = "Downloading...";
                m_DetailsControl.Version.Text = "Downloading...";
                m_DetailsControl.Author.Text = "Downloading...";
                m_DetailsControl.DownloadIcon = string.Empty;
                m_DetailsControl.SaveIcon = string.Empty;
                m_DetailsControl.DownloadCab = null;

                m_DetailsControl.Enabled = true;
                m_DetailsControl.Visible = true;
                m_Parent.Disabled = true;
                m_Parent.DimScreen();

                // Loading is deferred to the timer tick.
                m_IconLoaderTimer.Enabled = true;
            }
            else
            {
                Execute();
            }

        }

    }
}
