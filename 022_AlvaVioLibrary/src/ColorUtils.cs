using System.Drawing;

namespace AlvaVio.Library
{
    public static class ColorUtils
    {
        /// <summary>
        /// A Win32 COLORREF (0x00BBGGRR) as a Color.
        /// </summary>
        public static Color ColorFromRGB(int rgb)
        {
            return Color.FromArgb(rgb & 0xFF, (rgb >> 8) & 0xFF, (rgb >> 16) & 0xFF);
        }
    }
}
