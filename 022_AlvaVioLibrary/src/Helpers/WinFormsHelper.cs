using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;

namespace AlvaVio.Library.Helpers
{
    /// <summary>
    /// Операции с экраном WinForms
    /// </summary>
    public static class WinFormsHelper
    {
        /// <summary>
        /// Снимок каждого экрана в файл screen&lt;n&gt;.png каталога folder
        /// </summary>
        public static void TakeScreenshoot(string folder)
        {
            var screens = Screen.AllScreens;
            for (int i = 0; i < screens.Length; i++)
            {
                var bounds = screens[i].Bounds;
                using (var bitmap = new Bitmap(bounds.Width, bounds.Height))
                {
                    using (var graphics = Graphics.FromImage(bitmap))
                        graphics.CopyFromScreen(bounds.Location, Point.Empty, bounds.Size);
                    bitmap.Save(Path.Combine(folder, "screen" + i + ".png"), ImageFormat.Png);
                }
            }
        }
    }
}
