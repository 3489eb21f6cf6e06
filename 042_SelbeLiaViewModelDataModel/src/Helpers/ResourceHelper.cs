using System;
using System.IO;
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
    }
}
