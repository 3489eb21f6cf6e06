/*
 * Maps a file name's extension to a GDI+ ImageFormat, returning the caller's default when the
 * extension is not one of those listed below.
 */
using System.Drawing.Imaging;
using System.IO;

namespace AlvaVio.Library.Gui
{
    /// <summary>
    /// Набор полезных методов для GDI+.
    /// </summary>
    public class GdiPlusUtils
    {
        /// <summary>
        /// Определяет формат по имени файла.
        /// </summary>
        /// <param name="fileName">Имя файла.</param>
        /// <param name="defaultFormat">формат по умолчанию, возвращаемый if 
        /// расширение файла неопознано.</param>
        /// <returns>Формат файла.</returns>
        public static ImageFormat ImageFormatFromFileName(string fileName, ImageFormat defaultFormat)
        {
            // Preset to the default so an unlisted extension, such as .ico, falls through the
            // switch and returns defaultFormat unchanged.
            ImageFormat res = defaultFormat;
            // Extension keeps the leading dot and only the last dot counts, and ToLower makes
            // matching case-insensitive: "photo.JPG" gives ".jpg", while "a.png.bak" gives ".bak".
            switch ((new FileInfo(fileName)).Extension.ToLower())
            {
                case ".bmp":
                    res = ImageFormat.Bmp;
                    break;
                case ".emf":
                    res = ImageFormat.Emf;
                    break;
                case ".exif":
                    res = ImageFormat.Exif;
                    break;
                case ".gif":
                    res = ImageFormat.Gif;
                    break;
                // Both spellings lead to the same result.
                case ".jpg":
                case ".jpeg":
                    res = ImageFormat.Jpeg;
                    break;
                case ".png":
                    res = ImageFormat.Png;
                    break;
                case ".tiff":
                    res = ImageFormat.Tiff;
                    break;
                case ".wmf":
                    res = ImageFormat.Wmf;
                    break;
            }
            return res;
        }
    }
}
