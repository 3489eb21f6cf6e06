using System;
using System.IO;
using System.Text;
using SelbeLia.View.Model.DataModel;

namespace SelbeLia.View.Model.Helpers
{
    /// <summary>
    /// Работа с ресурсами модели представления.
    /// </summary>
    public static class ResourceHelper
    {
        /// <summary>
        /// Записывает содержимое ресурса в файл; false, если ресурс пуст или запись не удалась.
        /// </summary>
        public static bool SaveResourceToFile(Resource resource, string fileName)
        {
            if (resource?.Value == null)
                return false;
            try
            {
                File.WriteAllBytes(fileName, resource.Value);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private static bool StartsWith(byte[] value, int offset, params byte[] signature)
        {
            if (value == null || value.Length < offset + signature.Length)
                return false;
            for (int i = 0; i < signature.Length; i++)
                if (value[offset + i] != signature[i])
                    return false;
            return true;
        }

        private static bool StartsWith(byte[] value, int offset, string signature)
        {
            return StartsWith(value, offset, Encoding.ASCII.GetBytes(signature));
        }

        public static bool IsPng(byte[] value)
        {
            return StartsWith(value, 0, 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A);
        }

        public static bool IsGif(byte[] value)
        {
            return StartsWith(value, 0, "GIF87a") || StartsWith(value, 0, "GIF89a");
        }

        public static bool IsMP4(byte[] value)
        {
            return StartsWith(value, 4, "ftyp");
        }

        public static bool IsMPEG(byte[] value)
        {
            return StartsWith(value, 0, 0x00, 0x00, 0x01, 0xBA) || StartsWith(value, 0, 0x00, 0x00, 0x01, 0xB3);
        }

        /// <summary>
        /// SVG - текст XML, в начале которого стоит элемент svg
        /// </summary>
        public static bool IsSvg(byte[] value)
        {
            if (value == null)
                return false;
            var head = Encoding.UTF8.GetString(value, 0, Math.Min(value.Length, 4096));
            return head.IndexOf("<svg", StringComparison.OrdinalIgnoreCase) >= 0;
        }

        public static bool IsOGG(byte[] value)
        {
            return StartsWith(value, 0, "OggS");
        }

        public static bool IsWebm(byte[] value)
        {
            return StartsWith(value, 0, 0x1A, 0x45, 0xDF, 0xA3);
        }

        public static bool IsWav(byte[] value)
        {
            return StartsWith(value, 0, "RIFF") && StartsWith(value, 8, "WAVE");
        }

        public static bool IsMp3(byte[] value)
        {
            return StartsWith(value, 0, "ID3") || (value != null && value.Length > 1 && value[0] == 0xFF && (value[1] & 0xE0) == 0xE0);
        }

        public static bool IsCab(byte[] value)
        {
            return StartsWith(value, 0, "MSCF");
        }
    }
}
