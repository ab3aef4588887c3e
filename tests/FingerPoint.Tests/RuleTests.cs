/*
 * Checks the rules under the program's jobs: menu parsing into pane items, the application index,
 * pane measuring and headers, theme fallbacks, colour parsing and the slide gesture. Each test
 * that builds controls runs through Ui.Run on the shared UI thread. Menus are read either from an
 * inline document or from the installed Settings.xml. The theme is loaded through MainForm's
 * private GetThemeSettings by reflection. Tests that change static Settings restore them in
 * finally blocks, and the assembly turns off test parallelization, so no two tests change those
 * statics at once.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using FingerPoint.Infrastructure;
using FingerPoint.Infrastructure.Controls;
using FingerPoint.Interface;
using FingerPoint.Resource;
using Xunit;

namespace FingerPoint.Tests
{
    /// <summary>
    /// The rules the jobs rest on.
    /// </summary>
    public class RuleTests
    {
        /// <summary>
        /// The test expects Favorites to hold New releases, then G and its four named apps; the
        /// nameless App and the unnamed group's Hidden are absent. InetAccess is expected true for
        /// 'TRUE', false for 'false', and false when the attribute is left out.
        /// </summary>
        private const string Menu = @"<FingerPoint>
  <Favorites>
    <Group Name='G' Title='Group title'>
      <App Name='Details' Path='@details' Arguments='http://releases.example/doc.xml' />
      <App Name='Link' Path='@BROWSER' Arguments='http://releases.example/' InetAccess='TRUE' />
      <App Name='Shell' Path='/bin/sh' Arguments='-c true' IconPath='\own.png' ExitOnLaunch='true' />
      <App Name='Calculator' Path='/no/such/program' InetAccess='false' />
      <App Title='Without a name' />
    </Group>
    <Group Title='Without a name'><App Name='Hidden' /></Group>
  </Favorites>
  <ControlPanel><Group Name='CP'><App Name='Plain' /></Group></ControlPanel>
</FingerPoint>";

        /// <summary>
        /// Wraps the settings element with a fresh pane as owner. Tests call it inside Ui.Run
        /// because it creates a control.
        /// </summary>
        private static KineticPaneControl.PaneItemContent Content(XmlElement settings)
        {
            return new KineticPaneControl.PaneItemContent(settings, new KineticPaneControl());
        }

        [Fact]
        public void GetGroupsReadsEachAppAttribute()
        {
            Ui.Run(() =>
            {
                XmlDocument menu = new XmlDocument();
                menu.LoadXml(Menu);
                var content = Content(menu.DocumentElement);
                var favorites = content.Favorites;
                Assert.Equal(new[] { "New releases", "G", "Details", "Link", "Shell", "Calculator" }, favorites.Keys);
                Assert.Equal("Group title", favorites["G"].Title);

                var details = (LaunchableListItem)favorites["Details"];
                Assert.Equal("@details", details.Program.Name);
                Assert.Equal("http://releases.example/doc.xml", details.Arguments);
                // Details gets the browser icon although its Path is @details and not @BROWSER.
                Assert.Equal(Settings.IconsFolder + @"\browser.png", details.Icon);

                var link = (LaunchableListItem)favorites["Link"];
                Assert.Equal("@BROWSER", link.Program.Name);
                Assert.True(link.InternetAccess);
                Assert.Equal(Settings.IconsFolder + @"\browser.png", link.Icon);

                var shell = (LaunchableListItem)favorites["Shell"];
                // An existing absolute path gives a Program whose FullName is that path. Its
                // IconPath is taken relative to IconsFolder.
                Assert.Equal("/bin/sh", shell.Program.FullName);
                Assert.Equal("-c true", shell.Arguments);
                Assert.Equal(Settings.IconsFolder + @"\own.png", shell.Icon);
                Assert.True(shell.ExitLauncher);
                Assert.False(shell.InternetAccess);

                var calculator = (LaunchableListItem)favorites["Calculator"];
                // A path that does not exist leaves Program null, yet the item is still listed,
                // with calc.png as its icon.
                Assert.Null(calculator.Program);
                Assert.False(calculator.InternetAccess);
                Assert.Equal(Settings.IconsFolder + @"\calc.png", calculator.Icon);

                // A control-panel app with no icon attributes is expected to get kservices.png.
                Assert.Equal(Settings.IconsFolder + @"\kservices.png", content.ControlPanel["Plain"].Icon);
            });
        }

        [Fact]
        public void ApplicationsIndexIsSortedAndExcludeFavoritesFiltersAllPrograms()
        {
            // Read outside Ui.Run and restored in finally, so later tests see the value they
            // started with.
            bool exclude = Settings.ExcludeFavorites;
            Ui.Run(() =>
            {
                XmlDocument settings = new XmlDocument();
                settings.Load(ImageFactory.GetLocalPath(@"\Settings.xml"));
                try
                {
                    Settings.ExcludeFavorites = false;
                    var content = Content(settings.DocumentElement);
                    // With filtering off, All equals the sorted application index. With it on, the
                    // test expects Clock and Mono to drop out and only Xauth to remain.
                    Assert.Equal(new[] { "Clock", "Mono", "Xauth" }, content.ApplicationsIndex.Keys);
                    Assert.Equal(new[] { "Clock", "Mono", "Xauth" }, content.All.Keys);

                    Settings.ExcludeFavorites = true;
                    Assert.Equal(new[] { "Xauth" }, Content(settings.DocumentElement).All.Keys);
                }
                finally
                {
                    Settings.ExcludeFavorites = exclude;
                }
            });
        }

        [Fact]
        public void PaneMeasuresItsItemsFindsTheActiveHeaderAndReportsProgress()
        {
            Ui.Run(() =>
            {
                KineticPaneControl parent = new KineticPaneControl();
                KineticPaneControl.Pane pane = new KineticPaneControl.Pane();
                pane.Width = 7;
                pane.Height = 9;
                // A pane with no items reports its own size, 7 by 9.
                Dimensions empty = pane.CaluclateDimensions();
                Assert.Equal(new[] { 7, 9 }, new[] { empty.Width, empty.Height });

                HeaderListItem first = new HeaderListItem(parent) { Y = 0 };
                HeaderListItem second = new HeaderListItem(parent) { Y = 500 };
                pane.Items.Add("first", first);
                for (int i = 0; i < 19; i++)
                {
                    // Item i sits at Y = 25 + 50i, but slot 9 holds the second header at Y 500
                    // instead of an item at 475. The last item, i = 18, sits at 925 with height
                    // 50, which gives the expected height 975, and the width 100 comes from the
                    // items.
                    KineticListItem item = i == 9 ? second : new KineticListItem(parent) { Y = 25 + i * 50 };
                    pane.Items.Add("item" + i, item);
                }
                foreach (KineticListItem item in pane.Items.Values)
                {
                    item.Width = 100;
                    item.Height = item is HeaderListItem ? 25 : 50;
                }
                Dimensions size = pane.CaluclateDimensions();
                Assert.Equal(new[] { 100, 975 }, new[] { size.Width, size.Height });

                List<int> progress = new List<int>();
                pane.OnItemRender += (source, percentage) => progress.Add(percentage);
                pane.Create(size.Width, size.Height);
                // For these 20 items, the test expects two progress reports, at half and at
                // completion.
                Assert.Equal(new[] { 50, 100 }, progress);

                // The header at Y 0 becomes active from offset 1, and the one at Y 500 only from
                // 501. A header takes over once the offset is past its own Y.
                Assert.Null(pane.GetAvtiveHeader(0));
                Assert.Same(first, pane.GetAvtiveHeader(1));
                Assert.Same(first, pane.GetAvtiveHeader(500));
                Assert.Same(second, pane.GetAvtiveHeader(501));
            });
        }

        [Fact]
        public void ThemeFallsBackPerSettingAndBottomSitsAboveTheScreenEnd()
        {
            string theme = ImageFactory.GetLocalPath(@"\Skins\partial-test.xml");
            // The theme gives only some settings. Every check below is either a value read from
            // this file or the fallback for a setting that is missing or unreadable.
            File.WriteAllText(theme, @"<Theme>
  <Scroller BackgroundColor='1,2,3' UpInertia='fast' DownInertia='5'>
    <Item TitleColor='4,5,6' BackgroundColor='white' />
    <Bottom>
      <Icon1 Src='\a.png' Width='10' Height='11' X='12' Y='Bottom' />
      <Icon2 Src='\b.png' Width='10' Height='11' X='13' Y='77' />
    </Bottom>
  </Scroller>
</Theme>");
            // The method is private and static, so it is fetched by reflection and invoked with a
            // null target.
            MethodInfo getThemeSettings = typeof(MainForm).GetMethod("GetThemeSettings", BindingFlags.NonPublic | BindingFlags.Static);
            try
            {
                Ui.Run(() => getThemeSettings.Invoke(null, new object[] { "partial-test.xml" }));
                Assert.Equal(@"\Icons\48", Settings.IconsFolder);
                Assert.Equal(Color.LightGray, Settings.ScrollerBackgroundColor);
                // 'fast' is not a number, so the fallback 16 is expected.
                Assert.Equal(16, Settings.scrollUpInertia);
                Assert.Equal(Color.FromArgb(4, 5, 6), Settings.ItemTitleColor);
                // 'white' is not in the r,g,b form that RGBColor reads (see the FormatException
                // below), so White here is the fallback.
                Assert.Equal(Color.White, Settings.ItemBackgroundColor);
                Assert.Equal(Color.White, Settings.GroupFontColor);

                Rectangle screen = Screen.PrimaryScreen.Bounds;
                // Y='Bottom' puts the icon 55 pixels per 240 of screen width above the screen end,
                // using integer division. On a 480×800 screen, 480 / 240 = 2 and 2 × 55 = 110,
                // giving 690. On a 320-wide screen the step is 55.
                Assert.Equal(new[] { 12, screen.Height - screen.Width / 240 * 55 }, new[] { Settings.Icon1X, Settings.Icon1Y });
                Assert.Equal(77, Settings.Icon2Y);
                // Icon3, Icon4 and the search icon are not in this theme, so the test expects the
                // WQVGA defaults.
                Assert.Equal(@"\Skins\WQVGA\Icons\_thread.png", Settings.Icon3);
                Assert.Equal(345, Settings.Icon4Y);
                Assert.Equal(@"\Skins\WQVGA\Icons\search.png", Settings.SearchIcon);
            }
            finally
            {
                // Deleting the file and loading WQVGA.xml again restores the statics for the tests
                // that follow.
                File.Delete(theme);
                Ui.Run(() => getThemeSettings.Invoke(null, new object[] { "WQVGA.xml" }));
            }
        }

        [Fact]
        public void RGBColorReadsRedGreenBlueAndRefusesAnythingElse()
        {
            Assert.Equal(Color.FromArgb(10, 20, 30), RGBColor.GetColor("10,20,30"));
            Assert.Throws<FormatException>(() => RGBColor.GetColor("white"));
            // Non-numeric text throws FormatException, and fewer than three parts throws
            // IndexOutOfRangeException.
            Assert.Throws<IndexOutOfRangeException>(() => RGBColor.GetColor("10,20"));
        }

        [Fact]
        public void ItemRunsOnlyWhenSlidFarEnoughFromAnEdgeInAnAllowedDirection()
        {
            Ui.Run(() =>
            {
                KineticPaneControl parent = new KineticPaneControl();
                // Width 100: a slide from 10 to 61 covers 51 pixels and runs, while 10 to 60
                // covers exactly 50 and does not. A leftward slide from 90 to 10 does not run.
                Assert.Equal(1, Slides(new KineticListItem(parent), 100, 10, 61));
                Assert.Equal(0, Slides(new KineticListItem(parent), 100, 10, 60));
                Assert.Equal(0, Slides(new KineticListItem(parent), 100, 90, 10));
                // Width 400: 250 to 399 covers 149 pixels and does not run, while 310 to 599
                // covers 289 and runs. A header never runs, even after an 80-pixel slide.
                Assert.Equal(0, Slides(new KineticListItem(parent), 400, 250, 399));
                Assert.Equal(1, Slides(new KineticListItem(parent), 400, 310, 399 + 200));
                Assert.Equal(0, Slides(new HeaderListItem(parent), 100, 10, 90));
            });
        }

        /// <summary>
        /// Slides an item of the given width from x to toX; how often it ran
        /// </summary>
        private static int Slides(KineticListItem item, int width, int x, int toX)
        {
            // Sends only a press and a release at y 10, inside the 50-pixel height, with no move
            // events between them. The pump lets timers fire, so a run raised after the mouse-up
            // is still counted.
            int runs = 0;
            item.Width = width;
            item.Height = 50;
            item.SelectedItemLeftClick += (sender, e) => runs++;
            item.onMouseDown(new MouseEventArgs(MouseButtons.Left, 1, x, 10, 0));
            item.onMouseUp(new MouseEventArgs(MouseButtons.Left, 1, toX, 10, 0));
            Ui.Pump(300);
            return runs;
        }
    }
}
