using System;

namespace SelbeLia.Report.Common
{
    /// <summary>
    /// Информация о текущем подключении
    /// </summary>
    public class ConnectionInfo
    {
        /// <summary>
        /// Информация о текущем подключении.
        /// </summary>
        /// <param name="displayName">Имя отображаемое пользователю.</param>
        /// <param name="type">Тип данных.</param>
        /// <param name="internalID">Внутренний номер.</param>
        /// <param name="id">Идентификационный номер.</param>
        /// <param name="name">Короткое имя.</param>
        /// <param name="path">Полное имя.</param>
        public ConnectionInfo(string displayName, Type type, int internalID, string id, string name, string path)
        {
            // Values are stored as given; no argument is checked for null, so any of the string or
            // Type properties may be null.
            DisplayName = displayName;
            // The type parameter is exposed as ValueType, not Type, so callers must look it up
            // under that name.
            ValueType = type;
            InternalID = internalID;
            // ID is a string while InternalID is an int; the two are independent and neither is
            // derived from the other.
            ID = id;
            Name = name;
            Path = path;
        }

        /// <summary>
        /// Имя отображаемое пользователю.
        /// </summary>
        public string DisplayName { get; }
        /// <summary>
        /// Тип данных.
        /// </summary>
        public Type ValueType { get; }
        /// <summary>
        /// Внутренний номер.
        /// </summary>
        public int InternalID { get; }
        /// <summary>
        /// Идентификационный номер.
        /// </summary>
        public string ID { get; }
        /// <summary>
        /// Короткое имя.
        /// </summary>
        public string Name { get; }
        /// <summary>
        /// Полное имя.
        /// </summary>
        public string Path { get; }
    }
}
