/*
 * Reads the system DPI once and works out the size of one device pixel in WPF units, for snapping
 * layout values to whole pixels.
 */
using System.Reflection;
using System.Windows;

namespace Melnovio.Controls.FontIcon
{
    public static class RenderHelper
    {
        static RenderHelper()
        {
            var bindingflag = BindingFlags.NonPublic | BindingFlags.Static;
            // Dpi is a non-public static property of SystemParameters, so it is read through
            // reflection.
            Dpi = (int)typeof(SystemParameters).GetProperty("Dpi", bindingflag).GetValue(null, null);
            PixelSize = 96D / Dpi;
            HalfPixelSize = PixelSize / 2;
        }

        public static double PixelSize { get; private set; }

        public static double HalfPixelSize { get; private set; }

        public static int Dpi { get; private set; }

        /// <summary>
        /// Rounds to the nearest multiple of PixelSize by adding half a pixel and truncating: at 96
        /// DPI, 2.6 becomes 3.1 and then 3.
        /// </summary>
        public static double SnapToPixels(double value)
        {
            value += HalfPixelSize;
            return (int)(((value * 1000) / (PixelSize * 1000)))
                   * PixelSize;
        }
    }
}
