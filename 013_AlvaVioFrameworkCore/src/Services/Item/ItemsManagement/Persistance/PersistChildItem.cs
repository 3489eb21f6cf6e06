using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using AlvaVio.Library;
using Types = AlvaVio.Framework.Core.DataModel.Types;

namespace AlvaVio.Framework.Core.Services.Item.ItemsManagement.Persistance
{
	/// <summary>
	/// Определение описания дочернего объекта
	/// </summary>
	public class PersistChildItem
	{
		/// <summary>
		/// Идентификатор объекта
		/// </summary>
		[XmlIgnore]
		public string IdentityName
		{
			// RefName wins over DisplayName, which wins over TypeName; this key is appended to the
			// context path, so changing the order changes every nested path.
			get { return RefName ?? this.DisplayName ?? this.TypeName; }
		}

		/// <summary>
		/// Тип объекта
		/// </summary>
		[XmlAttribute]
		public string TypeName;

		/// <summary>
		/// Порядковый номер для построения правил
		/// </summary>
		[XmlAttribute]
		public Int32 DefId;

		/// <summary>
		/// При добавлении объекта по умолчанию, какой объект выбирать для множества
		/// </summary>
		[XmlAttribute]
		public String DefRule;

		/// <summary>
		/// Идентификатор объекта
		/// </summary>
		[XmlAttribute]
		public string RefName;

		/// <summary>
		/// Область именования
		/// </summary>
		[XmlAttribute]
		public String DisplayNameScopePath;

		/// <summary>
		/// Отображаемое имя объекта
		/// </summary>
		[XmlAttribute]
		public string DisplayName;

		/// <summary>
		/// Отображаемое имя в меню объекта
		/// </summary>
		[XmlAttribute]
		public string MenuDisplayName;

		/// <summary>
		/// Отображаемое имя для группы в меню объекта
		/// </summary>
		[XmlAttribute]
		public string MenuGroupDisplayName;

		/// <summary>
		/// Формат имени объекта
		/// </summary>
		[XmlAttribute]
		public string DisplayNameFormat;

		/// <summary>
		/// Колличество
		/// </summary>
		[XmlAttribute]
		public string Count;

		/// <summary>
		/// Начальное кол-во элементов
		/// </summary>
		[XmlAttribute]
		public string InitialCount;

		/// <summary>
		/// Мнимальное колличество
		/// </summary>
		[XmlAttribute]
		public string MinCount;

		/// <summary>
		/// Максимальное колличество
		/// </summary>
		[XmlAttribute]
		public string MaxCount;

		/// <summary>
		/// Можно ли наследовать даный объект (по умолчанию не были созданы дочерние объекты (только удаленне или добавленные вручную))
		/// </summary>
		[XmlAttribute]
		public string Inheritable;

		/// <summary>
		/// Флаг, Запрещающий изменение мин/макс количества
		/// </summary>
		[XmlAttribute]
		public String FixedCount;

		/// <summary>
		/// Начало отчета для номеров в имени
		/// </summary>
		[XmlAttribute]
		public int DisplayNameNumberBase = 1;

		/// <summary>
		/// Сортировочный порядок с братьями
		/// </summary>
		[XmlAttribute]
		public int SiblingOrder;

		/// <summary>
		/// Меню
		/// </summary>
		[XmlAttribute]
		public string MenuName;

		/// <summary>
		/// Правила
		/// </summary>
		[XmlAttribute]
		public ChildItemDef.ManagementRules Rules;

		/// <summary>
		/// Описание доп. свойств объекта
		/// </summary>
		[XmlElement("Property")]
		public AlvaVio.Framework.Core.Services.Base.Persistance.PersistPropertyDef[] PropertyDefs;

		/// <summary>
		/// Условие создания
		/// </summary>
		public PersistMultiTrigger Condition;

		/// <summary>
		/// Описание связей между объектами
		/// </summary>
		[XmlElement("SetLink")]
		public PersistSetLink[] SetLinkDefs;

		/// <summary>
		/// Описание дочерних объектов
		/// </summary>
		[XmlElement("ChildItem")]
		public PersistChildItem[] ChildItems;

		/// <summary>
		/// Правила вставки из списка
		/// </summary>
		public PersistInsertFromList InsertFromList;

		/// <summary>
		/// Правила наследования
		/// </summary>
		public PersistInheritRules InheritRules;

		/// <summary>
		/// Порядок проверки условий
		/// </summary>
		[XmlAttribute]
		public int ConditionOrder;

		/// <summary>
		/// Признак - отображать в дереве дочерних для редактирования
		/// </summary>
		[XmlAttribute]
		public Boolean Browsable = true;

		[XmlElement]
		public String[] UpdateByPropertyChange;

		/// <summary>
		/// Загрузка из XML-объекта
		/// </summary>
		public ChildItemDef Load(ItemsManagementConfig config, Types.ItemType contextItemType, string contextPath)
		{
			// An empty TypeName falls back to the common Item type rather than failing the lookup.
			var expected = new ChildItemDef
			{
				RefName = this.RefName,
				DefId = this.DefId,
				ItemType = string.IsNullOrEmpty(TypeName) ? AlvaVio.Framework.Core.Common.CommonItems.Item : Types.TypesManager.Instance.GetItemType(TypeName),
				NeutralDisplayName = this.DisplayName,
				DisplayName = Types.TypesManager.Instance.GetLocalizedStringByValue("ItemsManagement.ChildItem", "DisplayName", this.DisplayName),
				MenuDisplayName = Types.TypesManager.Instance.GetLocalizedStringByValue("ItemsManagement.ChildItem", "MenuDisplayName", this.MenuDisplayName),
				MenuGroupDisplayName = Types.TypesManager.Instance.GetLocalizedStringByValue("ItemsManagement.ChildItem", "MenuGroupDisplayName", this.MenuGroupDisplayName),
				Rules = this.Rules,
				Browsable = Browsable
			};

			// Each nesting level extends the path, e.g. "Device" then "Device.Port", and property
			// and condition loading below see the extended path.
			contextPath = contextPath + "." + expected.IdentityName;

			if (PropertyDefs != null)
			{
				expected.Properties = new List<Services.Base.PropertyDef>();
				foreach (var item in PropertyDefs)
				{
					try
					{
						// A property that fails to load is traced and skipped, so one bad Property
						// element never drops the whole child definition.
						var prop = item.Load(contextPath);
						// A read-only RefName property with a value supplies the identity only
						// when no RefName attribute was given; the attribute always takes
						// precedence.
						if (String.IsNullOrEmpty(expected.RefName) && prop.PropertyType == Common.CommonProperties.RefName && prop.ReadOnly == true && prop.Value != null)
							expected.RefName = prop.Value.ToString();

						expected.Properties.Add(prop);
					}
					catch (Exception ex)
					{
						TimedTrace.WriteException(ex);
					}
				}
			}
			if (!string.IsNullOrEmpty(DefRule))
			{
				// Enum.Parse here is case-sensitive and throws on an unknown name, unlike the
				// Inheritable parse below.
				expected.DefRule = (ChildItemDef.DefRuleType)Enum.Parse(typeof(ChildItemDef.DefRuleType), DefRule);
			}

			// Count, when present, overrides both MinCount and MaxCount, fixing min and max to the
			// same expression.
			string min = !string.IsNullOrEmpty(this.Count) ? this.Count : this.MinCount;
			if (!string.IsNullOrEmpty(min))
			{
				expected.MinCount = ParseValue(expected, config, contextItemType, min);
			}
			string max = !string.IsNullOrEmpty(this.Count) ? this.Count : this.MaxCount;
			if (!string.IsNullOrEmpty(max))
			{
				// When min and max are the same text, the parsed provider is reused so its
				// property subscriptions are registered only once.
				expected.MaxCount = (min == max) ? expected.MinCount : ParseValue(expected, config, contextItemType, max);
			}
			if (!string.IsNullOrEmpty(this.InitialCount))
			{
				expected.InitialCount = ParseValue(expected, config, contextItemType, this.InitialCount);
			}

			if (SetLinkDefs != null)
			{
				expected.SetLinkDefs = SetLinkDefs.Select(link => link.CreateObject(contextItemType)).ToArray();
			}
			if (!string.IsNullOrEmpty(Inheritable))
			{
				// Parsed ignoring case, so "yes" and "Yes" map to the same rule name; an unknown
				// name still throws.
				expected.Inheritable = (ChildItemDef.InheritableRule)Enum.Parse(typeof(ChildItemDef.InheritableRule), Inheritable, true);
			}
			if (!string.IsNullOrEmpty(FixedCount))
			{
				expected.FixedCount = Boolean.Parse(FixedCount);
			}
			if (!string.IsNullOrEmpty(DisplayNameFormat))
			{
				expected.DisplayNameFormat = DisplayNameFormat;
			}
			else if (expected.MaxCount != null && !expected.MaxCount.CanBeMultiple)
			{
				// A child that cannot be multiple gets a plain name without a number; an explicit
				// DisplayNameFormat still takes precedence.
				expected.DisplayNameFormat = "{DisplayName}";
			}

			if (!String.IsNullOrEmpty(DisplayNameScopePath))
			{
				expected.DisplayNameScopePath = Services.Base.ItemXPath.Parse(DisplayNameScopePath, contextItemType);
			}
			expected.MenuName = Types.TypesManager.Instance.GetLocalizedStringByValue("ItemsManagement.ChildItem", "MenuName", this.MenuName);
			expected.DisplayNameNumberBase = this.DisplayNameNumberBase;
			expected.SiblingOrder = this.SiblingOrder;
			expected.ConditionOrder = this.ConditionOrder;

			// A nonzero DefId or control by the parent marks the definition as needing type items
			// to be added.
			if (DefId != 0 || expected.ControlledByParent)
				expected.NeedAddTypeItems = true;

			if (ChildItems != null)
			{
				// Nested children are loaded after the counts and names above are set, so each
				// child sees a fully built parent path.
				LoadChildItems(config, contextItemType, contextPath, expected);
			}

			if (Condition != null)
				expected.Condition = this.Condition.CreateObject(contextItemType, contextPath);

			if (InsertFromList != null)
				expected.InsertFromList = InsertFromList.Load(contextItemType);

			if (this.InheritRules != null)
				expected.InheritRules = InheritRules.CreateObject(contextItemType);

			if (this.UpdateByPropertyChange != null)
			{
				foreach (var item in this.UpdateByPropertyChange)
				{
					// Each listed property name is registered so that its change re-evaluates this
					// child definition; an unknown name goes to GetPropertyType as is.
					config.AddUpdateChildByPropertyChange(expected, Types.TypesManager.Instance.GetPropertyType(item));
				}
			}

			return expected;
		}

		/// <summary>
		/// Загрузка дочерних объектов
		/// </summary>
		public void LoadChildItems(ItemsManagementConfig config, Types.ItemType contextItemType, string contextPath, ChildItemDef obj)
		{
			if (ChildItems == null)
				return;
			foreach (var item in ChildItems)
			{
				try
				{
					// A failing child is traced and skipped, leaving its siblings loaded.
					var child = item.Load(config, contextItemType, contextPath);
					child.Parent = obj;

					int idx = -1;
					// DefId 0 means no override slot: such children are always appended, even if
					// duplicates exist.
					if (child.DefId != 0)
						idx = obj.ChildItems.FindIndex(def => def.DefId == child.DefId);

					// A child whose DefId matches an existing one replaces it in place, keeping
					// the inherited position; this is how a derived type overrides a base child.
					if (idx < 0)
						obj.ChildItems.Add(child);
					else
					{
						obj.ChildItems.RemoveAt(idx);
						obj.ChildItems.Insert(idx, child);
					}
				}
				catch (Exception ex)
				{
					TimedTrace.WriteException(ex);
				}
			}
		}

		/// <summary>
		/// Count text is parsed as an int value provider; it may be a constant or an expression
		/// that reads properties.
		/// </summary>
		private ItemValueProvider ParseValue(ChildItemDef obj, ItemsManagementConfig config, Types.ItemType contextItemType, string value)
		{
			var provider = ItemValueProvider.Parse(value, typeof(int), contextItemType);
			var props = provider.PropertyTypes;
			// Only providers that read properties need tracking; a constant count registers
			// nothing.
			if (props != null && props.Length > 0)
			{
				// если это ссылка на свойство (xref) - то нужно добавить эти свойства на слежение
				// [их изменение приведет к вызову функции обновления кол-ва дочерних] 
				if (provider.Path != null)
					foreach (var item in props)
						config.UpdateChildsByChildPropertyChange.Add(Tuple.Create(provider.Path, item));

				// запоминаем, что для этого свойства нужно пересчитывать детей текущего объекта при его изменении
				foreach (var item in props)
					config.AddUpdateChildByPropertyChange(obj, item);
			}
			return provider;
		}
	}
}
