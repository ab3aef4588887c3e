// Stand-in for PocketLibrary.Drawing, the device library that wraps the Windows Mobile imaging COM
// object (IImagingFactory, CLSID 327ABDA8-072B-11D3-9D7B-0000F81EF32E) and alpha blending.
// Here the images are loaded and drawn with System.Drawing.
using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace PocketLibrary.Drawing
{
    public struct ImageInfo
    {
        public uint Width;
        public uint Height;
    }

    public interface IImage
    {
        /// <summary>
        /// Draws the image scaled into dstRect, a RECT: X = left, Y = top, Width = right, Height = bottom.
        /// </summary>
        void Draw(IntPtr hdc, ref Rectangle dstRect, IntPtr srcRect);

        void GetImageInfo(out ImageInfo info);
    }

    public interface IImagingFactory
    {
        void CreateImageFromFile(string filename, out IImage image);
    }

    public class ImagingFactory : IImagingFactory
    {
        public void CreateImageFromFile(string filename, out IImage image)
        {
            image = new BitmapImage(new Bitmap(filename));
        }

        private class BitmapImage : IImage
        {
            private readonly Bitmap m_Bitmap;

            public BitmapImage(Bitmap bitmap)
            {
                m_Bitmap = bitmap;
            }

            public void Draw(IntPtr hdc, ref Rectangle dstRect, IntPtr srcRect)
            {
                using (Graphics g = Graphics.FromHdc(hdc))
                {
                    g.DrawImage(m_Bitmap, new Rectangle(dstRect.X, dstRect.Y, dstRect.Width - dstRect.X, dstRect.Height - dstRect.Y));
                }
            }

            public void GetImageInfo(out ImageInfo info)
            {
                info = new ImageInfo { Width = (uint)m_Bitmap.Width, Height = (uint)m_Bitmap.Height };
            }
        }
    }

    public static class Transparency
    {
        /// <summary>
        /// Draws image at (x, y) blended at transp / 255.
        /// </summary>
        public static void DrawAlpha(Graphics gx, Bitmap image, byte transp, int x, int y)
        {
            ColorMatrix matrix = new ColorMatrix();
            matrix.Matrix33 = transp / 255f;
            using (ImageAttributes attributes = new ImageAttributes())
            {
                attributes.SetColorMatrix(matrix);
                gx.DrawImage(image, new Rectangle(x, y, image.Width, image.Height), 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, attributes);
            }
        }
    }
}
