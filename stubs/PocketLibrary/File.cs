// Stand-in for PocketLibrary.IO.File, the device library's file, shortcut, icon and download helpers.
// Here they work with System.IO, System.Net and System.Drawing.
using System;
using System.Drawing;
using System.IO;
using System.Net;

namespace PocketLibrary.IO
{
    public static class File
    {
        /// <summary>
        /// The folder of FingerPoint.exe (this library lies beside it) followed by path.
        /// </summary>
        public static string GetLocalPath(string path)
        {
            string folder = Path.GetDirectoryName(new Uri(typeof(File).Assembly.GetName().CodeBase).LocalPath);
            return (folder + path).Replace('\\', Path.DirectorySeparatorChar);
        }

        public static string DownloadAsString(string url, int timeout)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Timeout = timeout;
            using (WebResponse response = request.GetResponse())
            using (StreamReader reader = new StreamReader(response.GetResponseStream()))
            {
                return reader.ReadToEnd();
            }
        }

        /// <summary>
        /// Downloads an image and, when savePath is given, keeps its bytes at GetLocalPath(savePath).
        /// </summary>
        public static Bitmap DownloadAsBitmap(string url, string savePath)
        {
            try
            {
                byte[] data;
                using (WebClient client = new WebClient())
                {
                    data = client.DownloadData(url);
                }
                if (!string.IsNullOrEmpty(savePath))
                {
                    string localPath = GetLocalPath(savePath);
                    Directory.CreateDirectory(Path.GetDirectoryName(localPath));
                    System.IO.File.WriteAllBytes(localPath, data);
                }
                return new Bitmap(new MemoryStream(data));
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Reads a device shortcut (text "count#target [arguments]", the target possibly in quotes)
        /// and returns its target when that file exists, else null.
        /// </summary>
        public static string GetValidShortcutTargetPath(string shortcutPath)
        {
            if (!System.IO.File.Exists(shortcutPath))
            {
                return null;
            }
            string line;
            using (StreamReader reader = new StreamReader(shortcutPath))
            {
                line = reader.ReadLine();
            }
            int hash = line == null ? -1 : line.IndexOf('#');
            int count;
            if (hash < 1 || !int.TryParse(line.Substring(0, hash), out count))
            {
                return null;
            }

            string target = line.Substring(hash + 1).Trim();
            if (target.StartsWith("\""))
            {
                int end = target.IndexOf('"', 1);
                target = end < 0 ? target.Substring(1) : target.Substring(1, end - 1);
            }
            else if (target.IndexOf(' ') > 0)
            {
                target = target.Substring(0, target.IndexOf(' '));
            }
            return System.IO.File.Exists(target) ? target : null;
        }

        public static Icon ExtractIconFromFile(string path, bool large)
        {
            try
            {
                int size = large ? 32 : 16;
                using (Icon icon = Icon.ExtractAssociatedIcon(path))
                {
                    return icon == null ? null : new Icon(icon, size, size);
                }
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
