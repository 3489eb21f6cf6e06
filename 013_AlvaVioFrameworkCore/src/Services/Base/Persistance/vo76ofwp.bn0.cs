using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.Services.Item;
using AlvaVio.Framework.Core.Services.Item.ItemsManagement.Persistance;
using AlvaVio.Library.Resources;
using AlvaVio.Library;
using System.Windows.Controls;
using AlvaVio.Framework.Core.DataModel.Types;
using System.IO;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using AlvaVio.Framework.Core.Services.Item.ValueProvider;
using System.Xml.Schema;

namespace AlvaVio.Framework.Core.Services.Base.Persistance
{
	/// <summary>
	/// Атрибут явно задает наличие Collection свойства у объекта.
	/// </summary>
	/// <remarks>
	/// Коллекция может определятся автоматически, по пути объекта.
	/// Наличие этого свойства может использоваться для ссылочных
	/// свойств на основные объекты системы.
	/// </remarks>
	[AttributeUsage(AttributeTargets.Property)]
	public class CollectionPropertyAttribute : Attribute
	{
		private readonly bool _flatCollection;

		/// <summary>
		/// When set, the property's collection is flat.
		/// </summary>
		public CollectionPropertyAttribute(bool flatCollection)
		{
			_flatCollection = flatCollection;
		}

		public bool FlatCollection
		{
			get { return _flatCollection; }
		}

	}

	/// <summary>
	/// Задает ссылочное свойство
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class RefPropertyAttribute : Attribute
	{
		private readonly TypeKind _typeKind;

		/// <summary>
		/// Public field so it can be set as a named argument on the attribute.
		/// </summary>
		public bool MainProperty = false;

		public RefPropertyAttribute(TypeKind typeKind)
		{
			_typeKind = typeKind;
		}

		public TypeKind TypeKind
		{
			get { return _typeKind; }
		}
	}

	/// <summary>
	/// Описание свойства для персситенса
	/// </summary>
	public class PersistPropertyDef
	{
		/// <summary>
		/// Имя типа свойства
		/// </summary>
		[XmlAttribute]
		public string TypeName;

		[DisplayName("Условие")]
		public PersistMultiCondition Conditions { get; set; }

		/// <summary>
		/// Объект по умолчанию
		/// </summary>
		[XmlAttribute]
		public string Value;
		
		/// <summary>
		///  Минимальное значение в случае числового свойства;
		/// </summary>
		[XmlAttribute]
		public string MinValue;

		/// <summary>
		///Максимальное значение в случае числового свойства;
		/// </summary>
		[XmlAttribute]
		public string MaxValue;

		/// <summary>
		/// Параметры по умолчанию: отображаем ли свойство, показывать ли только на чтение;
		/// можно переопределить для конктерного свойства.
		/// </summary>
		[XmlAttribute]
		public string Browsable;

		/// <summary>
		/// Можно ли менять значения свойства. Это значение "более строгое", чем Browsable - 
		/// то есть если Browsable == false, то ReadOnly не имеет значения.
		/// </summary>
		[XmlAttribute]
		public string ReadOnly;

		/// <summary>
		/// С учетом пользоватеолей определяет, является ли обект персистентно read-only.
		/// </summary>
		[XmlAttribute]
		public string EffectiveReadOnly;


		/// <summary>
		/// Путь свойства в объекте.
		/// </summary>
		[XmlAttribute]
		public string Path;


		/// <summary>
		/// Путь, по которому формируется объект. Если не задан, то значение "Path" используется вместо
		/// </summary>
		[XmlAttribute]
		public string TargetPath;

        [XmlAttribute]
        public bool ForceCopy;

        /// <summary>
        /// Отображаемое имя свойства в PropertyGrid
        /// </summary>
        [XmlAttribute]
		public string DisplayName;

		/// <summary>
		/// Категория свойства в PropertyGrid
		/// </summary>
		[XmlAttribute]
		public string Category;


		/// <summary>
		/// Тип родительского объекта (только для свойств провайдеров),
		/// используется для получения значений свойств по умолчанию в зависимости от типа объекта.
		/// </summary>
		[XmlAttribute]
		public string InheritParentType;

		internal PropertyDef Load(string contextPath)
		{
            // The property type is resolved first because value conversion, default visibility and
            // complexity all depend on it.
            PropertyDef propDef = new PropertyDef() { PropertyType = TypesManager.Instance.GetPropertyType(TypeName) };

            if (!string.IsNullOrEmpty(Value))
            {
                // Only string defaults go through localization, keyed by the context path joined
                // with the type name, so "Doc" and "Title" give "Doc.Title".
                var value = propDef.PropertyType.ValueType == typeof(string) ? 
                    TypesManager.Instance.GetLocalizedString("PropertyDef", contextPath+"."+TypeName, "Value", Value) : 
                    Value;
                // Non-string defaults are converted from their stored text to the type's value
                // type.
                propDef.Value = ConversionUtils.Convert(value, propDef.PropertyType.ValueType);
            }

			// Limits are always parsed as double, whatever the property's own value type is.
			if(!string.IsNullOrEmpty(MinValue))
				propDef.MinValue = ConversionUtils.Convert<double>(MinValue);
		
			if(!string.IsNullOrEmpty(MaxValue))
				propDef.MaxValue = ConversionUtils.Convert<double>(MaxValue);

			// An empty or missing Browsable attribute falls back to the property type's default.
			if (!string.IsNullOrEmpty(Browsable))
				propDef.Browsable = ConversionUtils.Convert<bool>(Browsable);
			else
                propDef.Browsable = propDef.PropertyType.Browsable;

			// Complexity always comes from the property type and cannot be overridden here.
			propDef.IsComplex = propDef.PropertyType.IsComplex;

			// Read-only flags are set only when present, so otherwise PropertyDef keeps its own
			// defaults.
			if (!string.IsNullOrEmpty(ReadOnly))
				propDef.ReadOnly = ConversionUtils.Convert<bool>(ReadOnly);

			if (!string.IsNullOrEmpty(EffectiveReadOnly))
				propDef.EffectiveReadOnly = ConversionUtils.Convert<bool>(EffectiveReadOnly);

			// Paths are parsed with no external parameters, so conditions in them can refer only
			// to the item itself.
			if (!string.IsNullOrEmpty(Path))
				propDef.Path = ItemXPath.Parse(Path, null);

			if (!string.IsNullOrEmpty(TargetPath))
				propDef.TargetPath = ItemXPath.Parse(TargetPath, null);

			if (!string.IsNullOrEmpty(InheritParentType))
				propDef.InheritParentType = TypesManager.Instance.GetItemType(InheritParentType);

			if (Conditions != null)
				propDef.Conditions = (Item.ItemsManagement.Triggers.MultiCondition)Conditions.CreateObject();

			// Display name and category are copied as is, without localization.
			propDef.DisplayName = DisplayName;

			propDef.Category = Category;

            propDef.ForceCopy = ForceCopy;
		    return propDef;
		}

		public override string ToString()
		{
			return TypeName;
		}
	}

    /// <summary>
    /// Набор условий и действий
    /// </summary>
    [DisplayName("Команда")]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class PersistCommand
    {
        [XmlAttribute]
        [DisplayName("Имя")]
        public string DisplayName { get; set; }


        [XmlAttribute]
        [DisplayName("Группа")]
        public string CommandGroup { get; set; }


        [XmlAttribute]
        [DisplayName("Программное имя")]
        public string CommandName { get; set; }


        [XmlAttribute]
        [Category("Служебное")]
        public string CommandTarget { get; set; }


        [XmlAttribute]
        [DisplayName("Тип")]
        public CommandType CommandType { get; set; }



        [XmlElement("Command")]
        [DisplayName("Вложенные команды")]
        public List<PersistCommand> SubCommands { get; set; }


        [XmlAttribute]
        [DisplayName("Порядок")]
        public int Order { get; set; }


        [XmlAttribute]
        [DisplayName("Автоматизация")]
        public bool Automate { get; set; }


        [XmlAttribute]
        [DisplayName("Переопределение")]
        public bool Override { get; set; }

        [XmlAttribute]
        [DisplayName("Основная команда")]
        public bool IsDefault { get; set; }


        [XmlAttribute]
        [DisplayName("Расширенное описание в меню")]
        public bool SelectionExtension { get; set; }

        /// <summary>
        /// Starts as true so a command stays visible unless the attribute sets it to false.
        /// </summary>
        private bool _browsable = true;
        [XmlAttribute]
        [Category("Служебное")]
        public bool Browsable 
        {
            get { return _browsable; }
            set { _browsable = value; }
        }
          

        [XmlAttribute]
        [DisplayName("Параметр команды")]
        public string CommandParameter { get; set; }


        [XmlAttribute]
        [DisplayName("Шорткат команды (быстрая кнопка)")]
        public string InputGestureText { get; set; }


        [DisplayName("Условие")]
        public string Condition { get; set; }

        public virtual Command CreateObject()
        {
            Command command = new Command();
            InitObject(command);
            return command;
        }

        public virtual void InitObject(Command command)
        {            
            // The display name is localized by its value, and the localized text is also the
            // fallback for the command name.
            command.DisplayName = TypesManager.Instance.GetLocalizedStringByValue("Command", "DisplayName", DisplayName);

            // When no program name is given, the localized display name is used, so that name can
            // change with the language.
            command.CommandName = CommandName ?? command.DisplayName;
             
            command.SelectionExtension = SelectionExtension;

            command.Browsable = _browsable;

            command.IsDefault = IsDefault;

            command.InputGestureText = InputGestureText;

            command.Order = Order;

            command.Automate = Automate;

            command.CommandType = CommandType;

            command.CommandParameter = CommandParameter;

            command.Override = Override;

			// The group is localized the same way as the display name.
			command.CommandGroup = TypesManager.Instance.GetLocalizedStringByValue("Command", "CommandGroup", CommandGroup);
 			
			// The condition text is evaluated as a bool expression; when it is empty, no condition
			// is set.
			if(!string.IsNullOrEmpty(Condition))
            {
			    command.Condition = new ExpressionItemValueProvider(Condition, typeof(bool), false);
            }

			// SubCommands stays unset when the list is null or empty, so consumers will not see an
			// empty array.
			if (SubCommands != null && SubCommands.Count > 0)
            {
                // Each nested command is built through its own virtual CreateObject, so derived
                // types produce their own command objects recursively.
                command.SubCommands = SubCommands.Select(persistCommand => persistCommand.CreateObject()).ToArray();
            }
        }

        /// <summary>
        /// Returns the display name without localization, for showing in editors.
        /// </summary>
        public override string ToString()
        {
            return DisplayName;
        }
    }	
}
