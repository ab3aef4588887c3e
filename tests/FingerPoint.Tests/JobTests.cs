/*
 * xUnit tests, each of which takes a form and its pane from Ui.RunWithForm and then drives them
 * through mouse events, tab switches, activation handlers and resizing. The tests check item keys
 * and types, scroll offsets, and pixel colours on the item canvas and on screenshots. Several
 * tests depend on outside state: a file under /tmp, a child sleep process, the registry key
 * SOFTWARE\FingerPoint\Setup, and the machine's running processes and Start-menu shortcuts.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using FingerPoint.Interface;
using FingerPoint.Resource;
using Microsoft.Win32;
using OpenNETCF.ToolHelp;
using Xunit;

namespace FingerPoint.Tests
{
    /// <summary>
    /// One test for each thing FingerPoint does, through MainForm as Program.Main starts it.
    /// </summary>
    public class JobTests
    {
        /// <summary>
        /// These are the pixel colours expected at the centre of Icon1 and Icon2 when their tab is
        /// or is not selected. BrokenIcon and BombIcon are read 10 pixels into an item's box after
        /// a launch fails.
        /// </summary>
        private static readonly Color ActiveFavIcon = Color.FromArgb(0x33, 0x33, 0xcc);
        private static readonly Color FavIcon = Color.FromArgb(0x99, 0x99, 0xcc);
        private static readonly Color ActiveAppsIcon = Color.FromArgb(0x33, 0x99, 0x33);
        private static readonly Color AppsIcon = Color.FromArgb(0x99, 0xcc, 0x99);
        private static readonly Color BrokenIcon = Color.FromArgb(0xff, 0x60, 0x00);
        private static readonly Color BombIcon = Color.FromArgb(0, 0, 0);

        [Fact]
        public void StartShowsFavoritesWithTabIconsAndSearchIcon()
        {
            Ui.RunWithForm((form, pane) =>
            {
                // Tab 1, Favorites, must be selected at start, with the list offset at 0.
                Assert.Equal(1, pane.SelectedTab);
                Assert.Equal(Color.FromArgb(230, 230, 230), pane.Background);
                Assert.Equal(0, Ui.YOffset(pane));
                using (Bitmap shot = Ui.Screenshot(pane))
                {
                    Assert.Equal(ActiveFavIcon, shot.GetPixel(Settings.Icon1X + 24, Settings.Icon1Y + 24));
                    Assert.Equal(AppsIcon, shot.GetPixel(Settings.Icon2X + 24, Settings.Icon2Y + 24));
                    // The search icon's box starts 63 times ResolutionFactor pixels left of the
                    // pane's right edge and 15 times ResolutionFactor pixels down, and +24 reaches
                    // its centre. For example, factor 2 on a 480-wide pane gives x = 480 - 126 +
                    // 24 = 378 and y = 54.
                    Assert.Equal(Color.FromArgb(0x66, 0x99, 0x99), shot.GetPixel(pane.Width - 63 * Settings.ResolutionFactor + 24, 15 * Settings.ResolutionFactor + 24));
                }
            });
        }

        [Fact]
        public void FavoritesShowNewReleasesThenGroupsWithPinnedHeader()
        {
            Ui.RunWithForm((form, pane) =>
            {
                var items = pane.CanvasIndex.Items;
                // Assert.Equal compares the key sequence, so order matters here as well as
                // membership.
                Assert.Equal(new[] { "New releases", "Tools", "Notes", "Clock", "Mono", "Word Mobile", "Web", "Mono Project" }, items.Keys);
                Assert.IsType<NewTabListItem>(items["New releases"]);
                Assert.IsType<HeaderListItem>(items["Web"]);
                Assert.Equal(Settings.GroupFontColor, items["Web"].TitleColor);
                Assert.Equal(Settings.ItemTitleColor, items["Notes"].TitleColor);
                Assert.Equal("Touches the notes file", items["Notes"].SubTitle);
                Assert.True(((LaunchableListItem)items["Mono Project"]).InternetAccess);
                var wordMobile = items["Word Mobile"];
                // The sampled pixel is on the item's last row, two pixels in from its left, and
                // must be the separator colour. ToArgb compares only the colour value, since Color
                // equality also compares names.
                Assert.Equal(Settings.ItemLineColor.ToArgb(), pane.CanvasIndex.Canvas.GetPixel(wordMobile.X + 2, wordMobile.Y + wordMobile.Height - 1).ToArgb());

                // Scrolled into the Tools group, its header stays at the top
                int into = items["Tools"].Y + items["Tools"].Height;
                // The drag moves up by exactly into pixels, from into + 100 to 100, which puts the
                // Tools item's bottom edge at the top of the view.
                Ui.Drag(pane, 300, into + 100, 300, 100);
                pane.Stop();
                using (Bitmap shot = Ui.Screenshot(pane))
                {
                    // The pixel at (2, 2) must be the header colour instead of an item's
                    // background.
                    Assert.Equal(Color.FromArgb(64, 64, 64), shot.GetPixel(2, 2));
                }
            });
        }

        [Fact]
        public void SlidingAnAppStartsItsPathThenFingerPointQuits()
        {
            // The Notes program touches this file, so deleting it first means that finding it
            // afterwards shows the program ran.
            string touched = "/tmp/fingerpoint-notes.txt";
            File.Delete(touched);
            Ui.RunWithForm((form, pane) =>
            {
                Ui.SlideRight(pane, pane.CanvasIndex.Items["Notes"]);
                Ui.Pump(1000);
                Assert.True(File.Exists(touched));
                // A successful launch must dispose the form.
                Assert.True(form.IsDisposed);
            });
        }

        [Fact]
        public void AnAppWithoutItsPathStartsItsShortcutElseDrawsBroken()
        {
            Ui.RunWithForm((form, pane) =>
            {
                var word = (LaunchableListItem)pane.CanvasIndex.Items["Word Mobile"];
                Ui.SlideRight(pane, word);
                Ui.Pump(500);
                // Word Mobile cannot be started, so BrokenIcon must appear 10 pixels into its box
                // on the canvas.
                Assert.Equal(BrokenIcon, pane.CanvasIndex.Canvas.GetPixel(word.X + 10, word.Y + 10));

                // Mono's shortcut is found, but Mono on Linux has no shell to start a .lnk: bomb
                var mono = (LaunchableListItem)pane.CanvasIndex.Items["Mono"];
                Ui.SlideRight(pane, mono);
                Ui.Pump(500);
                // The name Mono.lnk shows that the shortcut was picked; the bomb colour and the
                // live form show that a failed start does not close FingerPoint.
                Assert.Equal("Mono.lnk", mono.Program.Name);
                Assert.Equal(BombIcon, pane.CanvasIndex.Canvas.GetPixel(mono.X + 10, mono.Y + 10));
                Assert.False(form.IsDisposed);
            });
        }

        [Fact]
        public void AllProgramsListsStartMenuShortcutsWithTargetIcons()
        {
            Ui.RunWithForm((form, pane) =>
            {
                form.SetTab(2);
                Ui.Pump(1000);
                // Exactly one item, Xauth, is expected, so this test depends on the Start-menu
                // shortcuts of the machine it runs on.
                Assert.Equal(new[] { "Xauth" }, pane.CanvasIndex.Items.Keys);
                var xauth = (LaunchableListItem)pane.CanvasIndex.Items["Xauth"];
                // The subtitle must be the creation date of the target file, in long date format.
                Assert.Equal(File.GetCreationTime(xauth.Program.FullName).ToLongDateString(), xauth.SubTitle);

                // The icon of /usr/bin/xauth is drawn where the item's icon goes
                Bitmap canvas = pane.CanvasIndex.Canvas;
                int y = xauth.Y + xauth.Height / 2;
                // Enumerable.Range(9, 32) covers x 9 to 40. At the item's vertical middle, at
                // least one pixel there must differ from white.
                Assert.Contains(Enumerable.Range(9, 32), x => canvas.GetPixel(x, y).ToArgb() != Color.White.ToArgb());

                // Closing FingerPoint releases the Favorites pane too, not only the one shown
                var favorites = pane.PaneIndex[1];
                form.Dispose();
                Assert.Null(favorites.Canvas);
            });
        }

        [Fact]
        public void RunningTabListsControlPanelAndIsRebuiltOnActivation()
        {
            Ui.RunWithForm((form, pane) =>
            {
                form.SetTab(3);
                Ui.Pump(500);
                var shown = pane.CanvasIndex.Items;
                // The Running tab must show a Control Panel header together with the Environment
                // and Host name entries.
                Assert.IsType<HeaderListItem>(shown["Control Panel"]);
                Assert.Contains("Environment", shown.Keys);
                Assert.Contains("Host name", shown.Keys);

                Raise(form, "OnDeactivate");
                Raise(form, "OnActivated");
                // Deactivation followed by activation must build a new Items collection with the
                // same keys in the same order.
                Assert.NotSame(shown, pane.CanvasIndex.Items);
                Assert.Equal(shown.Keys, pane.CanvasIndex.Items.Keys);
            });
        }

        [Fact]
        public void SlidingARunningProgramLeftEndsIt()
        {
            // A real child process gives the Running tab something to end. The finally block kills
            // it if it is still alive, so a failing test leaves no process behind.
            Process sleeper = Process.Start(new ProcessStartInfo("sleep", "60") { UseShellExecute = false });
            try
            {
                Ui.RunWithForm((form, pane) =>
                {
                    form.SetTab(3);
                    ThreadListItem item = new ThreadListItem(pane);
                    // Single binds the hand-built item to the sleeper's entry by process id and
                    // throws if no entry or more than one entry matches.
                    item.ProcessEntry = ProcessEntry.GetProcesses().Single(p => p.ProcessID == sleeper.Id);
                    item.Width = pane.Width;
                    item.Height = 100;
                    // The press is near the right edge (width - 10) and the release is at x 10 on
                    // the same row, a slide to the left that must set RightSelected.
                    item.onMouseDown(new MouseEventArgs(MouseButtons.Left, 1, pane.Width - 10, 50, 0));
                    item.onMouseUp(new MouseEventArgs(MouseButtons.Left, 1, 10, 50, 0));
                    Assert.True(item.RightSelected);
                    Ui.Pump(500);
                    // WaitForExit(2000) is true only if the process ended within two seconds, and
                    // the selected tab must still be 3 afterwards.
                    Assert.True(sleeper.WaitForExit(2000));
                    Assert.Equal(3, pane.SelectedTab);
                });
            }
            finally
            {
                if (!sleeper.HasExited)
                {
                    sleeper.Kill();
                }
            }
        }

        [Fact]
        public void CloseTabHidesUnlessTheRegistrySaysExit()
        {
            RegistryKey key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\FingerPoint\Setup");
            // The false argument means no error if the value is absent. Without Minimize, tab 4
            // must hide the form and keep it alive.
            key.DeleteValue("Minimize", false);
            Ui.RunWithForm((form, pane) =>
            {
                form.SetTab(4);
                Assert.False(form.Visible);
                Assert.False(form.IsDisposed);
            });

            key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\FingerPoint\Setup");
            // With Minimize set to 0, tab 4 must dispose the form. The finally block removes the
            // value so later runs start from the default.
            key.SetValue("Minimize", 0);
            try
            {
                Ui.RunWithForm((form, pane) =>
                {
                    form.SetTab(4);
                    Assert.True(form.IsDisposed);
                });
            }
            finally
            {
                Registry.LocalMachine.CreateSubKey(@"SOFTWARE\FingerPoint\Setup").DeleteValue("Minimize", false);
            }
        }

        [Fact]
        public void DragScrollsFlingGoesOnAndTheTopBouncesBack()
        {
            Ui.RunWithForm((form, pane) =>
            {
                Ui.Drag(pane, 300, 100, 300, 250);
                // A 150-pixel drag downward, from y 100 to 250, sets the offset to -150, above the
                // top, and after Ui.Pump(1500) the offset must be back at 0.
                Assert.Equal(-150, Ui.YOffset(pane));
                Ui.Pump(1500);
                Assert.Equal(0, Ui.YOffset(pane));

                Ui.Drag(pane, 300, 400, 300, 300);
                // An upward drag of 100 pixels, from 400 to 300, gives an offset of +100, and the
                // offset must keep growing after release.
                Assert.Equal(100, Ui.YOffset(pane));
                Ui.Pump(200);
                Assert.True(Ui.YOffset(pane) > 100);
            });
        }

        [Fact]
        public void DraggingTheSearchIconRunsFastWithALetterBubble()
        {
            Ui.RunWithForm((form, pane) =>
            {
                int iconX = pane.Width - 63 * Settings.ResolutionFactor;
                int iconY = 15 * Settings.ResolutionFactor;
                Ui.Mouse(pane, "OnMouseDown", iconX + 10, iconY + 10);
                Ui.Mouse(pane, "OnMouseMove", iconX + 10, iconY + 160);
                // A 150-pixel move that starts on the search icon must scroll by more than 150,
                // whereas a plain drag scrolls by exactly its distance.
                Assert.True(Ui.YOffset(pane) > 150);

                // The bubble, in the skin's letter colour, sits above the icon that moved with the finger
                int movedIconY = iconY + (iconY + 160 - 39);
                using (Bitmap shot = Ui.Screenshot(pane))
                {
                    Color bubble = shot.GetPixel(iconX + 2, movedIconY - 48 + 2);
                    // The pixel must be clearly blue: B above 170 and more than 60 above R.
                    // bubble.ToString() is the failure message.
                    Assert.True(bubble.B > 170 && bubble.B > bubble.R + 60, bubble.ToString());
                }
                Ui.Mouse(pane, "OnMouseUp", iconX + 10, iconY + 160);
            });
        }

        [Fact]
        public void TappingATabIconSwitchesTabAndMarksItsIcon()
        {
            Ui.RunWithForm((form, pane) =>
            {
                Ui.Mouse(pane, "OnMouseDown", Settings.Icon2X + 24, Settings.Icon2Y + 24);
                Ui.Mouse(pane, "OnMouseUp", Settings.Icon2X + 24, Settings.Icon2Y + 24);
                Ui.Pump(1500);
                // A press and release at Icon2's centre must select tab 2 and swap which icon
                // shows its active colour.
                Assert.Equal(2, pane.SelectedTab);
                using (Bitmap shot = Ui.Screenshot(pane))
                {
                    Assert.Equal(FavIcon, shot.GetPixel(Settings.Icon1X + 24, Settings.Icon1Y + 24));
                    Assert.Equal(ActiveAppsIcon, shot.GetPixel(Settings.Icon2X + 24, Settings.Icon2Y + 24));
                }

                // Touches on the list and a tab after the shown pane was cleared
                pane.Clear();
                Ui.Mouse(pane, "OnMouseDown", 100, 20);
                Ui.Mouse(pane, "OnMouseUp", 100, 20);
                Ui.Mouse(pane, "OnMouseDown", Settings.Icon1X + 24, Settings.Icon1Y + 24);
                Ui.Mouse(pane, "OnMouseUp", Settings.Icon1X + 24, Settings.Icon1Y + 24);
                Ui.Pump(1500);
                Assert.Equal(1, pane.SelectedTab);
            });
        }

        [Fact]
        public void ResizeShowsTheListAgain()
        {
            Ui.RunWithForm((form, pane) =>
            {
                form.ClientSize = new Size(pane.Width, pane.Height - 40);
                // Shrinking the client area must push the list down by the pane's height, read
                // after the resize, and the offset must then return to 0.
                Assert.Equal(-pane.Height, Ui.YOffset(pane));
                Ui.Pump(1500);
                Assert.Equal(0, Ui.YOffset(pane));
            });
        }

        private static void Raise(Form form, string handler)
        {
            // OnDeactivate and OnActivated are protected, so they are reached by reflection. An
            // unknown handler name makes GetMethod return null and Invoke throw
            // NullReferenceException.
            typeof(Form).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { EventArgs.Empty });
        }
    }
}
