namespace AlvaVio.Framework.ConfigEditor.Common
{
    using System;

    using AlvaVio.Framework.Core.DataModel.Instances;
    using AlvaVio.Framework.Core.DataModel.Types;

    /// <summary>
    /// Property names used on meta-model item instances.
    /// </summary>
    class ConfigProperties
    {
        /// <summary>
        /// Name of a property on MultiTrigger items.
        /// </summary>
        public const string PropertyItemsManagementMultiTriggerAll = "All";
        /// <summary>
        /// Name of a property on intermediate insert-inheritor trigger items.
        /// </summary>
        public const string PropertyItemsManagementInsertInheritorTriggerIntermediatePath = "Path";

        /// <summary>
        /// Property for ChildItem instances
        /// </summary>
        public class ChildItem
        {
            /// <summary>
            /// Количество необходимых экземпляров
            /// </summary>
            public const string Count = "Count";

            /// <summary>
            /// Количество необходимых экземпляров при добавлении
            /// </summary>
            public const string InitialCount = "InitialCount";

            /// <summary>
            /// Минимально допустимое число экземпляров
            /// </summary>
            public const string MinCount = "MinCount";

            /// <summary>
            /// Максимально допустимое число экземпляров
            /// </summary>
            public const string MaxCount = "MaxCount";

            /// <summary>
            /// A reference reference to ItemDef representing the child to be created
            /// </summary>
            public const string ChildDefId = "ChildDefId";
        }

        /// <summary>
        /// Property for PropertyType instances
        /// </summary>
        public class Property
        {
            /// <summary>
            /// Если true, атрибуты не сериализуются
            /// </summary>
            public static string NonSerialized = "NonSerialized";

            /// <summary>
            /// Тип добавляемого свойства в clr-представлении (задается #CodeEnumPropertyValueType)
            /// </summary>
            public const string ValueType = "ValueType";

            /// <summary>
            /// Имя типа свойства в случае свойства с типом не из списка стандартных(#CodeEnumPropertyValueType)
            /// </summary>
            public const string CustomValueTypeName = "CustomValueTypeName";

            /// <summary>
            /// Значение по умолчанию (при создании нового экземпляра)
            /// </summary>
            public const string InitialValue = "InitialValue";

            /// <summary>
            /// Видимое пользователю
            /// </summary>
            public const string Browsable = "Browsable";

            /// <summary>
            /// Только для чтения
            /// </summary>
            public const string ReadOnly = "ReadOnly";

            /// <summary>
            /// NO LONGER USED BY CONFIG EDITOR.
            /// </summary>
            public const string Category = "Category";
        }

        /// <summary>
        /// Property for LinkType instances
        /// </summary>
        public class Link
        {
            /// <summary>
            /// Единственный источник
            /// </summary>
            public const string SingleSource = "SingleSource";

            /// <summary>
            /// Единственный приёмник
            /// </summary>
            public const string SingleTarget = "SingleTarget";

            /// <summary>
            /// Могут соединять parent and child объекты одновременно
            /// </summary>
            public const string CanConnectParentChild = "CanConnectParentChild";
        }

        /// <summary>
        /// Properties for ItemType instances.
        /// </summary>
        public class Item
        {
            /// <summary>
            /// Наследуемый или нет
            /// </summary>
            public const string Inheritable = "Inheritable";
        }

        /// <summary>
        /// Name of the property that holds the file name of Config.File items.
        /// </summary>
        public const string PropertyFileName = "Config.FileName";
        /// <summary>
        /// Name of the property that holds the value of PropertyTypeRefValue items.
        /// </summary>
        public static string PropertyRefValue = "Value";

    }
}
