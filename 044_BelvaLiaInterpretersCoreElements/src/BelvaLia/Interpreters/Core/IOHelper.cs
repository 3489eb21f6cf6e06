using System.IO;

namespace BelvaLia.Interpreters.Core
{
    /// <summary>
    /// File helpers for unpacking resources.
    /// </summary>
    public static class IOHelper
    {
        /// <summary>
        /// Writes the stream to the file, creating its folder; an existing file is overwritten.
        /// </summary>
        public static void CopyStreamToFile(Stream stream, string fileName)
        {
            string folder = Path.GetDirectoryName(fileName);
            if (!string.IsNullOrEmpty(folder))
                Directory.CreateDirectory(folder);
            using (var file = new FileStream(fileName, FileMode.Create, FileAccess.Write))
            {
                stream.CopyTo(file);
            }
        }
    }
}
