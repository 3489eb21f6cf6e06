/*
 * Exposes an item's property as a grid descriptor whose value can be overridden by a local copy of
 * the item, kept under a group's local parameters node. When no copy exists, reads fall back to
 * the original descriptor. Reads and resets find the copy by the original item's RefName under the
 * cached or path-found node. SetValue first creates the node and the copy, copies the group's
 * context properties from the original, and then writes through the group property service's
 * descriptor, all in one transaction. Static helpers create local copies from library parameters,
 * set their type links and pre-create the parameters a ViewUsage must hold.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.DataModel;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Properties;
using AlvaVio.Framework.Core.Services.Base;
using AlvaVio.Framework.Core.Services.Item.ItemsManagement;
using AlvaVio.Framework.Core.Services.Item.LinksManagement;
using AlvaVio.Framework.Core.Services.Item.PropertiesSet.Interfaces;
using AlvaVio.Framework.Core.Services.Project;
using AlvaVio.Framework.Core.Services.Project.LongOperations;
using AlvaVio.Framework.Core.Services.Project.UndoRedo.Transactions;
using AlvaVio.Framework.Core.Services.Store;
using AlvaVio.Library;
using AlvaVio.Library.Extensions;
using AlvaVio.Library.Property;

namespace AlvaVio.Framework.Core.Services.Item.PropertiesSet
{
    /// <summary>
    /// Дескрипторное свойство с поддержкой условного кэширования
    /// </summary>
    public class ConditionalDescriptor : BasePropertyDescriptor, ISupportDropDescriptor, IExtendedPropertyDescriptor
    {
        /// <summary>
        /// Original descriptor. GetValue and ResetValue fall back to it when no local copy provides
        /// the group property, and SetValue does the same when none is found after creating the
        /// copy. Converter, editor, browsability and serialization always come from it.
        /// </summary>
        private readonly PropertyDescriptor _propDesc;
        /// <summary>
        /// Owning properties-set service. Its ItemInstance is the root from which _groupLocalPath
        /// is searched or inserted, and SetValue refreshes its properties afterwards.
        /// </summary>
        private readonly ItemPropertiesSetService _service;
        /// <summary>
        /// Original item. Its RefName keys the local copy, its ActionManager opens the
        /// transactions, and it is the source of the values copied into the copy.
        /// </summary>
        private readonly ItemInstance _item;
        /// <summary>
        /// Service type requested from the local copy, and from _item when copying, to get an
        /// IPropertiesObjectProvider. The constructor rejects a group that lacks it.
        /// </summary>
        private readonly Type _groupItemPropertyService;

        /// <summary>
        /// Тип свойства, из сервиса которого будут браться дескрипторы (для группы)
        /// </summary>
        private readonly PropertyType _groupItemProperty;

        /// <summary>
        /// Список параметров, которые следует скопировать в параметр. Исключается простое резервное копирование
        /// </summary>
        private readonly PropertyType[] _itemPropertiesToCopy;

        /// <summary>
        /// Путь к элементу ToParameters для данной группы. Для дополнительных локальных параметров
        /// </summary>
        private readonly ItemXPath _groupLocalPath;

        /// <summary>
        /// Параметр ViewUsage или кэш-объекта библиотеки параметров для получения или создания локального экземпляра (по пути _groupLocalPath)
        /// В случае необходимости при следующих вызовах GetOrCreateLocalItem возвращается этот же экземпляр
        /// </summary>
        private ItemInstance _localParametersNode;

        /// <summary>
        /// CorrectAttributes runs before base construction, so displayName and category replace any
        /// existing attributes of those kinds. localParametersNode may be null; it is then searched
        /// for or created lazily by GetOrCreateLocalItem.
        /// </summary>
        public ConditionalDescriptor(PropertyDescriptor propDescr, ItemInstance item, ItemInstance localParametersNode,
            string name, string displayName, string category, ItemPropertiesSetService service, PropertyItemsGroup propertyGroup)
            : base(typeof(ItemPropertiesSetPropertiesObject), name, propDescr.PropertyType,
                CorrectAttributes(propDescr.Attributes, displayName, category), displayName)
        {
            _propDesc = propDescr;
            _service = service;
            _item = item;
            _localParametersNode = localParametersNode;

            // A null group and a group without ItemPropertyService both throw, but only after the
            // base constructor has already run with propDescr.
            if (propertyGroup?.ItemPropertyService == null) {
                throw new ArgumentNullException();
            }
            _groupItemPropertyService = propertyGroup.ItemPropertyService;
            _groupItemProperty = propertyGroup.ItemProperty;
            // A null list becomes an empty array, so the copy loops in SetValue and OnDrop simply
            // do nothing.
            _itemPropertiesToCopy = propertyGroup.ItemPropertiesToCopy ?? new PropertyType[0];
            _groupLocalPath = propertyGroup.LocalPath;
        }

        /// <summary>
        /// Resolves the local parameters node in three steps: the cached field, then a search of
        /// _groupLocalPath from the service's item, then insertion of the definition at that path.
        /// The result is stored so later calls reuse it. It then returns the existing child keyed
        /// by _item.RefName, or creates one from _item through the static overload.
        /// </summary>
        public ItemInstance GetOrCreateLocalItem()
        {
            //сохраненный локальный элемент может потеряться в случае отката транзакции
            _localParametersNode = _localParametersNode ?? _groupLocalPath.FindOne(_service.ItemInstance, null);
            // Reached only when the path search found nothing; inserting the node gives the static
            // overload a parent to create the copy in.
            _localParametersNode = _localParametersNode ?? _service.ItemInstance.ManagementService.InsertChildDef(_groupLocalPath.Path);
            var localItem = GetOrCreateLocalItem(_localParametersNode, _item);

            return localItem;
        }



        /// <summary>
        /// Browsable(true) is added only when no BrowsableAttribute is present, so an explicit
        /// Browsable(false) survives. A non-null displayName or category replaces the first
        /// existing attribute of that kind; when none exists, Remove gets null and removes nothing.
        /// A null argument leaves the original attribute alone.
        /// </summary>
        private static Attribute[] CorrectAttributes(AttributeCollection attributes, string displayName, string category)
        {
            var attrList = attributes.Cast<Attribute>().ToList();

            if (!attrList.OfType<BrowsableAttribute>().Any()) {
                attrList.Add(new BrowsableAttribute(true));
            }

            if (displayName != null) {
                attrList.Remove(attrList.OfType<DisplayNameAttribute>().FirstOrDefault());
                attrList.Add(new DisplayNameAttribute(displayName));
            }

            if (category != null) {
                attrList.Remove(attrList.OfType<CategoryAttribute>().FirstOrDefault());
                attrList.Add(new CategoryAttribute(category));
            }

            return attrList.ToArray();
        }

        /// <summary>
        /// Components that implement ICustomTypeDescriptor are replaced by the owner they report
        /// for _propDesc, so the descriptor receives the object it was built for. Any other
        /// component passes through unchanged.
        /// </summary>
        private object UnwrapComponent(object component)
        {
            if (component is ICustomTypeDescriptor) {
                return ((ICustomTypeDescriptor)component).GetPropertyOwner(_propDesc);
            }

            return component;
        }

        /// <summary>
        /// Always editable, because every write goes through SetValue's local-copy handling.
        /// </summary>
        public override bool IsReadOnly => false;

        /// <summary>
        /// Reset is offered only when four things hold: a local copy exists, its value string
        /// differs from the original's (when both expose IValueTypeService), it has an item
        /// position, and that position's definition sets no MinCount. For example, copy "5" and
        /// original "5" give false; copy "7" and original "5" give true if the remaining checks
        /// pass.
        /// </summary>
        public override bool CanResetValue(object component)
        {
            var localItem = _localParametersNode?.FindChildByRefName(_item.RefName);
            if (localItem == null) {
                return false;
            }

            // если локальное значение равно исходному, то не даем сбрасывать
            var localValueService = localItem.GetService<IValueTypeService>();
            var targetValueService = _item.GetService<IValueTypeService>();
            if (localValueService != null && targetValueService != null && localValueService.ValueString == targetValueService.ValueString) {
                return false;
            }

            var managementService = localItem.ManagementService;
            var itemPosition = managementService.ItemPosition;
            if (itemPosition == null) {
                return false;
            }


            // A definition with MinCount set is treated as mandatory, so its copy is not offered
            // for reset.
            if (itemPosition.ItemDef != null && itemPosition.ItemDef.MinCount != null) {
                return false;
            }

            return true;
        }


        /// <summary>
        /// Uses the local copy's group-property descriptor when the copy exists and its service
        /// provides one, and _propDesc otherwise. Either way the value is read from the unwrapped
        /// grid component, not from the copy item.
        /// </summary>
        public override object GetValue(object component)
        {
            var localItem = _localParametersNode?.FindChildByRefName(_item.RefName);
            var groupPropertiesObjectProvider = localItem?.GetService(_groupItemPropertyService) as IPropertiesObjectProvider;
            var groupPropertyDescriptor = groupPropertiesObjectProvider?.FindProperty(_groupItemProperty.TypeName) ?? _propDesc;
            return groupPropertyDescriptor.GetValue(UnwrapComponent(component));
        }


        /// <summary>
        /// Picks the descriptor the same way as GetValue. Then, inside one transaction, it resets
        /// the value, removes the local copy unless the copy still carries links other than
        /// ownership and type links, and notifies the selection.
        /// </summary>
        public override void ResetValue(object component)
        {
            var localItem = _localParametersNode?.FindChildByRefName(_item.RefName);
            var groupPropertiesObjectProvider = localItem?.GetService(_groupItemPropertyService) as IPropertiesObjectProvider;
            var groupPropertyDescriptor = groupPropertiesObjectProvider?.FindProperty(_groupItemProperty.TypeName) ?? _propDesc;

            using (var transaction = _item.ActionManager.CreateTransaction(Resources.Сброс_параметра_шкалы))
            {
                groupPropertyDescriptor.ResetValue(UnwrapComponent(component));

                // With no copy only the reset and the notification run; a copy that other items
                // link to is kept even after its value is reset.
                if (localItem != null && !HasSignificantLinks(localItem)) {
                    localItem.ManagementService.Delete(false);
                }

                // обновляем для работы таблицы условий
                var selectionService = _service.ItemInstance.ProjectInstance.GetService<SelectionService>();
                // The project may have no selection service; the notification is then skipped.
                if (selectionService != null) {
                    selectionService.NotifySelectedProperties();
                }

                transaction.Commit();
            }
        }


        /// <summary>
        /// The copy is created before the write so the descriptor lookup below can target it. Each
        /// listed context property is then copied from _item into the copy, the value is written,
        /// and the service item's properties are refreshed, all within one transaction.
        /// </summary>
        public override void SetValue(object component, object value)
        {
            using (var transaction = _item.ActionManager.CreateTransaction("Установка параметра"))
            {
                var localItem = GetOrCreateLocalItem();
                var groupPropertiesObjectProvider = localItem?.GetService(_groupItemPropertyService) as IPropertiesObjectProvider;

                //перенос контекстно-зависимых данных из исходного элемента в копию
                foreach (var propertyType in _itemPropertiesToCopy) {
                    var sourceCopyPropertiesProvider = _item.GetService(_groupItemPropertyService) as IPropertiesObjectProvider;
                    var sourcePropertyDescriptor = sourceCopyPropertiesProvider?.FindProperty(propertyType.TypeName);

                    var targetCopyPropertiesProvider = groupPropertiesObjectProvider;
                    var targetPropertyDescriptor = targetCopyPropertiesProvider?.FindProperty(propertyType.TypeName);

                    // Values are read from _item and written with the copy as the component. A
                    // property missing on the target is skipped; a property missing only on the
                    // source writes null.
                    targetPropertyDescriptor?.SetValue(localItem, sourcePropertyDescriptor?.GetValue(_item));
                }

                // Falls back to _propDesc when the copy or its service gives no descriptor for the
                // group property.
                var groupPropertyDescriptor = groupPropertiesObjectProvider?.FindProperty(_groupItemProperty.TypeName) ?? _propDesc;
                var targetComponent = UnwrapComponent(component);
                groupPropertyDescriptor.SetValue(targetComponent, value);

                _service.ItemInstance.Properties.RefreshProperties();

                transaction.Commit();
            }
        }

        /// <summary>
        /// Serialization, conversion and editing always follow the original descriptor, whatever
        /// local copy exists.
        /// </summary>
        public override bool ShouldSerializeValue(object component)
        {
            return _propDesc.ShouldSerializeValue(UnwrapComponent(component));
        }

        public override TypeConverter Converter => _propDesc.Converter;

        public override object GetEditor(Type editorBaseType)
        {
            return _propDesc.GetEditor(editorBaseType);
        }


        #region Union. Методы для кэширования параметров по Drop (и массиву параметров для раскрытия ViewUsage, возможно вынести отдельно)

        /// <summary>
        /// Функция вызвается только из таблицы параметров, которая теперь может работать только в ItemScaleCtrl (Union).
        /// Добавление не вызывает созаднеие банальных параметров внутри параметра группы Структура. Все ок
        /// </summary>
        public void OnDrop(bool createTransactionFlag)
        {
            // Prepares the local copy and transfers the context properties as SetValue does, but
            // opens no transaction of its own and writes no main value.
            var localItem = GetOrCreateLocalItem();
            
            //перенос контекстно-зависимых данных из исходного элемента в копию
            foreach (var propertyType in _itemPropertiesToCopy) {
                var sourceCopyPropertiesProvider = _item.GetService(_groupItemPropertyService) as IPropertiesObjectProvider;
                var sourcePropertyDescriptor = sourceCopyPropertiesProvider?.FindProperty(propertyType.TypeName);

                var targetCopyPropertiesProvider = localItem?.GetService(_groupItemPropertyService) as IPropertiesObjectProvider;
                var targetPropertyDescriptor = targetCopyPropertiesProvider?.FindProperty(propertyType.TypeName);

                targetPropertyDescriptor?.SetValue(localItem, sourcePropertyDescriptor?.GetValue(_item));
            }
        }

        public override bool IsBrowsable => _propDesc.IsBrowsable;
        public PropertyDescriptor PropDesc { get { return _propDesc; } }

        public bool IsBackedUpLocally {
            get {
                // Searches the path without caching the result and never creates anything, unlike
                // GetOrCreateLocalItem.
                var localItem = _localParametersNode ?? _groupLocalPath.FindOne(_service.ItemInstance, null);
                if (localItem == null) {
                    return false;
                }

                var localParameter = localItem.FindChildByRefName(_item.RefName);
                if (localParameter == null) {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Optimized means that no local copy exists, so the value is served by the original item.
        /// </summary>
        public bool IsOptimized => !IsBackedUpLocally;

        public void RefreshServiceItemProperties()
        {
            // обновляем для работы таблицы условий
            var selectionService = _service.ItemInstance.ProjectInstance.GetService<SelectionService>();
            // Same notification as in ResetValue; a missing selection service is skipped.
            selectionService?.NotifySelectedProperties();
        }

        /// <summary>
        /// Локально подготавливает линк А шкал или параметров из библиотек для кэширования (отказ от передачи в кэш-объект библиотеки)
        /// </summary>
        /// <param name="parametersNode">путь к ToParameters для назначения группы элементов, места для создания параметра в ViewUsage</param>
        /// <param name="refName">уникальный ключ элемента, который позже может трансформироваться в кэширующий (/".../ParameterType:RefName")</param>
        /// <param name="libParametersNode"> путь к ToParameters для поиска кэширующего элемента</param>
        /// <returns>локальный кэширующий элемент - служит для дальнейшего распределения</returns>
        public static ItemInstance GetOrCreateLocalItemByDef(ItemInstance parametersNode, string refName, ItemInstance libParametersNode)
        {
            // Any missing argument returns null instead of throwing.
            if (libParametersNode == null || parametersNode == null || string.IsNullOrWhiteSpace(refName)) {
                return null;
            }

            // Ищем подходящую декларацию у ViewUsage (или в другом месте) или библиотеки с целью создания локального объекта с нужным расположением (РефПолом) и типом из декларации
            var def = parametersNode.ManagementService.GetAvailableChildDefs(true, false).FirstOrDefault(def1 => def1.RefName == refName);
            // Definitions available on parametersNode win; the library node is consulted only when
            // none of them matches refName. The first definition with an equal RefName is used.
            def = def ?? libParametersNode.ManagementService.GetAvailableChildDefs(true, false).FirstOrDefault(def1 => def1.RefName == refName);
            if (def == null) {
                return null;
            }

            // The child is inserted under parametersNode even when the definition came from the
            // library node.
            var localItem = parametersNode.ManagementService.InsertChildDef(def);

            return localItem;
        }

        /// <summary>
        /// Локальное подготовка линка Б параметров для кэширования. 
        /// </summary>
        /// <param name="parametersNode">путь к ToParameters для назначения группы элементов, места для создания параметра в ViewUsage</param>
        /// <param name="libParameter"> параметр библиотеки</param>
        /// <returns>локальный кэширующий параметр - служит для дальнейшего распределения</returns>
        public static ItemInstance GetOrCreateLocalItem(ItemInstance parametersNode, ItemInstance libParameter)
        {
            // Null inputs return null; nothing is created.
            if (parametersNode == null || libParameter == null) {
                return null;
            }

            // возвращаем если найден параметр с таким же ключем
            var localItem = parametersNode.FindChildByRefName(libParameter.RefName);
            if (localItem != null) {
                return localItem;
            }

            // The transaction is opened on the library parameter's ActionManager, so when reached
            // from SetValue it runs while SetValue's transaction is still open.
            using (var transaction = libParameter.ActionManager.CreateTransaction("Создание параметра '" + libParameter.DisplayName + "'"))
            {
                // itemType is mapped to a usage type, and the insertion below uses
                // the mapped itemType.
                var itemType = libParameter.ItemType;
                // Only these two library types are remapped to their usage types; any other type
                // is inserted as is.
                if (itemType.Equals(TypesManager.Instance.GetItemType("SelbeLia.View.Param"))) {
                    itemType = TypesManager.Instance.GetItemType("SelbeLia.View.UsageParam");
                }
                if (itemType.Equals(TypesManager.Instance.GetItemType("SelbeLia.View.ComplexParametersGroup"))) {
                    itemType = TypesManager.Instance.GetItemType("SelbeLia.View.ComplexParametersGroup.Usage");
                }

                // The copy takes the library parameter's RefName, which is the key every
                // FindChildByRefName lookup in this class uses. A null result returns before
                // Commit.
                localItem = parametersNode.ManagementService.InsertChild(itemType, null, null, libParameter.RefName, null);
                    if (localItem == null) {
                    return null;
                }
                
                // #46015 кэширование параметров. Перенос переменных для временного обеспечения сравнения параметров
                var defId = libParameter.GetPropertyValue(CommonProperties.DefId);
                // DefId is copied only when the library value is non-null.
                if (defId != null) {
                    localItem.SetProperty(CommonProperties.DefId, defId);
                }

                //устанавливаем тип параметра на скопированный параметра View из библиотеки параметров
                AddOrUpdateParameterType(localItem, libParameter);

                transaction.Commit();
            }

            return localItem;
        }

        /// <summary>
        /// Does nothing unless the library parameter has a forward HasType link. It first applies
        /// the link rules of the definition that governs children of the copy's ungrouped parent.
        /// For each matching rule it links the copy's child at LocalPath to the position's
        /// controlling parent's child at OuterPath, skipping links that already exist. A direct
        /// HasType link from the copy is added only when no rule found both ends and the type
        /// target differs from the library parameter.
        /// </summary>
        private static void AddOrUpdateParameterType(ItemInstance targetItem, ItemInstance libParameter)
        {
            var hasTypeLinkType = TypesManager.Instance.GetLinkType("SelbeLia.HasType");
            var hasTypeLink = libParameter.FollowLink(hasTypeLinkType, LinkDirection.Forward)?.FirstOrDefault();

            if (hasTypeLink != null) {
                // Своя обработка вместо SetExeptionLink для использования этой обработки для редактирования параметра
                var linkCreated = false;

                var controllingParent = targetItem.UngroupedParent;
                var globalImpactPos = controllingParent.ManagementService.ItemPositionForChildItems;
                var tryFindLinkRules = true;

                if (globalImpactPos.ItemDef != null && globalImpactPos.ItemDef.SetLinkDefs != null) {
                    foreach (var setLinkDef in globalImpactPos.ItemDef.SetLinkDefs) {
                        // tryFindLinkRules is always true here, so both Create and CreateOrUpdate
                        // rules pass; every other condition type is skipped.
                        if (setLinkDef.ConditionType != ChildItemDef.SetLinkConditionType.CreateOrUpdate && !(tryFindLinkRules && setLinkDef.ConditionType == ChildItemDef.SetLinkConditionType.Create)) {
                            continue;
                        }

                        if (setLinkDef.Filter != null && !setLinkDef.Filter.Match(targetItem, controllingParent)) {
                            continue;
                        }

                        var targetItem1 = globalImpactPos.ControllingParent.FindChildByRefName(setLinkDef.OuterPath);
                        var brother = targetItem.FindChildByRefName(setLinkDef.LocalPath);
                        if (brother != null && targetItem1 != null) {
                            // Set even when the link already exists, so a rule-based link also
                            // suppresses the direct HasType link below.
                            linkCreated = true;

                            var existedLink = brother.FollowLink(setLinkDef.LinkType, setLinkDef.LinkDirection).Contains(targetItem1);
                            if (!existedLink) {
                                brother.GetService<LinksManagementService>()
                                    .SetLink(setLinkDef.LinkType, targetItem1);
                            }
                        }
                    }
                }

                // При создании параметра не добавляется линк для единственной декларации
                // linkCreated проверка, чтобы не создавать ссылку повторно, если она уже установлена по декларации
                if (hasTypeLink.Id != libParameter.Id && !linkCreated) {
                    controllingParent.ProjectInstance.AddLink(hasTypeLinkType, targetItem, hasTypeLink);
                }
            }
        }


        /// <summary>
        /// Содавние линка на кэширующий параметр для ViewUsaes из библиотеки по массиву иерархических имен для локального и библиотекного (необязательного) параметра
        /// </summary>
        /// <param name="viewUsageItem">элемент ViewUsage</param>
        /// <param name="refName">ключ параметра</param>
        /// <param name="parametersNodeName">имя узла параметров</param>
        /// <returns>локальный кэширующий параметр - служит для дальнейшего распределения</returns>
        public static ItemInstance GetOrCreateLocalItem(ItemInstance viewUsageItem, string refName, string parametersNodeName = "Parameters")
        {
            if (viewUsageItem == null || string.IsNullOrWhiteSpace(refName)) {
                return null;
            }

            var parameterNodePath = ItemXPath.Parse(parametersNodeName);
            // With the defaults and refName "Width", the local node path is "Parameters" and the
            // library path is "link::Reference/Parameters/@Width". That is the parameter keyed
            // Width under the referenced object's node of the same name.
            var linkParameterNodePath = ItemXPath.Parse("link::Reference/" + parametersNodeName + "/@" + refName);

            var parametersNode = parameterNodePath.FindOne(viewUsageItem);
            if (parametersNode == null) {
                return null;
            }

            // Both the local node and the library parameter must exist; when either is missing,
            // nothing is created, not even the parameters node.
            var libaryParameter = linkParameterNodePath.FindOne(viewUsageItem);
            if (libaryParameter == null) {
                return null;
            }

            var localItem = GetOrCreateLocalItem(parametersNode, libaryParameter);

            return localItem;
        }


        private static bool IsOptimizableViewUsage(ItemInstance itemInstance)
        {
            if (itemInstance == null) {
                return false;
            }

            // Is also accepts subtypes of the ViewUsage type.
            var isOptimizableObject = itemInstance.ItemType.Is(TypesManager.Instance.GetItemType("SelbeLia.View.ViewUsage"));

            return isOptimizableObject;
        }


        private static bool HasSignificantLinks(ItemInstance parameter)
        {
            // Ownership links and type links, including their subtypes through Is, are ignored.
            // For example, a parameter with only an Own link and a HasType link gives false; one
            // more link of any other type gives true.
            var significantLinksInfo =
                from k in parameter.Links
                where k.LinkType.Is(CommonLinks.Own) == false
                where k.LinkType.Is(TypesManager.Instance.GetLinkType("SelbeLia.HasType")) == false
                select k;

            var hasSignificantLinks = significantLinksInfo.Count() > 0;
            return hasSignificantLinks;
        }

        /// <summary>
        /// определяет обязательные параметры
        /// </summary>
        private static bool IsObligatoryParameter(ItemInstance libParameter)
        {
            if (libParameter == null) {
                return false;
            }

            // A parameter is obligatory when its value type is an array, when its IsDefault
            // variable flag is set, or when it has significant links. The checks run in that
            // order, and the first one that matches returns true.
            var valueType = libParameter.GetService<IValueTypeService>();
            var isArray = valueType?.IsArray ?? false;

            if (isArray) {
                return true;
            }

            // #42493 условия для ViewDeclaration - флаг "IsDefaultVar" и есть линки с других объектов, кроме базового - декларации.
            if (libParameter.GetPropertyValue<bool>(TypesManager.Instance.GetPropertyType("SelbeLia.Var.IsDefault"))) {
                return true;
            }

            if (HasSignificantLinks(libParameter)) {
                return true;
            }

            return false;
        }

        /// <summary>
        /// forceCreateAll gives every library child a local copy; otherwise only obligatory
        /// children get one. Existing copies are returned unchanged by GetOrCreateLocalItem, so
        /// repeated calls add only the missing ones.
        /// </summary>
        private static void CreateObligatoryParameters(ItemInstance parametersNode, ItemInstance libParametersNode, bool forceCreateAll = false)
        {
            if (parametersNode == null || libParametersNode == null) {
                return;
            }

            var libParametersList = libParametersNode.Childs.ToSomeArray();

            foreach (var libParameter in libParametersList) {
                if (IsObligatoryParameter(libParameter) || forceCreateAll) {
                    GetOrCreateLocalItem(parametersNode, libParameter);
                }
            }
         }

        /// <summary>
        /// Acts only on ViewUsage items. It follows the Reference link, and when the referenced
        /// object is a view declaration usage or a view declaration in an object, it creates copies
        /// of all library parameters; otherwise it creates copies of the obligatory ones only. A
        /// missing local or library parameters node makes CreateObligatoryParameters return without
        /// changes.
        /// </summary>
        public static void CreateObligatoryParametersIfOptimizable(ItemInstance viewUsageItem, string parametersNodeName = "Parameters")
        {
            if (viewUsageItem == null) {
                return;
            }

            if (IsOptimizableViewUsage(viewUsageItem) == false) {
                return;
            }

            var linkToReferencePath = ItemXPath.Parse("link::Reference");
            var refObject = linkToReferencePath.FindOne(viewUsageItem);
            var forceCreateAllParams =
                refObject.ItemType.Is(TypesManager.Instance.GetItemType("SelbeLia.View.ViewDeclarationUsage")) ||
                refObject.ItemType.Is(TypesManager.Instance.GetItemType("SelbeLia.View.ViewDeclarationInObject"));

            var viewUsageParameterNodePath = ItemXPath.Parse(parametersNodeName);
            var viewUsageParametersNode = viewUsageParameterNodePath.FindOne(viewUsageItem);

            var libraryParametersNodePath = ItemXPath.Parse("link::Reference/" + parametersNodeName);
            var libraryParametersNode = libraryParametersNodePath.FindOne(viewUsageItem);

            CreateObligatoryParameters(viewUsageParametersNode, libraryParametersNode, forceCreateAllParams);
        }

        /// <summary>
        /// Complex type from the original item's value-type service, or null when the item has
        /// none; the local copy is not consulted.
        /// </summary>
        public object GetDetailPropertyType
        {
            get
            {
                var valueType = _item.GetService<IValueTypeService>();
                if (valueType != null) {
                    return valueType.ComplexType;
                }

                return null;
            }

        }
        #endregion
    }



}
