using System;
using AlvaVio.Library;
using AlvaVio.Library.LanguageService;
using AlvaVio.Framework.Core.DataModel.Instances;

namespace AlvaVio.Framework.Core.DataModel.Types
{
    /// <summary>
    /// Тип реквизита
    /// </summary>
    public class PropertyType : DataModel.Types.TypeBase
    {
        public override DataModel.Types.TypeKind TypeKind
        {
            get
            {
                return DataModel.Types.TypeKind.Property;
            }
        }

        /// <summary>
        /// Значение cимвола разделителя в имени встроенного реквизита
        /// </summary>
        public const char EmbeddedPropertyTypeDelimeter = '.';

        /// <summary>
        /// Символ разделителя локали в имени реквизита
        /// </summary>
        public const char PropertyTypeLocaleSeparator = '@';

        /// <summary>
        /// Пустое имя показателя
        /// </summary>
        /// <remarks>
        /// Используется в программе инициализации для констрейнтов,
        /// где имя показателя не важно
        /// </remarks>
        public static readonly PropertyType Any = new PropertyType { TypeName = "Any" };

        /// <summary>
        /// Тип хранимого значения
        /// </summary>
        public Type ValueType;
        
        /// <summary>
        /// Тип хранения в БД
        /// </summary>
        public StoreValueType StoreValueType;

        /// <summary>
        /// Доступно ли редактирование
        /// </summary>
        public bool Browsable;
        private object _initialValue;
        private string _categoryName;

        /// <summary>
        /// Начальное значение
        /// </summary>
        public object InitialValue
        {
            get { return _initialValue; }
            set { _initialValue = value; }
        }

        /// <summary>
        /// Является ли реквизит доступным только для чтения
        /// </summary>
        public bool ReadOnly;

        /// <summary>
        /// Запрет на сериализацию
        /// </summary>
        public bool NonSerialized;

        public string CategoryName
        {
            get { return _categoryName; }
            set { _categoryName = value; }
        }

        /// <summary>
        /// Запрет на копирование
        /// </summary>
        public bool DenyCopy;

        /// <summary>
        /// Запрет наследования
        /// </summary>
        public bool NonInherited;

        /// <summary>
        /// Увеличивать ли значение на единицу при копировании
        /// </summary>
        public bool IncrementOnDuplicate;

        /// <summary>
        /// Минимально допустимое значение
        /// </summary>
        public double? MinValue;

        /// <summary>
        /// Максимально допустимое значение
        /// </summary>
        public double? MaxValue;

        /// <summary>
        /// Возможность записать значение в элемент каталога
        /// </summary>
        public bool CanBeAttached;

        /// <summary>
        /// Локализация реквизита
        /// </summary>
        public enum LocalizableType
        {
            None,           //Локализация не требуется
            Always,         //Локализация требуется всегда
            ByCondition     //Локализация требуется только при наличии условия
        }
        public LocalizableType Localizable;

        /// <summary>
        /// Является ли сложным типом и требуется применять соединение
        /// </summary>
        public bool IsComplex;

        /// <summary>
        /// Суффикс для алиаса в запросе
        /// </summary>
        public static string LocaleSuffix
        {
            // Built from the current language on every read, so the suffix follows a language
            // switch, e.g. "@en".
            get
            {
                var twoLetterCulture = LanguageService.CurrentLanguage.Name;
                return "@" + twoLetterCulture;
            }
        }

        /// <summary>
        /// Тип реквизита для локализуемого содержимого
        /// </summary>
        public PropertyType LocalizedPropertyType;

        public PropertyType NonLocalizedPropertyType;

        /// <summary>
        /// Является ли запрещенным кэширование значений реквизита при заполнении элемента
        /// </summary>
        public bool DenyCacheValue;

        /// <summary>
        /// For a localized copy this gives back the base property; for any other type it is the
        /// type itself.
        /// </summary>
        public PropertyType NeutralPropertyType
        {
            get
            {
                return NonLocalizedPropertyType ?? this;
            }
        }

        /// <summary>
        /// Создать экземпляр реквизита по этому типу
        /// </summary>
        /// <returns>Экземпляр реквизита</returns>
        public override InstanceBase CreateInstance()
        {
            // Binds the new instance to this type.
            var instance = new PropertyInstance();
            instance.TypeBase = this;
            return instance;
        }

        /// <summary>
        /// Создать копию типа
        /// </summary>
        public PropertyType Clone()
        {
            // Shallow field copy; LocalizedPropertyType, NonLocalizedPropertyType and
            // DenyCacheValue are not copied, so a clone starts with no localization links.
            return new PropertyType
            {
                TypeName = TypeName,
                BaseType = BaseType,
                CanBeAttached = CanBeAttached,
                Browsable = Browsable,
                CategoryName = CategoryName,
                DenyCopy = DenyCopy,
                IncrementOnDuplicate = IncrementOnDuplicate,
                Description = Description,
                DisplayName = DisplayName,
                InitialValue = InitialValue,
                Localizable = Localizable,
                MaxValue = MaxValue,
                MinValue = MinValue,
                NonInherited = NonInherited,
                NonSerialized = NonSerialized,
                ReadOnly = ReadOnly,
                StoreValueType = StoreValueType,
                ValueType = ValueType,
                IsComplex = IsComplex
            };
        }

        /// <summary>
        /// Создает локализуемый реквизит данного типа и ссылается на него
        /// </summary>
        /// <param name="isDefault">Является ли текущий тип реквизита основным (не локализованным)</param>
        public PropertyType CreateLocalizedProperty(bool isDefault, string suffix = null)
        {
            // The copy is named base name plus suffix, by default "@" and the current language,
            // e.g. "Name@en".
            var localizedReqType = Clone();
            localizedReqType.TypeName = TypeName + (suffix ?? LocaleSuffix);
            // Links in both directions are set only for the base type; otherwise the copy stands
            // alone.
            if (isDefault)
            {
                // ссылка обратного типа на локализуемый
                localizedReqType.NonLocalizedPropertyType = this;
                // ссылка прямого типа на локализуемый
                LocalizedPropertyType = localizedReqType;
            }

            return localizedReqType;
        }
    }

    /// <summary>
    /// Коллекция типов реквизитов
    /// </summary>
    public class PropertyTypeCollection : IndexedCollection<string, PropertyType>
    {
        /// <summary>
        /// Properties are keyed by TypeName, so each name, including its locale suffix, appears
        /// once.
        /// </summary>
        protected override string GetKeyForItem(PropertyType item)
        {
            return item.TypeName;
        }
    }

}
