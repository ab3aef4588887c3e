/*
 * Tests the new-releases screen end to end against a local release server process. The fixture
 * picks a free loopback port, starts ReleaseServer.exe under mono to serve the
 * stubs/ReleaseServer/www folder, and waits until the port accepts connections. It then makes that
 * server the default web proxy, so the program's web requests reach it. xUnit builds the fixture
 * once for ReleasesTests and disposes it after the class, which restores the proxy, kills the
 * server and deletes the downloads. Each test slides items on the real main form and checks the
 * release list, the details panel, icon and cab downloads, and the failure paths.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using FingerPoint.Infrastructure.Controls;
using FingerPoint.Interface;
using Xunit;

namespace FingerPoint.Tests
{
    /// <summary>
    /// The release server stand-in on a free loopback port, reached as the program's HTTP proxy.
    /// </summary>
    public class ReleaseServerFixture : IDisposable
    {
        private readonly Process m_Server;
        /// <summary>
        /// Set by the field initializer before the constructor body replaces the default proxy, so
        /// Dispose can put back the proxy that other test classes expect.
        /// </summary>
        private readonly IWebProxy m_FormerProxy = WebRequest.DefaultWebProxy;

        public ReleaseServerFixture()
        {
            // Binding port 0 lets the system choose an unused port. The listener is stopped at
            // once so the server process can bind that number itself.
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();

            string www = AppDomain.CurrentDomain.BaseDirectory;
            while (!Directory.Exists(Path.Combine(www, "stubs/ReleaseServer/www")))
            {
                www = Path.GetDirectoryName(www);
            }
            string server = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ReleaseServer.exe");
            // The quoted executable path, the port and the quoted www path are passed to mono.
            // UseShellExecute is false so the process is started directly.
            m_Server = Process.Start(new ProcessStartInfo("mono", "\"" + server + "\" " + port + " \"" + Path.Combine(www, "stubs/ReleaseServer/www") + "\"") { UseShellExecute = false });
            // Polls the port every 100 ms. The first connection that succeeds ends the wait. The
            // 101st failure (tries == 100, about ten seconds) rethrows, so fixture construction
            // fails and every test in the class fails with it.
            for (int tries = 0; ; tries++)
            {
                try
                {
                    new TcpClient("127.0.0.1", port).Close();
                    break;
                }
                catch (SocketException)
                {
                    if (tries == 100)
                    {
                        throw;
                    }
                    System.Threading.Thread.Sleep(100);
                }
            }
            // From here on, requests that use the default proxy go to the local server whatever
            // host their URL names.
            WebRequest.DefaultWebProxy = new WebProxy("127.0.0.1", port);
            // Clears files left by an earlier run so that the File.Exists checks in the tests
            // prove this run's downloads.
            DeleteDownloads();
        }

        /// <summary>
        /// Maps a program path rooted with a backslash to where PocketLibrary puts it on disk, so
        /// the tests look where the program writes.
        /// </summary>
        public static string Local(string path)
        {
            return PocketLibrary.IO.File.GetLocalPath(path);
        }

        private static void DeleteDownloads()
        {
            // Deleting a missing file does not throw, but Directory.Delete does, hence the
            // existence check for the icon folder only.
            File.Delete(Local(@"\pocketnotes.cab"));
            if (Directory.Exists(Local(@"\Icons\releases")))
            {
                Directory.Delete(Local(@"\Icons\releases"), true);
            }
        }

        public void Dispose()
        {
            WebRequest.DefaultWebProxy = m_FormerProxy;
            m_Server.Kill();
            DeleteDownloads();
        }
    }

    public class ReleasesTests : IClassFixture<ReleaseServerFixture>
    {
        /// <summary>
        /// The 1.5 s pump gives the list download and the slide animation time to finish before the
        /// caller asserts.
        /// </summary>
        private static void OpenReleases(KineticPaneControl pane)
        {
            Ui.SlideRight(pane, pane.CanvasIndex.Items["New releases"]);
            Ui.Pump(1500);
        }

        [Fact]
        public void NewReleasesItemShowsTheDownloadedReleaseList()
        {
            Ui.RunWithForm((form, pane) =>
            {
                OpenReleases(pane);
                Assert.Equal(5, pane.SelectedTab);
                // The order is checked as well as the names, so the list must keep the order the
                // server's document gives.
                Assert.Equal(new[] { "Tools", "Pocket Notes", "Tiny Clock", "Games", "Lost Game" }, pane.CanvasIndex.Items.Keys);
                // Lost Game is still listed as a release item; its missing document only shows
                // once it is opened.
                Assert.IsType<ReleaseListItem>(pane.CanvasIndex.Items["Lost Game"]);
            });
        }

        [Fact]
        public void SlidingAReleaseOpensItsDetailsAndDownloadsItsCab()
        {
            Ui.RunWithForm((form, pane) =>
            {
                OpenReleases(pane);
                // There is exactly one details control, and it is reused for every release below,
                // so each later step sees what the earlier ones left in it.
                ReleaseDetails details = pane.Controls.OfType<ReleaseDetails>().Single();

                Ui.SlideRight(pane, pane.CanvasIndex.Items["Pocket Notes"]);
                Ui.Pump(1500);
                Assert.True(details.Visible);
                Assert.True(pane.Disabled);
                Assert.Equal("Pocket Notes", details.Title);
                Assert.Equal("Notes written with a finger, kept on the storage card.", details.ProgramDescription.Text);
                Assert.Equal(new[] { "Freeware", "2010", "1.2", "FingerPoint team" },
                             new[] { details.ProgramType.Text, details.Release.Text, details.Version.Text, details.Author.Text });
                // The pixel at (5, 5) proves the downloaded icon is the one shown. The next line
                // proves it was also cached under \Icons\releases.
                Assert.Equal(Color.FromArgb(0xff, 0xcc, 0x00), ((Bitmap)details.Icon.Image).GetPixel(5, 5));
                Assert.True(File.Exists(ReleaseServerFixture.Local(@"\Icons\releases\pocketnotes.png")));
                // Kept so a later step can check that this image was disposed when another release
                // was shown.
                Image pocketNotesIcon = details.Icon.Image;

                // With no network, Download reports the failure and the details stay open
                IWebProxy proxy = WebRequest.DefaultWebProxy;
                // Nothing listens on loopback port 1, so the download cannot connect. The finally
                // restores the server proxy even if the click throws, so the steps after it still
                // work.
                WebRequest.DefaultWebProxy = new WebProxy("127.0.0.1", 1);
                try
                {
                    details.DownloadButton.PerformClick();
                }
                finally
                {
                    WebRequest.DefaultWebProxy = proxy;
                }
                Assert.Equal("Download failed!", details.ProgramDescription.Text);
                Assert.True(details.Visible);
                Assert.False(File.Exists(ReleaseServerFixture.Local(@"\pocketnotes.cab")));

                // With the proxy back, the same click saves the cab, closes the details and
                // enables the pane again.
                details.DownloadButton.PerformClick();
                Assert.True(File.Exists(ReleaseServerFixture.Local(@"\pocketnotes.cab")));
                Assert.False(details.Visible);
                Assert.False(pane.Disabled);

                // A release whose document holds no App keeps nothing of the release before
                File.WriteAllText(ReleaseServerFixture.Local(@"\noapp.xml"), "<Release/>");
                ((ReleaseListItem)pane.CanvasIndex.Items["Tiny Clock"]).Arguments = @"\noapp.xml";
                // The item's Arguments now point at a local document whose root holds no App. The
                // file is deleted only after the pump, once it has been read.
                Ui.SlideRight(pane, pane.CanvasIndex.Items["Tiny Clock"]);
                Ui.Pump(1500);
                File.Delete(ReleaseServerFixture.Local(@"\noapp.xml"));
                Assert.False(details.DownloadButton.Visible);
                // This is the same fallback colour the missing-document case shows below, not the
                // Pocket Notes colour.
                Assert.Equal(Color.FromArgb(0xff, 0x80, 0x00), ((Bitmap)details.Icon.Image).GetPixel(5, 5));
                // Width on a disposed Image throws ArgumentException, so this proves the previous
                // release's icon was disposed rather than kept.
                Assert.Throws<ArgumentException>(() => pocketNotesIcon.Width);
                details.BackButton.PerformClick();

                // A release whose document is gone
                Ui.SlideRight(pane, pane.CanvasIndex.Items["Lost Game"]);
                Ui.Pump(1500);
                // A missing document is reported like a failed download. Author shows n/a, the
                // icon falls back, and no download is offered.
                Assert.Equal("Download failed!", details.ProgramDescription.Text);
                Assert.Equal("n/a", details.Author.Text);
                Assert.Equal(Color.FromArgb(0xff, 0x80, 0x00), ((Bitmap)details.Icon.Image).GetPixel(5, 5));
                Assert.False(details.DownloadButton.Visible);

                // Back must close the details, enable the pane again and leave no item selected.
                details.BackButton.PerformClick();
                Assert.False(details.Visible);
                Assert.False(pane.Disabled);
                Assert.Null(pane.SelectedItem);
            });
        }
    }
}
