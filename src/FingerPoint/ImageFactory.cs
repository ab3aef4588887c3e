/*
 * Static drawing helpers for list rendering. They load PNG files through the imaging COM
 * interfaces as IImage, so alpha transparency is kept, and draw them onto a Bitmap or Graphics
 * through a device context handle. The overloads that take a Bitmap draw on it in place and return
 * the same Bitmap. RenderItemBackground paints one list-row background, and
 * CacheStandardItemBackground keeps one such bitmap per background color in a shared static
 * dictionary. GetLocalPath resolves file paths against the executable's directory.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using FingerPoint.Infrastructure;
using FingerPoint.Resource;
using PocketLibrary.Drawing;

namespace FingerPoint
{
    internal class ImageFactory
    {
        // Use this dictionary to remove flickering and render more
        // quickly because it is buffered
        private static Dictionary<Color, Bitmap> m_BackgroundList = new Dictionary<Color, Bitmap>();

        /// <summary>
        /// The setter replaces the whole cache; bitmaps in the replaced dictionary are not disposed
        /// here.
        /// </summary>
        public static Dictionary<Color, Bitmap> BackgroundList
        {
            get { return m_BackgroundList; }
            set { m_BackgroundList = value; }
        }

        // Use the object model to maintain transparency
        public static Bitmap DrawTransparentImageOn(Bitmap BackgroundBitmap, String PathToImage, int x, int y)
        {
            // When the file does not exist, LoadTransparentPng returns null and the bitmap comes
            // back unchanged. Otherwise the image is drawn at its own pixel size, read through
            // GetImageInfo.
            using (Graphics BackgorundGraphics = Graphics.FromImage(BackgroundBitmap))
            {
                IImage IconImage = LoadTransparentPng(PathToImage);
                if (IconImage != null)
                {
                    Dimensions IconImageDimensions = GetImageDimensions(IconImage);
                    IntPtr handle = BackgorundGraphics.GetHdc();
                    Rectangle rectTarget = new Rectangle(x, y, x + IconImageDimensions.Width, y + IconImageDimensions.Height);
                    IconImage.Draw(handle, ref rectTarget, IntPtr.Zero);
                    BackgorundGraphics.ReleaseHdc(handle);
                    BackgorundGraphics.Dispose();
                }
            }

            return BackgroundBitmap;
        }

        /// <summary>
        /// Same as the four-argument overload, except that the caller supplies the target size
        /// instead of using the image's own.
        /// </summary>
        public static Bitmap DrawTransparentImageOn(Bitmap BackgroundBitmap, String PathToImage, int x, int y, int width, int height)
        {
            using (Graphics BackgorundGraphics = Graphics.FromImage(BackgroundBitmap))
            {
                IImage IconImage = LoadTransparentPng(PathToImage);
                if (IconImage != null)
                {
                    IntPtr handle = BackgorundGraphics.GetHdc();
                    Rectangle rectTarget = new Rectangle(x, y, x + width, y + height);
                    IconImage.Draw(handle, ref rectTarget, IntPtr.Zero);
                    BackgorundGraphics.ReleaseHdc(handle);
                    BackgorundGraphics.Dispose();
                }
            }

            return BackgroundBitmap;
        }

        /// <summary>
        /// Returns null when the file does not exist. Otherwise it creates an ImagingFactory and
        /// lets CreateImageFromFile decode the file into an IImage.
        /// </summary>
        public static IImage LoadTransparentPng(String PathToImage)
        {
            if (File.Exists(PathToImage))
            {
                IImage IconImage;
                IImagingFactory imageFactory;
                imageFactory = new ImagingFactory();
                imageFactory.CreateImageFromFile(PathToImage, out IconImage);
                return IconImage;
            }
            return null;
        }

        // Normal bimap object model kind of drawing. Transparency is not maintained
        public static Bitmap DrawImageOn(Bitmap BackgroundBitmap, Bitmap IconImage, int x, int y)
        {
            using (Graphics BackgorundGraphics = Graphics.FromImage(BackgroundBitmap))
            {
                BackgorundGraphics.DrawImage(IconImage, x, y);
            }

            return BackgroundBitmap;
        }

        public static Bitmap DrawTransparentImageOn(Bitmap BackgroundBitmap, IImage IconImage, int x, int y)
        {
            using (Graphics backgroundGraphics = Graphics.FromImage(BackgroundBitmap))
            {
                DrawTransparentImageOn(backgroundGraphics, IconImage, x, y);
                backgroundGraphics.Dispose();
            }

            return BackgroundBitmap;
        }

        /// <summary>
        /// Does nothing for a null image; otherwise it draws at the image's native width and
        /// height.
        /// </summary>
        public static void DrawTransparentImageOn(Graphics BackgorundGraphics, IImage IconImage, int x, int y)
        {
            if (IconImage != null)
            {
                Dimensions IconImageDimensions = ImageFactory.GetImageDimensions(IconImage);
                DrawTransparentImageOn(BackgorundGraphics, IconImage, x, y, IconImageDimensions.Width, IconImageDimensions.Height);
            }
        }

        public static void DrawTransparentImageOn(Graphics BackgorundGraphics, IImage IconImage, int x, int y, int width, int height)
        {
            if (IconImage != null)
            {
                // GetHdc locks the Graphics for GDI use, so ReleaseHdc must follow Draw before the
                // Graphics is used again.
                IntPtr handle = BackgorundGraphics.GetHdc();
                Rectangle rectTarget = new Rectangle(x, y, x + width, y + height);
                IconImage.Draw(handle, ref rectTarget, IntPtr.Zero);
                BackgorundGraphics.ReleaseHdc(handle);
            }
        }

        /// <summary>
        /// Converts the unsigned width and height from ImageInfo to int.
        /// </summary>
        public static Dimensions GetImageDimensions(IImage IconImage)
        {
            ImageInfo info;
            IconImage.GetImageInfo(out info);
            return new Dimensions() { Height = (int)info.Height, Width = (int)info.Width };
        }

        /// <summary>
        /// Builds a row background. It fills the color, places the skin's right-side image 20
        /// pixels from the right edge and vertically centered for a 16-pixel-high image, then draws
        /// one-pixel lines along the top and bottom rows in LineColor. For Height 57 the image y is
        /// (57 - 16) / 2 = 20.
        /// </summary>
        public static Bitmap RenderItemBackground(Color Background, Color LineColor, int Width, int Height)
        {
            Bitmap BackgroundBitmap = new Bitmap(Width, Height);
            using (Graphics BackgorundGraphics = Graphics.FromImage(BackgroundBitmap))
            {
                BackgorundGraphics.Clear(Background);
              
                int y = (Height - 16) / 2;
                ImageFactory.DrawTransparentImageOn(BackgroundBitmap, GetLocalPath(@"\Skins" + Settings.ItemRightImagePath), Width - 20, y);

                using (Pen _p = new Pen(LineColor))
                {
                    BackgorundGraphics.DrawLine(_p, 0, 0, Width, 0);
                    BackgorundGraphics.DrawLine(_p, 0, Height - 1, Width, Height - 1);
                    _p.Dispose();
                }
                BackgorundGraphics.Dispose();
            }

            return BackgroundBitmap;
        }

        /// <summary>
        /// The key is only the background color. A second call with the same color but a different
        /// LineColor, Width or Height returns the bitmap made by the first call.
        /// </summary>
        public static Bitmap CacheStandardItemBackground(Color Background, Color LineColor, int Width, int Height)
        {
            if (!m_BackgroundList.ContainsKey(Background))
            {
                m_BackgroundList.Add(Background, RenderItemBackground(Background, LineColor, Width, Height));
            }

            return m_BackgroundList[Background];
        }

        /// <summary>
        /// Takes the directory of the executing assembly's CodeBase and appends Path, which starts
        /// with a backslash. It then replaces every backslash with the platform's directory
        /// separator, so the same relative paths work where the separator is a forward slash.
        /// </summary>
        public static string GetLocalPath(string Path)
        {
            return (System.IO.Path.GetDirectoryName(new Uri(System.Reflection.Assembly.GetExecutingAssembly().GetName().CodeBase).LocalPath) + Path)
                .Replace('\\', System.IO.Path.DirectorySeparatorChar);
        }
    }
}
