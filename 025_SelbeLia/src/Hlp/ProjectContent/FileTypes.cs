using System;
using AlvaVio.Library;
using SelbeLia.Hlp;

namespace SelbeLia.Hlp.ProjectContent
{
    /// <summary>
    /// ЭЛЕМЕНТЫ СОДЕРЖИМОГО ФАЙЛА ПРОЕКТА
    /// </summary>
    [Serializable]
    public enum FileTypes
    {
        /// <summary>
        /// ПУСТО
        /// </summary>
        Unknown = 0,
        /// <summary>
        /// УЗЕЛ ПРОЕКТА (1)
        /// </summary>
        Project = 1,
        /// <summary>
        /// УЗЕЛ КОНФИГУРАЦИИ (2)
        /// </summary>
        Config = 2,
        /// <summary>
        /// УЗЕЛ ГРАФИЧЕСКИХ ДОКУМЕНТОВ (3)
        /// </summary>
        Document = 3,
        /// <summary>
        /// УЗЕЛ РЕСУРСОВ (4)
        /// </summary>
        Resource = 4,
        /// <summary>
        /// УЗЕЛ КЛИЕНТОВ (5)
        /// </summary>
        Client = 5,
        /// <summary>
        /// УЗЕЛ СКРИПТОВ (6)
        /// </summary>
        Program = 6,
        /// <summary>
        /// УЗЕЛ УПРАВЛЕНИЯ ПОЛЬЗОВАТЕЛЯМИ (7)
        /// </summary>
        Security = 7,
        /// <summary>
        /// ПОЛЬЗОВАТЕЛИ (8)
        /// </summary>
        User = 8,
        /// <summary>
        /// ТАБЛИЦЫ БАЗЫ ДАННЫХ (9)
        /// </summary>
        Database = 9,
        /// <summary>
        /// ФУНКЦИОНАЛЬНЫЕ БЛОКИ КОНФИГУРАЦИИ (10)
        /// </summary>
        Fb = 10,    
    }
}
