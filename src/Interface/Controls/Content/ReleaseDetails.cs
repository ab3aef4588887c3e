/*
 * A fixed 230 by 300 white panel shows one release's title, icon, type, release, version, author
 * and description, with Back and Download buttons. Back hides and disables the panel, then returns
 * control to the parent KineticPaneControl: it clears the pane's Disabled flag and SelectedItem
 * and asks it to repaint. Download saves the file at the DownloadCab URL into the program's folder
 * under the URL's file name. When the download succeeds, the panel closes the same way Back closes
 * it; when it fails, the panel stays open and shows the failure.
 */
using System;
using System.Drawing;
using System.IO;
using System.Net;
using System.Windows.Forms;
using FingerPoint.Infrastructure.Controls;

namespace FingerPoint.Interface
{
    /// <summary>
    /// Details of one release, shown by ReleaseListItem over the pane
    /// </summary>
    public class ReleaseDetails : UserControl
    {
        public Label ProgramDescription = new Label();
        public Label ProgramType = new Label();
        public Label Release = new Label();
        public Label Version = new Label();
        public Label Author = new Label();
        public PictureBox Icon = new PictureBox();
        public Button BackButton = new Button();
        public Button DownloadButton = new Button();

        private readonly Label m_TitleLabel = new Label();
        private string m_DownloadIcon = string.Empty;
        private string m_SaveIcon = string.Empty;
        private string m_DownloadCab;

        public ReleaseDetails()
        {
            BackColor = Color.White;
            BorderStyle = BorderStyle.FixedSingle;

            m_TitleLabel.Font = new Font("Tahoma", 11f, FontStyle.Bold);
            m_TitleLabel.SetBounds(5, 5, 220, 22);
            m_TitleLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;

            Icon.SetBounds(5, 32, 48, 48);
            Icon.SizeMode = PictureBoxSizeMode.StretchImage;

            // The four labels form a column right of the icon, 18 pixels apart: ProgramType at y
            // 30, Release 48, Version 66, Author 84. The last one ends at 102, just above the
            // description at 105.
            Label[] fields = { ProgramType, Release, Version, Author };
            for (int i = 0; i < fields.Length; i++)
            {
                fields[i].SetBounds(60, 30 + i * 18, 165, 18);
                fields[i].Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            }

            ProgramDescription.SetBounds(5, 105, 220, 150);
            ProgramDescription.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

            BackButton.Text = "Back";
            BackButton.SetBounds(5, 265, 105, 30);
            BackButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            BackButton.Click += BackButton_Click;

            DownloadButton.Text = "Download";
            DownloadButton.SetBounds(120, 265, 105, 30);
            DownloadButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            DownloadButton.Click += DownloadButton_Click;

            // The children's bounds assume this 230 by 300 size: the buttons end at y 295 and the
            // full-width controls at x 225, which leaves 5-pixel margins.
            Size = new Size(230, 300);
            Controls.AddRange(new Control[] { m_TitleLabel, Icon, ProgramType, Release, Version, Author, ProgramDescription, BackButton, DownloadButton });
        }

        public string Title
        {
            get { return m_TitleLabel.Text; }
            set { m_TitleLabel.Text = value; }
        }

        public string DownloadIcon
        {
            get { return m_DownloadIcon; }
            set { m_DownloadIcon = value; }
        }

        public string SaveIcon
        {
            get { return m_SaveIcon; }
            set { m_SaveIcon = value; }
        }

        public string DownloadCab
        {
            get { return m_DownloadCab; }
            set { m_DownloadCab = value; }
        }

        private void BackButton_Click(object sender, EventArgs e)
        {
            Visible = false;
            Enabled = false;

            // The direct cast makes a KineticPaneControl parent a precondition: any other parent
            // throws InvalidCastException, and with no parent the next line throws
            // NullReferenceException.
            KineticPaneControl pane = (KineticPaneControl)Parent;
            pane.Disabled = false;
            pane.SelectedItem = null;
            pane.Invalidate();
        }

        private void DownloadButton_Click(object sender, EventArgs e)
        {
            try
            {
                using (WebClient client = new WebClient())
                {
                    client.DownloadFile(m_DownloadCab, PocketLibrary.IO.File.GetLocalPath("\\" + Path.GetFileName(new Uri(m_DownloadCab).LocalPath)));
                }
            }
            catch (Exception)
            {
                // Any exception leaves the panel open with this text in place of the description;
                // only a download that completes closes the panel through BackButton_Click.
                ProgramDescription.Text = "Download failed!";
                return;
            }
            BackButton_Click(sender, e);
        }
    }
}
