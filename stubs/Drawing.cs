// Stand-in for DSUtilities.Drawing (the maker's utility library, which no registry serves): CreateDeepCopy.
using System.Drawing;

namespace DSUtilities.Drawing
{
    /// <summary>
    /// Extensions of <see cref="Bitmap"/>.
    /// </summary>
    public static class BitmapExtensions
    {
        /// <summary>
        /// Creates a copy of the bitmap that holds its own pixels.
        /// </summary>
        /// <param name="bitmap">The bitmap to copy.</param>
        /// <returns>The copy.</returns>
        public static Bitmap CreateDeepCopy(this Bitmap bitmap)
        {
            return bitmap.Clone(new Rectangle(Point.Empty, bitmap.Size), bitmap.PixelFormat);
        }
    }
}
