using System.IO;
using System.Linq;

namespace AlvaVio.Library.IO
{
    /// <summary>
    /// Помощник для имён файлов и папок.
    /// </summary>
    public static class PathHlp
    {
        /// <summary>
        /// Имя, пригодное для папки: недопустимые в имени файла символы заменяются на '_'.
        /// </summary>
        public static string GetValidFolderName(string name)
        {
            var invalid = Path.GetInvalidFileNameChars();
            return new string(name.Select(c => invalid.Contains(c) ? '_' : c).ToArray());
        }
    }
}
