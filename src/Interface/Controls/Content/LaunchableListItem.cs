/*
 * Adds program launching to the swipe list row. The item points at a file, or looks one up by Name
 * in the parent's application index, and starts it through the shell with Arguments. Afterwards it
 * either exits the launcher or checks memory use; failures are marked by drawing a broken or bomb
 * image over the row on the parent's canvas. It also paints the shortcut target's own icon when no
 * custom icon exists, and an optional network badge in the bottom-left corner. Execute here is
 * separate from the base class's private one, so subclasses wire it to SelectedItemLeftClick
 * themselves.
 */
using System;
using System.IO;
using System.Drawing;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;
using FingerPoint.Infrastructure;
using FingerPoint.Infrastructure.Controls;
using FingerPoint.Resource;
using PocketLibrary.Drawing;

namespace FingerPoint.Interface
{
    public class LaunchableListItem : KineticListItem
    {
        public string Arguments = string.Empty;
        public FileInfo Program;
        public bool ExitLauncher;

        public bool InternetAccess;
        private IImage m_InternetAccessIcon;
        /// <summary>
        /// Cached size of the badge, set together with the icon on the first successful load.
        /// </summary>
        private Dimensions m_InternetAccessIconDimensions;

        public LaunchableListItem(KineticPaneControl parent)
            : base(parent)
        {
            // Subscribed here so rows without a custom icon fall back to the program's own icon.
            NoIconFound += LaunchableListItem_NoIconFound;
        }

        private void LaunchableListItem_NoIconFound(object sender, PaintEventArgs e)
        {
            if (Program != null)
            {
                string target = PocketLibrary.IO.File.GetValidShortcutTargetPath(Program.FullName);
                if (target != null)
                {
                    Icon icon = PocketLibrary.IO.File.ExtractIconFromFile(target.Trim(new[] {'"', ' '}), true);
                    try
                    {
                        if (icon != null)
                        {
                            int y = (Height - icon.Height)/2;
                            // The icon is centred vertically in the row and horizontally in a
                            // 50-pixel column; for example, a 32-pixel icon in a 60-high row lands
                            // at (9, 14).
                            int x = (50 - icon.Width)/2;
                            e.Graphics.DrawIcon(icon, x, y);
                        }
                    }
                    finally
                    {
                        if (icon != null)
                        {
                            icon.Dispose();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Forces a collection, then reads this process's memory usage and exits the application
        /// when it is above 4194304.
        /// </summary>
        protected static void DoMemeoryExceeded()
        {
            GC.Collect();
            uint processId = (uint)Process.GetCurrentProcess().Id;
            uint usage = Memory.Toolhelp32.GetMemUsage(processId);
            if (usage > 4194304)
            {
                Application.Exit();
            }
        }

        protected void Execute()
        {
            // Items without a file are resolved by Name through the parent's application index; an
            // unknown name marks the row broken and aborts.
            if (null == Program || Program.FullName == null)
            {
                m_Parent.Stop();
                if (!m_Parent.itemContent.ApplicationsIndex.ContainsKey(Name))
                {
                    ImageFactory.DrawTransparentImageOn(
                        m_Parent.CanvasIndex.Canvas,
                        ImageFactory.GetLocalPath(Settings.IconsFolder + "\\broken.png"), X + 1, Y + 2);
                    m_Parent.Invalidate();
                    LeftSelected = false;
                    return;
                }

                Program = m_Parent.itemContent.ApplicationsIndex[Name];
            }

            // A program named @browser is a marker: only Arguments is opened through
            // Process.Start, and no file is run.
            string prg = Program.Name.ToLower();
            if (prg == "@browser")
            {
                Process.Start(Arguments, "");
                m_HorizontalOffset = 0;
                DoMemeoryExceeded();
                return;
            }
            ProcessStartInfo psi = new ProcessStartInfo(Program.FullName, Arguments);
            // Shell execute lets documents and shortcuts open with their associated handler, not
            // only executables.
            psi.UseShellExecute = true;
            try
            {
                Process.Start(psi);
                if (ExitLauncher)
                {
                    Application.Exit();
                }
                else
                {
                    DoMemeoryExceeded();
                }
            }
            catch (Win32Exception)
            {
                ImageFactory.DrawTransparentImageOn(
                    m_Parent.CanvasIndex.Canvas,
                    ImageFactory.GetLocalPath(Settings.IconsFolder + "\\bomb.png"),
                    X + 1, Y + 3);
                m_Parent.Invalidate();
                LeftSelected = false;
            }
        }

        public override Bitmap Render()
        {
            Bitmap bitmap = base.Render();
            if (InternetAccess)
            {
                // The badge is loaded on first render. When loading yields null, the field stays
                // null, so the next render tries again.
                if (m_InternetAccessIcon == null)
                {
                    m_InternetAccessIcon = ImageFactory.LoadTransparentPng(ImageFactory.GetLocalPath(Settings.IconsFolder + "\\info\\net.png"));
                    if (m_InternetAccessIcon != null)
                    {
                        m_InternetAccessIconDimensions = ImageFactory.GetImageDimensions(m_InternetAccessIcon);
                        // The badge sits 2 units from the left and 4 units above the bottom, both
                        // scaled by the resolution factor. For example, factor 2, height 120 and a
                        // 16-high badge give (4, 96).
                        ImageFactory.DrawTransparentImageOn(
                            bitmap, 
                            m_InternetAccessIcon, 
                            2 * Settings.ResolutionFactor, 
                            Height - m_InternetAccessIconDimensions.Height - 4 * Settings.ResolutionFactor);
                    }
                }
                else
                {
                    if (null != m_InternetAccessIconDimensions)
                    {
                        ImageFactory.DrawTransparentImageOn(
                            bitmap, 
                            m_InternetAccessIcon, 
                            2 * Settings.ResolutionFactor, 
                            Height - m_InternetAccessIconDimensions.Height - 4 * Settings.ResolutionFactor);
                    }
                }
            }
            return bitmap;
        }
    }
}
