using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Resources;
using System.Xml.Serialization;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.Base;
using AlvaVio.Framework.Core.Services.Item.Commands;
using AlvaVio.Framework.Core.Services.Item.ItemsManagement.Persistance;
using AlvaVio.Framework.Core.Services.Item.ItemsManagement.Triggers;
using AlvaVio.Framework.Core.Services.Item.ValueProvider;
using AlvaVio.Library;
using AlvaVio.Library.Collections;
using AlvaVio.Library.Persistence;

namespace AlvaVio.Framework.Core.Services.Item.ItemsManagement
{
    /// <summary>
    /// Описание настройки управления дочерними объекаами для сервиса управления объектов
    /// </summary>
    [ResourceHelper(typeof(LocalizeConst))]
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public class ChildItemDef
    {
        public ChildItemDef()
        {
        }

        /// <summary>
        /// Numbering for generated display names starts at 1 unless configured otherwise; Clone
        /// copies this backing field directly.
        /// </summary>
        private int _displayNameNumberBase = 1;

        /// <summary>
        /// Отображать в списке выбора новых элементов для родительских объектов
        /// </summary>
        public bool Browsable = true;

        /// <summary>
        /// Created lazily by the ChildItems getter; the indexer and the Find methods read the field
        /// directly and treat null as "no children" without allocating.
        /// </summary>
        private List<ChildItemDef> _childItems;

        private List<PropertyDef> _properties;

        private string _displayNameFormat;

        private string _menuDisplayName;

        private string _menuGroupDisplayName;

        #region Fields
        /// <summary>
        /// Тип вложенного элемента, например раздел/действие
        /// Если тип наследник задан, то DefRule не задавать для всех дочернних объектов!
        /// </summary>
        [Persistent, XmlAttribute(AttributeName = "ItemType")]
        [ResourceHelper(Name = "ItemTypeDisplayName", ResourceTag = "ChildItemDef")]
        [ResourceHelper(Name = "ItemTypeDescription", ResourceTag = "ChildItemDef")]
        public ItemType ItemType;

        /// <summary>
        /// Идентификатор конфигурации дочернего объекта.
        /// Является альтернативной указанию DefRule=ByRefName - по RefName. Для дочернего объекта это свойство не задается,
        /// а указывается RefName у самого элемента
        /// </summary>
        [Persistent, XmlAttribute(AttributeName = "DefId")]
        [ResourceHelper(Name = "DefIdDisplayName", ResourceTag = "ChildItemDef")]
        [ResourceHelper(Name = "DefIdDescription", ResourceTag = "ChildItemDef")]
        public int DefId;

        /// <summary>
        /// Правило определения принадлежности дочернего объекта к текущей конфигурации, если это свойство не задано, то то используется стандартное правило
        /// </summary>
        [Persistent, XmlAttribute(AttributeName = "DefRule")]
        [ResourceHelper(Name = "DefRuleDisplayName", ResourceTag = "ChildItemDef")]
        [ResourceHelper(Name = "DefRuleDescription", ResourceTag = "ChildItemDef")]
        public DefRuleType DefRule;

        /// <summary>
        /// Механизм идентификации элемента по имени
        /// </summary>
        [Persistent, XmlAttribute(AttributeName = "RefName")]
        [ResourceHelper(Name = "RefNameDisplayName", ResourceTag = "ChildItemDef")]
        [ResourceHelper(Name = "RefNameDescription", ResourceTag = "ChildItemDef")]
        public string RefName;

        /// <summary>
        /// Пользовательское название в единственном числе. 
        /// </summary>
        [Persistent, XmlAttribute(AttributeName = "DisplayName")]
        [ResourceHelper(Name = "DisplayNameDisplayName", ResourceTag = "ChildItemDef")]
        [ResourceHelper(Name = "DisplayNameDescription", ResourceTag = "ChildItemDef")]
        public string DisplayName;

        /// <summary>
        /// Falls back to the type's display name only when both MenuDisplayName and DisplayName are
        /// null, because MenuDisplayName already falls back to DisplayName; ItemType must then be
        /// set.
        /// </summary>
        public string RealDisplayName => (MenuDisplayName ?? ItemType.DisplayName);

        /// <summary>
        /// Пользовательское название для комманд создания объекта в меню.
        /// </summary>
        [Persistent, XmlAttribute(AttributeName = "MenuDisplayName")]
        [ResourceHelper(Name = "MenuDisplayNameDisplayName", ResourceTag = "ChildItemDef")]
        [ResourceHelper(Name = "MenuDisplayNameDescription", ResourceTag = "ChildItemDef")]
        public string MenuDisplayName
        { get { return _menuDisplayName??DisplayName; } set { _menuDisplayName = value; } }

        /// <summary>
        /// Пользовательское название группы многих в меню.
        /// </summary>
        [Persistent, XmlAttribute(AttributeName = "MenuGroupDisplayName")]
        [ResourceHelper(Name = "MenuGroupDisplayNameDisplayName", ResourceTag = "ChildItemDef")]
        [ResourceHelper(Name = "MenuGroupDisplayNameDescription", ResourceTag = "ChildItemDef")]
        public string MenuGroupDisplayName
        { get { return _menuGroupDisplayName; } set { _menuGroupDisplayName = value; } }

        /// <summary>
        /// Пользовательское название в единственном числе, которое не должно переводиться
        /// </summary>
        [Persistent, XmlAttribute(AttributeName = "NeutralDisplayName")]
        [ResourceHelper(Name = "NeutralDisplayNameDisplayName", ResourceTag = "ChildItemDef")]
        [ResourceHelper(Name = "NeutralDisplayNameDescription", ResourceTag = "ChildItemDef")]
        public string NeutralDisplayName;

        /// <summary>
        /// Путь до родительского объекта распространения номера для DisplayName
        /// </summary>
        [Persistent]
        [ResourceHelper(Name = "DisplayNameScopePathDisplayName", ResourceTag = "ChildItemDef")]
        [ResourceHelper(Name = "DisplayNameScopePathDescription", ResourceTag = "ChildItemDef")]
        public ItemXPath DisplayNameScopePath = null;

        /// <summary>
        /// Начальный номер для распространения номера для DisplayName
        /// </summary>
        [Persistent]
        [ResourceHelper(Name = "DisplayNameNumberBaseDisplayName", ResourceTag = "ChildItemDef")]
        [ResourceHelper(Name = "DisplayNameNumberBaseDescription", ResourceTag = "ChildItemDef")]
        public int DisplayNameNumberBase
        {
            get { return _displayNameNumberBase; }
            set { _displayNameNumberBase = value; }
        }

        /// <summary>
        /// Минимальное количество дочерних объектов для выбранного правила. 
        /// Если не задано, object.Equals(MinCount,MaxCount)==true, а MaxCount object.Equals(MaxCount, Unlimited)==false,
        /// то подразумевается, что создаваемый дочерний объект должен быть единственным
        /// </summary>
        [Persistent]
        [ResourceHelper(Name = "MinCountDisplayName", ResourceTag = "ChildItemDef")]
        [ResourceHelper(Name = "MinCountDescription", ResourceTag = "ChildItemDef")]
        public ItemValueProvider MinCount;

        /// <summary>
        /// Максимальное количество дочерних объектов по правилу.
        /// Если не задано, object.Equals(MinCount,MaxCount)==true, то дочерний объект создается в виде единственного содержимого независимо от рулов и отключает части функционала контрола UI
        /// </summary>
        [Persistent]
        [ResourceHelper(Name = "MaxCountDisplayName", ResourceTag = "ChildItemDef")]
        [ResourceHelper(Name = "MaxCountDescription", ResourceTag = "ChildItemDef")]
        public ItemValueProvider MaxCount;

        /// <summary>
        /// Количество дочерних объектов по правилу, которые будут созданы при создании типа.
        /// По умолчанию, если это значение не задано: 
        /// а) является обязательным дочерним объектом, если FixedCount или Rule=CanDelete|CanInsertOrDrop или MinCount==MaxCount, 
        /// в этих случаях дочерний объект создается в виде единственного содержимого независимо от рулов, а контрол UI не показывает группу его содержимого;
        /// б) отсутствует, в случае отсутствия MinCount и MaxCount
        /// </summary>
        [Persistent]
        [ResourceHelper(Name = "InitialCountDisplayName", ResourceTag = "ChildItemDef")]
        [ResourceHelper(Name = "InitialCountDescription", ResourceTag = "ChildItemDef")]
        public ItemValueProvider InitialCount;

        /// <summary>
        /// Указывает на то, что дочерние объекты не могут быть расширены за пределы управляемых конфигурацией
        /// </summary>
        [Persistent(SerializeDefaultValue = DefaultValuePersistence.Hide, DefaultValue = false)]
        [ResourceHelper(Name = "FixedCountDisplayName", ResourceTag = "ChildItemDef")]
        [ResourceHelper(Name = "FixedCountDescription", ResourceTag = "ChildItemDef")]
        public bool FixedCount;

        /// <summary>
        /// Правила, по которым пользователю будет разрешен доступ к объекту для работы в интерфейсе управления объектом. 
        /// Также влияет на правила вывода объекта в списках выбора, правила проверки объектов перед запуском.
        /// Для правила, задающего дочерний объект, заданного по типу, генерируются команды создания и удаления,
        /// тогда как для правила по ребенку запускаться отсутствует.
        /// </summary>
        [Persistent(SerializeDefaultValue = DefaultValuePersistence.Hide, DefaultValue = ManagementRules.NonReadOnly | ManagementRules.AutoCreate)]
        [ResourceHelper(Name = "RulesDisplayName", ResourceTag = "ChildItemDef")]
        [ResourceHelper(Name = "RulesDescription", ResourceTag = "ChildItemDef")]
        public ManagementRules Rules;

        /// <summary>
        /// Правило порядка формирования команд при обработке первых трех условий: createmany, delete и insert, copy
        /// При formirovanii команд сперва выполняются комнады из условия с более низким ConditionOrder
        /// </summary>
        [Persistent(SerializeDefaultValue = DefaultValuePersistence.Hide, DefaultValue = 0)]
        [ResourceHelper(Name = "ConditionOrderDisplayName", ResourceTag = "ChildItemDef")]
        [ResourceHelper(Name = "ConditionOrderDescription", ResourceTag = "ChildItemDef")]
        public int ConditionOrder;

        /// <summary>
        /// Порядок в списке отображения при создании
        /// </summary>
        [Persistent(SerializeDefaultValue = DefaultValuePersistence.Hide, DefaultValue = 0)]
        [ResourceHelper(Name = "ConditionOrderDisplayName", ResourceTag = "ChildItemDef")]
        [ResourceHelper(Name = "ConditionOrderDescription", ResourceTag = "ChildItemDef")]
        public int SiblingOrder;

        /// <summary>
        /// Правило, по которому будет происходить наследование свойств (переопределение значений свойств объектов, созданных по этой конфигурации) и перегрузки объекта (добавление/удаление дочерних объектов, количественное ограничение);
        /// </summary>
        [Persistent(SerializeDefaultValue = DefaultValuePersistence.Hide, DefaultValue = InheritableRule.Undefined)]
        [ResourceHelper(Name = "InheritableDisplayName", ResourceTag = "ChildItemDef")]
        [ResourceHelper(Name = "InheritableDescription", ResourceTag = "ChildItemDef")]
        private InheritableRule _inheritable = InheritableRule.Undefined;

        /// <summary>
        /// Описание связей текущего элемента
        /// </summary>
        [Persistent]
        [ResourceHelper(Name = "SetLinkDefsDisplayName", ResourceTag = "ChildItemDef")]
        [ResourceHelper(Name = "SetLinkDefsDescription", ResourceTag = "ChildItemDef")]
        public SetLinkDef[] SetLinkDefs;

        /// <summary>
        /// One set of links to establish for an item created from this definition; Condition limits
        /// which created items it applies to.
        /// </summary>
        public class SetLinkDef
        {
            /// <summary>
            /// Условие создания связей. По умолчанию = CreateOrUpdate
            /// </summary>
            [Persistent]
            public SetLinkConditionType ConditionType;

            /// <summary> Тип связи. Внутренний используется для сохранения порядка детей, внешних связей используются при создании распределенных систем. </summary>
            [Persistent]
            public LinkType LinkType;

            /// <summary> Направление связи </summary>
            [Persistent]
            public LinkDirection LinkDirection;

            /// <summary> Фильтр заполнения контейнера целевого объекта дочерними объектами в случае ContainerPath != null </summary>
            [Persistent]
            public ItemXPath Filter;

            /// <summary> Путь ответной части привязки </summary>
            [Persistent]
            public string LocalPath;

            /// <summary> Путь внешней ссылки </summary>
            [Persistent]
            public string OuterPath;

            /// <summary> Условие, проверяющее применимость к создаваемому элементу данного набора связей </summary>
            [Persistent(SerializeNull = false)]
            public ExpressionItemValueProvider Condition;
        }

        /// <summary>
        /// Правило создания набора связей
        /// </summary>
        public enum SetLinkConditionType
        {
            /// <summary> Связи создаются всегда, если не определено условие, то создаются всегда (не создаются, а устанавливаются).</summary>
            Create,

            /// <summary> На условие. Связи создаются, если условия создания не заданы. </summary>
            CreateOrUpdate,

            /// <summary> На условие. Связи создаются, если условия создания не заданы. </summary>
            Drop
        }

        /// <summary>
        /// Пользовательский сценарий вставки объекта из списка
        /// </summary>
        [Persistent(SerializeNull = false)]
        [ResourceHelper(Name = "InsertFromListDisplayName", ResourceTag = "ChildItemDef")]
        [ResourceHelper(Name = "InsertFromListDescription", ResourceTag = "ChildItemDef")]
        public InsertFromListDef InsertFromList;

        /// <summary>
        /// Нфстройки вставки объекта их списка
        /// </summary>
        public class InsertFromListDef
        {
            /// <summary>
            /// Вставить нетипизированный объект, если список пуст
            /// </summary>
            [Persistent]
            public bool AllowUntypedIfEmpty;

            /// <summary>
            /// Добавлять префикс от типизированного объекта
            /// </summary>
            [Persistent]
            public bool AddTypePrefix;

            /// <summary>
            /// Пути до объектов, задающих список
            /// </summary>
            [Persistent]
            public ItemXPath[] ListSources;

            /// <summary>
            /// Формат отображения вставляемого объекта
            /// </summary>
            [Persistent]
            public string DisplayNameFormat;

            /// <summary>
            /// ListSources is copied into a new array so that changing the clone's list leaves the
            /// original untouched; the ItemXPath elements themselves are shared.
            /// </summary>
            public InsertFromListDef Clone()
            {
                return new InsertFromListDef()
                {
                    AllowUntypedIfEmpty = AllowUntypedIfEmpty,
                    AddTypePrefix = AddTypePrefix,
                    DisplayNameFormat = DisplayNameFormat,
                    ListSources = ListSources == null ? null : ListSources.ToArray()
                };
            }
        }

        /// <summary>
        /// Пользовательский сценарий вставки объекта из списка
        /// </summary>
        [Persistent(SerializeNull = false)]
        [ResourceHelper(Name = "MenuNameDisplayName", ResourceTag = "ChildItemDef")]
        [ResourceHelper(Name = "MenuNameDescription", ResourceTag = "ChildItemDef")]
        public string MenuName;
     
        /// <summary>
        /// Настройки наследования
        /// </summary>
        [Persistent(SerializeNull = false)]
        [ResourceHelper(Name = "InheritRulesDisplayName", ResourceTag = "ChildItemDef")]
        [ResourceHelper(Name = "InheritRulesDescription", ResourceTag = "ChildItemDef")]
        public InheritRules InheritRules;

        /// <summary>
        /// Never returns null: reading it creates an empty list. Because of this, ChildItems !=
        /// null in Clone is always true.
        /// </summary>
        [Persistent]
        [ResourceHelper(Name = "ItemsDisplayName", ResourceTag = "ChildItemDef")]
        [ResourceHelper(Name = "ItemsDescription", ResourceTag = "ChildItemDef")]
        public List<ChildItemDef> ChildItems
        {
            get
            {
                if (_childItems == null)
                {
                    _childItems = new List<ChildItemDef>();
                }

                return _childItems;
            }
            set { _childItems = value; }
        }

        /// <summary>
        /// Коллекция определений свойств для создания дочернего объекта
        /// </summary>
        [Persistent(
             XmlItemName = "Property", Name = "Properties",
             SerializeDefaultValue = DefaultValuePersistence.Hide, DefaultValue = new object[0])]
        [ResourceHelper(Name = "ItemsDisplayName", ResourceTag = "ChildItemDef")]
        [ResourceHelper(Name = "ItemsDescription", ResourceTag = "ChildItemDef")]
        public List<PropertyDef> Properties
        {
            // Unlike ChildItems this may be null; callers such as SetProperties and InitAction
            // check for that.
            get { return _properties; }
            set { _properties = value; }
        }

        /// <summary>
        /// Условие применения правила и установка свойств
        /// </summary>
        [Persistent]
        public TriggerBase Condition { get; set; }

        #endregion

        /// <summary>
        /// Возвращает значение, показывающее, что элемент будет получен или создан на родительском объекте
        /// </summary>
        public bool ControlledByParent
        {
            // The checks run in order: FixedCount wins over everything, then CanDelete rules out
            // parent control, then both counts must be set and equal. Example: MinCount = MaxCount
            // = 1 without CanDelete gives true.
            get
            {
                if (FixedCount)
                {
                    return true;
                }

                // Any definition whose children may be deleted is never controlled by the parent,
                // whatever its counts.
                if ((Rules & ManagementRules.CanDelete) != 0)
                {
                    return false;
                }

                if (MinCount == null || MaxCount == null)
                {
                    return false;
                }

                // Compares the two value providers through Equals, so the result depends on how
                // ItemValueProvider defines equality, not on reference identity alone.
                return Equals(MinCount, MaxCount);
            }
        }

        /// <summary>
        /// Возвращает значение, показывающее, что по опредедению процедура копирования допустима
        /// </summary>
        public bool CanCopy
        {
            get
            {
                // Copying is refused for fixed lists and whenever DisableCopy is set, before the
                // counts are looked at.
                if (FixedCount || (Rules & ManagementRules.DisableCopy) != 0)
                {
                    return false;
                }

                // When MaxCount is set and equals MinCount, the number of children is fixed, so a
                // copy would exceed it. If MaxCount is null, copying stays allowed.
                if (MaxCount != null && Equals(MinCount, MaxCount))
                {
                    return false;
                }

                return true;
            }
        }

        internal bool NeedContentControl
        {
            get
            {
                // True when any count is configured or there are nested definitions; reading
                // ChildItems here allocates an empty list if none exists yet.
                return InitialCount != null || MinCount != null || MaxCount != null || ChildItems.Count > 0;
            }
        }

        /// <summary>
        /// Пользовательское наименование объекта по умолчанию для типизированных типов
        /// </summary>
        public string DisplayNameFormat
        {
            // An explicit format wins. Otherwise the format comes from the item type's
            // ItemsManagementConfig, and "{DisplayName} {Number}" is used only when there is no
            // ItemType.
            get { return _displayNameFormat ?? (ItemType != null ? ItemType.GetServiceConfig<ItemsManagementConfig>(typeof(ItemsManagementService)).DisplayNameFormat : "{DisplayName} {Number}"); }
            set { _displayNameFormat = value; }
        }

        /// <summary>
        /// Индентификатор определения для динамического связывания
        /// </summary>
        public string IdentityName => RefName ?? DisplayName ?? ItemType.TypeName;

        /// <summary>
        /// Возвращает или задает правило наследования свойств
        /// </summary>
        public InheritableRule Inheritable
        {
            get
            {
                // An explicitly set rule always wins; Undefined means the rule is derived from
                // ControlledByParent.
                if (_inheritable != InheritableRule.Undefined)
                {
                    return _inheritable;
                }

                // Definitions the parent does not control are inheritable by default, and
                // parent-controlled ones are not.
                if (!ControlledByParent)
                {
                    return InheritableRule.True;
                }

                return InheritableRule.False;
            }
            set => _inheritable = value;
        }

        /// <summary>
        /// Правило получения включения объекта (автоматическое создание или создание на основе данных вышестоящих объектов 
        /// или управляемое свойство родительского объекта)  для формирования значения по умолчанию на клиенте
        /// </summary>
        public bool AllowToRequestPropValues => ControlledByParent;

        /// <summary>
        /// Throws if both DisplayName and ItemType are null.
        /// </summary>
        public override string ToString() => DisplayName ?? ItemType.DisplayName;

        /// <summary>
        /// Возвращает определение по индексу 
        /// </summary>
        /// <param name="defId"></param>
        /// <returns></returns>
        public ChildItemDef this[int defId] => _childItems?.FirstOrDefault(def => def.DefId == defId);

        /// <summary>
        /// Returns null when there are no child definitions or none matches. A null refName matches
        /// only definitions whose RefName is also null.
        /// </summary>
        public ChildItemDef FindChildDefForRefName(string refName)
        {
            if (_childItems == null)
            {
                return null;
            }
            return _childItems.FirstOrDefault(def => def.RefName == refName);
        }

        /// <summary>
        /// Возвращает элемент определения по объекту, если это возможно
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public ChildItemDef FindChildDefForItem(ItemInstance item)
        {
            // A missing child list means no definition can match; returning early avoids
            // allocating through the ChildItems getter.
            if (_childItems == null)
            {
                return null;
            }

            // A DefId of 0 means the item was not tied to a definition, so matching by id is
            // skipped.
            int itemDefId = item.ManagementService.DefId;

            if (itemDefId != 0)
            {
                // По Id

                var childDef = _childItems.FirstOrDefault(def => def.DefId == itemDefId);

                if (childDef != null)
                {
                    return childDef;
                }
            }

            // Высокоуровневые типы обрабатать не можем
            foreach (var childDef in _childItems)
            {
                // Matching rules are checked per definition in list order, so the first definition
                // with All, a matching SameType or a matching ByRefName wins. An All definition
                // placed early shadows every later one.
                if (childDef.DefRule == DefRuleType.All)
                {
                    return childDef;
                }

                if (childDef.DefRule == DefRuleType.SameType && childDef.ItemType == item.ItemType)
                {
                    return childDef;
                }

                // Equals handles a null property value; the stored RefName is compared with the
                // item's RefName property, not with the definition's DefId.
                if ((childDef.DefRule == DefRuleType.ByRefName) && Equals(childDef.RefName, item.FindPropertyValue(CommonProperties.RefName)))
                {
                    return childDef;
                }
            }

            return null;
        }

        /// <summary>
        /// Возвращает определение по типу свойства
        /// </summary>
        /// <param name="propertyType"></param>
        /// <returns></returns>
        public PropertyDef FindProperty(PropertyType propertyType) => _properties?.FirstOrDefault(def => def.PropertyType == propertyType && def.TargetPath == null);

        /// <summary>
        /// DefIds generated for a derived level start from this value once the definitions copied
        /// from the type are present, so they cannot collide with the small ids used on the type
        /// level.
        /// </summary>
        private const int FirstIdInDerivedChild = 1000000;

        /// <summary>
        /// Получить родительский элемент
        /// </summary>
        public ChildItemDef Parent
        {
            // Set by Clone and PreInit to the owning definition; it is not persisted.
            get { return _parent; }
            set { _parent = value; }
        }

        /// <summary>
        /// Инициализирует значения по настройкам
        /// </summary>
        public Action<ItemInstance, ItemInstance> InitAction
        {
            get
            {
                // The filtered property list is built once and cached, so later changes to
                // Properties do not affect InitAction or InitAfterInsertAction. Kept: path-based
                // definitions, plus value definitions that have a TargetPath or whose parent does
                // not supply default values.
                if (_initProps == null)
                {
                    _initProps = Properties == null ? new List<PropertyDef>() : Properties.Where(def => def.Path != null || (def.Value != null && (def.TargetPath != null || !AllowToRequestPropValues))).ToList();
                }

                // Only definitions with a Value are applied here; path-only definitions are used
                // later in InitAfterInsertAction.
                return (host,instance) =>
                    {
                        foreach (var def in _initProps)
                        {
                            if (def.Value != null)
                            {
                                ItemInstance target;

                                if (def.TargetPath != null)
                                {
                                    // Intermediate items along TargetPath are created first so
                                    // that FindOne can resolve the target.
                                    def.TargetPath.PaveTheWay(instance);
                                    target = def.TargetPath.FindOne(instance);
                                }
                                else
                                {
                                    target = instance;
                                }

                                // A path that still resolves to nothing is skipped silently.
                                if (target != null)
                                {
                                    target.SetProperty(def.PropertyType, def.Value);
                                }                                
                            }
                        }
                    };
            }
        }

        /// <summary>
        /// Инициализирует значения по настройкам
        /// </summary>
        public void InitAfterInsertAction(ItemInstance host, ItemInstance instance)
        {
            // Set links are updated first, using the host's position for children, before any
            // inherited values are copied.
            var ips = host.ManagementService.ItemPositionForChildItems;

            instance.ManagementService.UpdateSetLinks(ips, host, true);

            if ((Rules & ManagementRules.InheritAncestorChilds) != 0)
            {
                // FindService is called with true; io is then dereferenced without a null check,
                // so a host with InheritAncestorChilds needs that service.
                var io = host.FindService<Inheritance.InheritorItemService>(true);
                var ancestor = io.Ancestor;
                if (ancestor != null)
                {
                    // Finds the ancestor's counterpart of this child by RefName; if none exists,
                    // nothing is inherited.
                    var anc = io.ItemInstance.FindSameChildByRefName(ancestor, host);
                    if (anc != null)
                    {
                        // Reads _initProps directly, so InitAction must have run earlier;
                        // otherwise this is null and the loop throws.
                        foreach (var p in _initProps)
                        {
                            // Only context-rooted paths are resolved against the ancestor's
                            // counterpart; other paths are ignored.
                            if (p.Path != null && p.Path.RootNodeType == ItemXPath.NodeType.Context)
                            {
                                var ii = p.Path.FindOne(anc, anc);
                                if (ii != null)
                                {
                                    var v = ii.GetPropertyValue(p.PropertyType);
                                    var cv = instance.GetPropertyValue(p.PropertyType);
                                    // The property is written only when the value differs, which
                                    // avoids needless changes on the instance.
                                    if (!Equals(v, cv))
                                    {
                                        instance.SetProperty(p.PropertyType, v);
                                    }
                                }
                            }
                        }

                        // After the properties, children are synchronized from the ancestor with a
                        // fresh mapping dictionary, and then child properties are copied across.
                        Inheritance.InheritorItemService.UpdateChilds(ancestor, io.ItemInstance, anc, instance, true, new Dictionary<ItemInstance, ItemInstance>());

                        ItemsManagementService.CopyChildsProperties(anc, instance);
                    }
                }
            }
            
        }

        public bool IsNonRootTrigger => _isNonRootTrigger;

        public string DisplayNameOrTypeName => DisplayName ?? ItemType.DisplayName;

        public bool HasInsertBySourceTigger => _hasInsertBySourceTigger;


        /// <summary>
        ///     Создает копию конфигурации ChildItemDef.
        /// </summary>
        /// <param name="condition"></param>
        /// <returns></returns>
        public ChildItemDef Clone(Predicate<ChildItemDef> condition = null)
        {
            // Scalars and references are copied shallowly: Condition, counts, InheritRules,
            // InsertFromList and SetLinkDefs are shared with the source. _properties gets a new
            // list, but the later Properties assignment replaces it with the source's own list
            // again, so the clone ends up sharing that list. _inited, _initProps, NeedAddTypeItems
            // and Parent are not copied.
            var result = new ChildItemDef
                             {
                                 _displayNameFormat = _displayNameFormat,
                                 _displayNameNumberBase = _displayNameNumberBase,
                                 _inheritable = _inheritable,
                                 _menuDisplayName = _menuDisplayName,
                                 _menuGroupDisplayName = _menuGroupDisplayName,
                                 _properties = _properties == null ? null : _properties.ToList(),
                                 _hasInsertBySourceTigger = _hasInsertBySourceTigger,
                                 _isNonRootTrigger = _isNonRootTrigger,
                                 Browsable = Browsable,
                                 Condition = Condition,
                                 DefId = DefId,
                                 DisplayName = DisplayName,
                                 NeutralDisplayName = NeutralDisplayName,
                                 InitialCount = InitialCount,
                                 ItemType = ItemType,
                                 MaxCount = MaxCount,
                                 MinCount = MinCount,
                                 Properties = Properties,
                                 RefName = RefName,
                                 DefRule = DefRule,
                                 DisplayNameScopePath = DisplayNameScopePath,
                                 FixedCount = FixedCount,
                                 InheritRules = InheritRules,
                                 InsertFromList = InsertFromList,
                                 MenuName = MenuName,
                                 Rules = Rules,
                                 SetLinkDefs = SetLinkDefs,
                                 SiblingOrder = SiblingOrder,
                                 AutoCreatedLevel = AutoCreatedLevel,
                                 ConditionOrder = ConditionOrder
                             };

            // Only nested definitions that satisfy condition are cloned, recursively with the same
            // filter, and each clone is parented to the new copy.
            if (ChildItems != null)
            {
                result.ChildItems = new List<ChildItemDef>();
                foreach (var o in ChildItems)
                {
                    if (condition == null || condition(o))
                    {
                        var clone = o.Clone(condition);
                        clone.Parent = result;
                        result.ChildItems.Add(clone);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Инициализация перед настройкой автоматического создания дочерних объектов
        /// </summary>
        internal void PreInit()
        {
            // Runs at most once per instance; clones start with _inited false and are initialized
            // separately.
            if (_inited)
            {
                return;
            }

            _inited = true;

            // Next DefId to hand out on this level; each assignment or each explicit DefId found
            // moves it up.
            int globalMaxDefIdOnLevel = 1;

            if (NeedAddTypeItems)
            {
                // Cleared first so that a re-entrant call cannot insert the type's definitions
                // twice.
                NeedAddTypeItems = false;

                var defPos = 0;
                var sd = ItemType.GetServiceDef(typeof(ItemsManagementService));
                if (sd != null && sd.ServiceConfig != null)
                {
                    var itc = (ItemsManagementConfig)sd.ServiceConfig;
                    if (itc.ChildItems != null)
                    {
                        // The type's own configuration is initialized first so its ids and
                        // auto-created entries exist before they are copied.
                        itc.ChildItems.PreInit();
                        if (itc.ChildItems.ChildItems.Count > 0)
                        {
                            foreach (var st in itc.ChildItems.ChildItems)
                            {
                                // Only definitions declared on the type itself are copied, not
                                // auto-created ones, so they are not multiplied. They are inserted
                                // at the front, keeping their order.
                                if (st.AutoCreatedLevel <= 0)
                                {
                                    var newProx = st.Clone();
                                    newProx.Parent = this;
                                    ChildItems.Insert(defPos++, newProx);
                                }
                            }

                            // Example: the highest copied DefId is 5, giving 6, which is raised to
                            // 1000000 so that ids generated on this level sit above every
                            // type-level id. Max is safe because at least one entry was just
                            // checked to exist.
                            globalMaxDefIdOnLevel = ChildItems.Max(def => def.DefId) + 1;

                            if (globalMaxDefIdOnLevel > 1 && globalMaxDefIdOnLevel < FirstIdInDerivedChild)
                            {
                                globalMaxDefIdOnLevel = FirstIdInDerivedChild;
                            }
                        }
                    }
                }
            }

            // Iterates over a snapshot, because auto-created definitions are appended to
            // ChildItems inside the loop; those appended entries are not visited by this loop.
            foreach (var childDef in ChildItems.ToArray())
            {
                // Only definitions without an id and without a rule that have a count or a RefName
                // receive a generated id.
                if (childDef.DefId == 0 && childDef.DefRule == DefRuleType.None && (childDef.MinCount != null || childDef.MaxCount != null || !string.IsNullOrEmpty(childDef.RefName)))
                {
                    // A named definition with a MaxCount must have an explicit DefId; generated
                    // ids would not stay stable for it.
                    if (childDef.RefName != null && childDef.MaxCount != null)
                    {
                        throw new InvalidOperationException("Не задан DefId у " + ItemType.TypeName + " : " + childDef.RefName);
                    }

                    childDef.DefId = globalMaxDefIdOnLevel++;
                }
                else
                {
                    // Explicit ids push the counter past themselves, so later generated ids do not
                    // reuse them.
                    if (childDef.DefId >= globalMaxDefIdOnLevel)
                    {
                        globalMaxDefIdOnLevel = childDef.DefId + 1;
                    }
                }

                // The child is initialized before its children are read, so its own type-level and
                // auto-created definitions are in place.
                childDef.PreInit();

                if ((childDef.Rules & ManagementRules.AutoCreate) != 0)
                {
                    foreach (var childControlledChild in childDef.ChildItems)
                    {
                        // For AutoCreate children, the grandchild definitions the parent does not
                        // control (except group items) are lifted to this level as copies. Their
                        // parent stays the original child, and AutoCreatedLevel is raised to count
                        // the lifting.
                        if (!childControlledChild.ControlledByParent && childControlledChild.ItemType != CommonItems.GroupItem)
                        {
                            var newProx = childControlledChild.Clone();

                            newProx.Parent = childControlledChild.Parent;

                            newProx.AutoCreatedLevel++;

                            // The shared InsertFromList is cloned before it is changed so the
                            // original definition keeps AddTypePrefix false.
                            if (newProx.InsertFromList != null && !newProx.InsertFromList.AddTypePrefix)
                            {
                                newProx.InsertFromList = newProx.InsertFromList.Clone();
                                newProx.InsertFromList.AddTypePrefix = true;
                            }

                            var childProv = childDef.MaxCount as ExpressionItemValueProvider;
                            // For first-level copies with an expression MaxCount, an equality
                            // condition on that expression is added. This happens only when the
                            // copy has no conditions yet, so conditions that were configured are
                            // kept.
                            if (newProx.AutoCreatedLevel == 1 && childProv != null)
                            {
                                if (newProx.Condition == null)
                                {
                                    newProx.Condition = new MultiTrigger();
                                }

                                if (newProx.Condition.Conditions == null)
                                {
                                    newProx.Condition.Conditions = new MultiCondition();
                                }

                                var conditions = newProx.Condition.Conditions;

                                if (conditions.Conditions.Count == 0)
                                {
                                    if (childProv != null)
                                        conditions.Conditions.Add(new EqualsExpressionCondition { Value = childProv.Expression });
                                }
                            }

                            ChildItems.Add(newProx);
                        }
                    }
                }

                // Trigger flags are computed after the child's own PreInit and any changes to its
                // Condition.
                childDef.PostInit();
            }
        }

        /// <summary>
        /// Инициализация после настройки автоматического создания дочерних объектов
        /// </summary>
        internal void PostInit()
        {
            // Caches trigger flags derived from Condition; they are exposed through
            // IsNonRootTrigger and HasInsertBySourceTigger and copied by Clone.
            _isNonRootTrigger = CalcIsNonRootTrigger();
            _hasInsertBySourceTigger = CalcInsertBySourceTigger(Condition);
        }


        private bool CalcIsNonRootTrigger()
        {
            if (Condition == null)
            {
                return false;
            }

            var mt = Condition as MultiTrigger;
            if (mt != null)
            {
                if (mt.Triggers != null)
                {
                    // Only the first trigger is inspected: the result is true only when it is an
                    // InsertInheritorTrigger with a non-empty InsertPath.
                    foreach (var trigger in mt.Triggers)
                    {
                        var it = trigger as InsertInheritorTrigger;
                        if (it == null)
                        {
                            return false;
                        }

                        if (!string.IsNullOrEmpty(it.InsertPath))
                        {
                            return true;
                        }
                        return false;
                    }
                }
            }
            return false;
        }

        private bool CalcInsertBySourceTigger(TriggerBase condition)
        {
            if (condition == null)
            {
                return false;
            }

            // Recursive: true if the condition, or any nested trigger inside MultiTriggers, is an
            // insert-inheritor or insert-copy trigger.
            if ((condition as InsertInheritorTrigger) != null || (condition as InsertCopyTrigger) != null)
            {
                return true;
            }

            var mt = condition as MultiTrigger;
            if (mt != null)
            {
                if (mt.Triggers != null)
                {
                    return mt.Triggers.Any(CalcInsertBySourceTigger);
                }
            }
            return false;
        }

        /// <summary>
        /// Number of times this definition has been lifted from a grandchild level by PreInit; 0
        /// marks an entry declared directly.
        /// </summary>
        public int AutoCreatedLevel;

        private bool _inited;

        internal bool NeedAddTypeItems;

        private ChildItemDef _parent;

        private bool _isNonRootTrigger;

        private bool _hasInsertBySourceTigger;

        private List<AlvaVio.Framework.Core.Services.Base.PropertyDef> _initProps;

        /// <summary>
        /// An empty or null RefName accepts any item; otherwise the item's RefName must match
        /// exactly.
        /// </summary>
        public bool IsCompatibleWithItem(ItemInstance item)
        {
            if (!string.IsNullOrEmpty(RefName) && item.RefName != RefName)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Установка свойств для дочернего объекта
        /// </summary>
        /// <param name="item">Создаваемый объект</param>
        /// <param name="source"></param>
        /// <param name="onlyForChilds">true - только на уровне дочерних, но  если задано свойство true и TargetPath == null - учитывается</param>
        public void SetProperties(ItemInstance item, ItemInstance source = null, bool onlyForChilds = false)
        {
            // Does nothing when there are no property definitions.
            if (Properties != null)
            {
                SetProperties(Properties, item, source, onlyForChilds);
            }
        }

        /// <summary>
        /// Установка свойств для дочернего объекта
        /// </summary>
        /// <param name="properties"></param>
        /// <param name="item">Создаваемый объект</param>
        /// <param name="source"></param>
        /// <param name="onlyForChilds">true - только на уровне дочерних, но  если задано свойство true и TargetPath == null - учитывается</param>
        public static void SetProperties(IEnumerable<PropertyDef> properties, ItemInstance item, ItemInstance source, bool onlyForChilds)
        {
            foreach (var pd in properties)
            {
                // A fixed Value is written to the TargetPath item, or to item itself when there is
                // no path and onlyForChilds is false. Unlike InitAction, the path is not created
                // first, so a missing target is skipped.
                if (pd.Value != null)
                {
                    ItemInstance target = null;

                    if (pd.TargetPath != null)
                    {
                        target = pd.TargetPath.FindOne(item);
                    }
                    else if (!onlyForChilds)
                    {
                        target = item;
                    }
                        
                    if (target != null)
                    {
                        target.SetProperty(pd.PropertyType, pd.Value);
                    }
                }
                else if (source != null)
                {
                    // Without a Value, the property is copied from source, or from the Path target
                    // relative to source. It is always written to item, not to a TargetPath, and
                    // is skipped when source is null.
                    var ii = pd.Path != null ? pd.Path.FindOne(source, source) : source;
                    if (ii != null)
                    {
                        item.SetProperty(pd.PropertyType, ii.GetPropertyValue(pd.PropertyType));
                    }
                }
            }
        }

        /// <summary>
        /// How a child item is matched to a definition when its DefId does not match; None means
        /// only DefId matching applies.
        /// </summary>
        public enum DefRuleType
        {
            None = 0,

            /// <summary>
            /// Применяется ко всем дочерним объектам, даже если установлены другие конфигурации сервиса
            /// </summary>
            All = 1,

            /// <summary>
            /// Применяется к дочерним объектам того же типа
            /// </summary>
            SameType = 2,

            /// <summary>
            /// Применяется к ссылке
            /// </summary>
            ByRefName = 3
        }

        /// <summary>
        /// Правило наследования объекта в дочернем
        /// </summary>
        [Flags]
        public enum ManagementRules
        {
            /// <summary>
            /// Перегрузка свойств объекта. 
            /// </summary>
            CanDelete = 1 << 0,

            /// <summary> Установка правила "не редактируемый" для дочернего объекта, созданного по этому определению. </summary>
            NonReadOnly = 1 << 1,

            /// <summary>
            /// Возможность копирования для дочних элементов
            /// </summary>
            CanInsert = 1 << 2,

            /// <summary>
            /// Разрешить создавать дочерний объект по типу
            /// </summary>
            CanChangeType = 1 << 3,

            /// <summary>
            /// Автоматическое создание такого элемента, если он присутствует на уровне типа. Используется для линейного машрута
            /// </summary>
            AutoCreate = 1 << 4,

            /// <summary>
            /// Доступ к дочернему объекту только на основе доступа к типу-родителю
            /// </summary>
            ManagedByType = 1 << 5,

            /// <summary>
            /// Запрет на копирование дочернего объекта в другой объект
            /// </summary>
            [Obsolete]
            DisableInsertCopy = 1 << 6,

            /// <summary>
            /// Запрет на копирование для значения
            /// </summary>
            DisableCopy = 1 << 7,

            /// <summary>
            /// Наследование свойств на основе ранее созданных элементов (например, линейного графа)
            /// </summary>
            InheritAncestorChilds = 1 << 8,

            /// <summary>
            /// Запрет на удаление этого элемента на основе данных этой конфигурации
            /// </summary>
            DisableDelete = 1 << 9,

            /// <summary>
            /// Запрет на изменения типа наследования и родительского элемента
            /// </summary>
            DisableChangeAncestor = 1 << 10
        }

        /// <summary>
        /// Правило наследования объекта в дочернем
        /// </summary>
        public enum InheritableRule
        {
            /// <summary> Неопределенное правило наследования. Наследуется, если у созданного объекта правила наследования были включили. </summary> 
            Undefined = 0,

            /// <summary>
            /// Не наследуемо
            /// </summary>
            False = 1,

            /// <summary>
            /// Наследуемо
            /// </summary>
            True = 2,

            /// <summary>
            /// Наследуется при создании элемента на основе наследуемого родителя
            /// </summary>
            InsertOnly = 3
        }
    }
}
