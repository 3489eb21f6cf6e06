using System;

namespace AlvaVio.Library.Persistence
{
    /// <summary>
    /// Как хранятся настройки класса и в каком persist-классе.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct)]
    public class SerializationTypeAttribute : Attribute
    {
        private readonly SerializationType _type;
        private readonly Type _persistClassType;

        public SerializationTypeAttribute(SerializationType type)
            : this(type, null)
        {
        }

        public SerializationTypeAttribute(SerializationType type, Type persistClass)
        {
            _type = type;
            _persistClassType = persistClass;
        }

        public SerializationType Type
        {
            get { return _type; }
        }

        /// <summary>
        /// Класс, в котором хранятся настройки; null - сам класс с атрибутом.
        /// </summary>
        public Type PersistClassType
        {
            get { return _persistClassType; }
        }
    }
}
