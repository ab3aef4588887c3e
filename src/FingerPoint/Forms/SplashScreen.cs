/*
 * Builds a borderless white 200 by 80 window that is centered on screen and kept out of the
 * taskbar. It holds two full-width, centered labels: a bold title above a loading line.
 */
using System.Drawing;
using System.Windows.Forms;

namespace FingerPoint.Interface
{
    /// <summary>
    /// Shown by MainForm while it loads
    /// </summary>
    public class SplashScreen : Form
    {
        public SplashScreen()
        {
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(200, 80);
            BackColor = Color.White;
            ShowInTaskbar = false;

            Label title = new Label();
            title.Text = "FingerPoint";
            title.Font = new Font("Tahoma", 14f, FontStyle.Bold);
            title.TextAlign = ContentAlignment.MiddleCenter;
            title.SetBounds(0, 10, 200, 30);

            Label loading = new Label();
            loading.Text = "Loading...";
            loading.TextAlign = ContentAlignment.MiddleCenter;
            // The labels stack with a 5 px gap. The title covers y 10 to 40 and this label y 45 to
            // 70, which leaves 10 px below it in the 80 px client area.
            loading.SetBounds(0, 45, 200, 25);

            Controls.Add(title);
            Controls.Add(loading);
        }
    }
}
