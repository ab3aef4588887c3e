/*
 * A plain mutable width and height pair, filled by ImageFactory.GetImageDimensions.
 */
namespace FingerPoint.Infrastructure
{
    public class Dimensions
    {
        public int Width;

        public int Height;
    }
}
