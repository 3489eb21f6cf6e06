using System.Collections.Generic;
using AlvaVio.Framework.Core.DataModel.Types;

namespace AlvaVio.Framework.Core.Services.Store
{
    /// <summary>
    /// Место хранения проектов: именованная папка, в которой создаются и ищутся проекты
    /// (системное место - папка библиотек).
    /// </summary>
    public class StoreProj
    {
        public StoreProj(string storeName, string path, bool isSystem = false)
        {
            StoreName = storeName;
            Path = path;
            IsSystem = isSystem;
        }

        /// <summary>
        /// Имя места хранения
        /// </summary>
        public string StoreName { get; private set; }

        /// <summary>
        /// Папка по умолчанию
        /// </summary>
        public string Path { get; set; }

        /// <summary>
        /// Системное место (библиотеки): не предлагается для проектов пользователя
        /// </summary>
        public bool IsSystem { get; private set; }

        /// <summary>
        /// Тип проектов, для которых папка предлагается по умолчанию (null - для любых)
        /// </summary>
        public ProjectType ProjectType { get; set; }

        public override string ToString()
        {
            return StoreName;
        }

        /// <summary>
        /// Зарегистрированные места хранения, в порядке показа
        /// </summary>
        public static List<StoreProj> Stores { get; set; }

        /// <summary>
        /// Общая папка проектов программы
        /// </summary>
        public static string CommonAppFolder { get; set; }

        /// <summary>
        /// Папка проектов пользователя по умолчанию
        /// </summary>
        public static string DefaultFolder { get; set; }

        /// <summary>
        /// Место хранения библиотек
        /// </summary>
        public static StoreProj LibraryStore { get; set; }
    }
}
