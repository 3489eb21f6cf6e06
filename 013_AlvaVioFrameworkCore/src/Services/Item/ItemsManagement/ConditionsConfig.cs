using System;
using System.Collections.Generic;
using System.Resources;
using AlvaVio.Framework.Core.DataModel.Conditions;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.Item.ItemsManagement.Persistance;
using AlvaVio.Framework.Core.Services.Item.ValueProvider;
using AlvaVio.Library;
using AlvaVio.Library.Persistence;

namespace AlvaVio.Framework.Core.Services.Item.ItemsManagement
{

    /// <summary>
    /// Предоставляет конфигурацию сервиса условий для типа элемента
    /// </summary>
    [ResourceHelper(typeof(LocalizeConst))]
    [SerializationType(SerializationType.Xml, typeof(PersistConditionsConfig))]
    public class ConditionsConfig : ItemServiceConfig
    {
        /// <summary>
        /// Определяет основной фильтр для типа
        /// </summary>
        [Persistent(Name = "Filters", AllowEmptyCollection = true)]
        public FilterCollection Filters;

        /// <summary>
        /// Определяет необходимость показа дочерних объектов не попавших в фильтр
        /// </summary>                
        [Persistent(Name = "ShowFilteredChilds")]
        [ResourceHelper(Name = "ShowFilteredChildsDisplayName", ResourceType = typeof(LocalizeConst), ResourceTag = "ConditionsConfig")]
        [ResourceHelper(Name = "ShowFilteredChildsDescription", ResourceType = typeof(LocalizeConst))]
        public bool ShowFilteredChilds;
    }

    /// <summary>
    /// Доступные действия при наследовании
    /// </summary>
    public class InheritRules
    {
        /// <summary>
        /// Определяет допустимые замены типов при наследовании
        /// </summary>
        [Persistent(Name = "ReplaceTypes", AllowEmptyCollection = true)]
        public List<ReplaceType> ReplaceTypes;

        /// <summary>
        /// Определяет ограничения на наследование 
        /// </summary>
        [Persistent(Name = "Options")]
        public InheritOptions Options;

        /// <summary>
        /// Условие наследования
        /// </summary>
        [Persistent(Name = "InheritCondition",SerializeNull = false)]
        public ExpressionItemValueProvider InheritCondition;

        /// <summary> Допустимая замена типа </summary>
        public class ReplaceType
        {
            /// <summary> Исходный тип </summary>
            [Persistent(Name = "SourceType")]
            public ItemType SourceType;
            /// <summary> Замещающий тип </summary>
            [Persistent(Name = "TargetType")]
            public ItemType TargetType;
            /// <summary> Определяет необходимость наследования дочерних объектов </summary>
            [Persistent(Name = "InheritChildItems", SerializeNull = false)]
            public bool? InheritChildItems;

            /// <summary>
            /// SourceType may be null and then prints as an empty string, but TargetType is
            /// dereferenced unconditionally, so a ReplaceType without a target throws here.
            /// </summary>
            public override string ToString() => (SourceType != null ? SourceType.TypeName : "") + " -> " + TargetType.TypeName;
        }

        /// <summary>
        /// Типы ограничений на наследование
        /// </summary>
        [Flags]
        public enum InheritOptions
        {
            /// <summary>
            /// Запрет на наследование дочерних объектов при замене типа текущего исходным
            /// Например, задан замена типа раздел на действие. Использование флага сделает невозможным создание для дочерних объектов раздела наследуемых элементов только на основе действия
            /// </summary>
            InheritChildsInSameParentType = 1
        }
    }
}
