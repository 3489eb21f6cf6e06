/*
 * Edits scheme variables, arrays and POU declarations through a modal SelectValueTypeWindow, and
 * applies a configured default access to items that are added, pasted or dropped.
 * VarDialogService.EditDialog fills the window from the item's properties and its
 * ValueTypeService, then shows it. If the user confirms, it writes the chosen values back inside
 * one undo transaction. VarEditService reads its DefaultAccess from VarEditServiceConfig, which
 * PersistVarEditServiceConfig fills when the XML configuration is restored. The drop handler is
 * subscribed to the visual's DropTargetService when the instance is attached and unsubscribed on
 * Dispose.
 */
#region Using references

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Xml.Serialization;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services;
using AlvaVio.Framework.Core.Services.Item;
using AlvaVio.Framework.Core.Services.Item.ItemsManagement;
using AlvaVio.Framework.Core.Services.Item.LinksManagement;
using AlvaVio.Framework.Core.Services.Project;
using AlvaVio.Framework.Core.Services.Store;
using AlvaVio.Framework.Core.Services.Project.UndoRedo.Transactions;
using AlvaVio.Framework.Core.Services.System;
using AlvaVio.Framework.Designer.UI.Services;
using AlvaVio.Framework.Designer.UI.Services.Persistance;
using AlvaVio.Framework.SelbeLia.Windows;
using AlvaVio.Framework.UI.Helpers;
using AlvaVio.Framework.UI.Services;
using AlvaVio.Framework.UI.Services.Visual;
using AlvaVio.Framework.UI.Services.Visual.DragDrop;
using AlvaVio.Library.Persistence;
using AlvaVio.Library.Windows;
using SelbeLia.Scheme.Common;
using SelbeLia.Scheme.Services;
using SelbeLia.Scheme.Services.ValueType;
using SelbeLia.Types;
using System.ComponentModel;
#endregion

#region Метаданные и функциональность сервиса редактирования

namespace SelbeLia.Scheme.UI.Services
{
	#region Сервис редактирования экземпляра
    /// <summary>
    /// Сервис редактирования переменной
    /// </summary> 
    [DisplayName("Сервис диалога переменной")]
    [ServiceDefinitionAttribute(typeof (VarDialogServiceConfig))]
    public class VarDialogService : DialogService
    {
        #region Методы

        /// <summary>
        /// Отобразить диалоговое окно для указанного экземпляра с дополнительным параметром
        /// </summary>
        /// <param name="obj">Экземпляр, для которого будет отображаться окно</param>
        /// <param name="parameter">Дополнительный параметр</param>
        /// <returns>Результат</returns>
        public override bool EditDialog(ItemInstance obj, object parameter)
        {
            // A null item cannot be edited, so the call reports failure before any window or
            // property is touched.
            if (obj == null)
            {
                return false;
            }

            // When no WPF Application exists, no window can be shown; the method returns true at
            // once, before even the default access below is applied.
            if (Application.Current == null)
            {
                return true;
            }

            // Only a boxed AccessTypes value yields a default access here; null or a parameter of
            // any other type leaves defaultAccess empty.
            var defaultAccess = parameter as AccessTypes?;

            if (defaultAccess.HasValue)
            {
                // This default is written before the dialog opens and outside the transaction
                // created later, so it stays on the item even if the user cancels the dialog.
                obj.SetProperty(SchemeProperties.AccessType, defaultAccess);
            }

            // The value type service supplies the current type string, the initial value and
            // whether the type may change; both dialog branches below rely on it.
            var valueTypeService = obj.GetService<ValueTypeService>();
            if (obj.ItemType.Is(SchemeTypes.Var) || obj.ItemType.Is(SchemeTypes.Array))
            {
                // An item that is a Var can also be a StructField; struct fields later lose the
                // modifier, inverse and edge options.
                var isStructField = obj.ItemType.Is(SchemeTypes.StructField);

                var selectValueTypeWindow = new SelectValueTypeWindow(ProjectHelper.GetOwnerWindow(null));

                // An item nested under a POUDeclarationInObject or AlarmUsage ancestor cannot be
                // switched to exemplar mode in the dialog.
                var pouDeclaration = obj.FindParent(new ItemType[] { SchemeTypes.POUDeclarationInObject, SchemeTypes.AlarmUsage }, false);
                if (pouDeclaration != null)
                {
                    selectValueTypeWindow.WindowContent.IsExemplar = false;
                }

                // For arrays, every type-kind selector is turned off and the window is put in
                // array mode. Only the name and the initial value stay editable.
                if (obj.ItemType.Is(SchemeTypes.Array))
                {
                    selectValueTypeWindow.WindowContent.IsSelectVarTypeEnabled = false;
                    selectValueTypeWindow.WindowContent.IsSelectSimpleTypeEnabled = false;
                    selectValueTypeWindow.WindowContent.IsSelectLocalTypeEnabled = false;
                    selectValueTypeWindow.WindowContent.IsSelectLibTypeEnabled = false;
                    selectValueTypeWindow.WindowContent.IsSelectArrayTypeEnabled = false;
                    selectValueTypeWindow.WindowContent.IsSelectedArray = true;
                    selectValueTypeWindow.WindowContent.IsSelectFBEnabled = false;
                    selectValueTypeWindow.WindowContent.IsSelectNameEnabled = true;
                    selectValueTypeWindow.WindowContent.IsSelectModifierEnabled = false;
                    selectValueTypeWindow.WindowContent.IsSelectInitialValueEnabled = true;
                    selectValueTypeWindow.WindowContent.SelectedName = obj.DisplayName;
                }
                else
                {
                    // Each enable flag here mirrors the property presenter: a property marked
                    // read-only on the item makes the matching field read-only in the dialog.
                    selectValueTypeWindow.WindowContent.IsSelectVarTypeEnabled = !obj.Properties.PropertiesPresenterObject.IsReadonly(SchemeProperties.VarType.TypeName);
                    selectValueTypeWindow.WindowContent.IsSelectSimpleTypeEnabled = true;
                    selectValueTypeWindow.WindowContent.IsSelectLocalTypeEnabled = true;
                    selectValueTypeWindow.WindowContent.IsSelectLibTypeEnabled = true;
                    selectValueTypeWindow.WindowContent.IsSelectArrayTypeEnabled = true;
                    selectValueTypeWindow.WindowContent.IsSelectFBEnabled = false;
                    selectValueTypeWindow.WindowContent.IsSelectNameEnabled = !obj.Properties.PropertiesPresenterObject.IsReadonly(CommonProperties.DisplayName.TypeName);
                    selectValueTypeWindow.WindowContent.IsSelectInitialValueEnabled = !obj.Properties.PropertiesPresenterObject.IsReadonly(SchemeProperties.InitialValue.TypeName);
                    selectValueTypeWindow.WindowContent.SelectedName = obj.DisplayName;
                    // The modifier selector is offered only when the item defines a ModifierType
                    // property and is not a struct field.
                    var isModifierPropertyPresent = obj.Properties.PropertiesPresenterObject.IsPropertyDefined(SchemeProperties.ModifierType.TypeName);
                    selectValueTypeWindow.WindowContent.IsSelectModifierEnabled = !isStructField && isModifierPropertyPresent;
                }

                // The type string is read once, before the dialog opens. It serves both as the
                // preselected type and for the BOOL check that gates the inverse and edge options.
                var valueTypeString = valueTypeService.ValueTypeString;
                if (obj.ItemType.Is(SchemeTypes.Array))
                {
                    // Arrays are shown with their full array type string, built by the static
                    // GetArrayTypeString from the item, rather than the element type alone.
                    selectValueTypeWindow.WindowContent.SelectedType = ValueTypeService.GetArrayTypeString(obj);
                }
                else if (obj.ItemType.Is(SchemeTypes.Var))
                {
                    selectValueTypeWindow.WindowContent.SelectedType = valueTypeString;
                }

                // Program parameters show their AccessType, local variables show their
                // LocalAccessType, and every other item type gets both access selectors disabled.
                if (obj.ItemType.Is(SchemeTypes.ProgramParam))
                {
                    selectValueTypeWindow.WindowContent.SelectedAccess = obj.GetPropertyValue<AccessTypes>(SchemeProperties.AccessType).ToString();
                    // A default access passed in by the caller replaces the stored access in the
                    // preselection.
                    if (defaultAccess.HasValue)
                    {
                        selectValueTypeWindow.WindowContent.SelectedAccess = defaultAccess.Value.ToString();
                    }
                    selectValueTypeWindow.WindowContent.IsSelectAccessEnabled = true;
                    selectValueTypeWindow.WindowContent.IsSelectLocalAccessEnabled = false;
                }
                else if (obj.ItemType.Is(SchemeTypes.LocalVar))
                {
                    selectValueTypeWindow.WindowContent.SelectedAccess = obj.GetPropertyValue<LocalAccessTypes>(SchemeProperties.LocalAccessType).ToString();
                    // The local-access preselection is also replaced by the AccessTypes default
                    // when one was passed, using that enum's name as the string.
                    if (defaultAccess.HasValue)
                    {
                        selectValueTypeWindow.WindowContent.SelectedAccess = defaultAccess.Value.ToString();
                    }
                    selectValueTypeWindow.WindowContent.IsSelectAccessEnabled = false;
                    selectValueTypeWindow.WindowContent.IsSelectLocalAccessEnabled = true;
                }                
                else if (obj.ItemType.Is(SchemeTypes.Attribute))
                {
                    selectValueTypeWindow.WindowContent.IsSelectAccessEnabled = false;
                    selectValueTypeWindow.WindowContent.IsSelectLocalAccessEnabled = false;
                }
                   
                else
                {
                    selectValueTypeWindow.WindowContent.IsSelectAccessEnabled = false;
                    selectValueTypeWindow.WindowContent.IsSelectLocalAccessEnabled = false;
                }

                // This block must stay after the per-type setup above. It switches off every type
                // and access selector, and the exemplar option, that the earlier steps may have
                // turned on.
                if (valueTypeService.CanChangeValueType == false)
                {
                    selectValueTypeWindow.WindowContent.IsSelectVarTypeEnabled = false;
                    selectValueTypeWindow.WindowContent.IsSelectSimpleTypeEnabled = false;
                    selectValueTypeWindow.WindowContent.IsSelectLocalTypeEnabled = false;
                    selectValueTypeWindow.WindowContent.IsSelectLibTypeEnabled = false;
                    selectValueTypeWindow.WindowContent.IsSelectArrayTypeEnabled = false;
                    selectValueTypeWindow.WindowContent.IsSelectAccessEnabled = false;
                    selectValueTypeWindow.WindowContent.IsSelectLocalAccessEnabled = false;
                    selectValueTypeWindow.WindowContent.IsExemplar = false;
                }

                // Edge and modifier are always preloaded, even when their selectors are disabled.
                // Writing them back unconditionally after confirmation then keeps the current
                // values unless the user changed them.
                selectValueTypeWindow.WindowContent.SelectedEdge = obj.GetPropertyValue<EdgeTypes>(SchemeProperties.EdgeType).ToString();
                selectValueTypeWindow.WindowContent.SelectedModifier = obj.GetPropertyValue<ModifierTypes>(SchemeProperties.ModifierType).ToString();

                // Inverse and edge apply only to a BOOL type, matched case-insensitively through
                // ToUpper, and never to struct fields. A null type string disables both.
                if (valueTypeString != null)
                {
                    selectValueTypeWindow.WindowContent.IsSelectInverseEnabled = valueTypeString.ToUpper() == "BOOL" && !isStructField;
                    selectValueTypeWindow.WindowContent.IsSelectEdgeEnabled = valueTypeString.ToUpper() == "BOOL" && !isStructField;
                }
                else
                {
                    selectValueTypeWindow.WindowContent.IsSelectInverseEnabled = false;
                    selectValueTypeWindow.WindowContent.IsSelectEdgeEnabled = false;
                }

                // The window's Var is always the edited item. Its DataContext is the nearest
                // POUType ancestor if there is one, otherwise the item itself.
                var dataContext = obj;
                selectValueTypeWindow.WindowContent.Var = obj;
                var programObj = obj.FindParent(SchemeTypes.POUType, false);
                if (programObj != null)
                {
                    dataContext = programObj;
                }
                selectValueTypeWindow.DataContext = dataContext;

                // A null value is shown as an empty string; otherwise the service's string form of
                // the value is shown.
                if (valueTypeService.Value == null)
                {
                    selectValueTypeWindow.WindowContent.SelectedInitialValue = "";
                }
                else
                {
                    selectValueTypeWindow.WindowContent.SelectedInitialValue = valueTypeService.ValueString;
                }
                // ShowDialog blocks until the window closes; Result then tells whether the user
                // confirmed.
                selectValueTypeWindow.ShowDialog();

                if (selectValueTypeWindow.WindowContent.Result)
                {
                    // All write-backs are grouped in one transaction named after the item's
                    // current display name. Commit is reached only if no exception escapes the
                    // block.
                    using (var transaction = obj.ActionManager.CreateTransaction(string.Format(Properties.Resources.VarEditService_Edit_Редактирование__0_, obj.DisplayName)))
                    {

                        var access = selectValueTypeWindow.WindowContent.SelectedAccess;
                        // An empty access leaves the stored access untouched. Program parameters
                        // take it as AccessType and local variables as LocalAccessType.
                        if (string.IsNullOrEmpty(access) == false)
                        {
                            if (obj.ItemType.Is(SchemeTypes.ProgramParam))
                            {
                                obj.SetProperty(SchemeProperties.AccessType, access);
                            }
                            if (obj.ItemType.Is(SchemeTypes.LocalVar))
                            {
                                obj.SetProperty(SchemeProperties.LocalAccessType, access);
                            }
                        }

                        var type = selectValueTypeWindow.WindowContent.SelectedType;
                        if (string.IsNullOrEmpty(type) == false)
                        {
                            if (obj.ItemType.Is(SchemeTypes.Array))
                            {
                                // The element type is the text after the first "]" with "OF "
                                // removed. For example, "ARRAY[0..9] OF INT" gives " OF INT",
                                // which is trimmed to "OF INT" and reduced to "INT".
                                var pos = type.IndexOf("]");
                                var typeString = type.Substring(pos + 1, type.Length - 1 - pos).Trim();
                                typeString = typeString.Replace("OF ", "");
                                valueTypeService.ValueTypeString = typeString;

                                // Each dimension becomes a pair of (start, StartIndex + Length),
                                // with the start replaced by -1 for dynamic dimensions. For
                                // example, StartIndex 1 with Length 5 gives (1, 6).
                                var arrayDimension = selectValueTypeWindow.WindowContent.Array.ArrayDimensions.Select(v => new KeyValuePair<long, long>(v.IsDynamic ? -1 : v.StartIndex, v.Length + v.StartIndex)).ToList();
                                BaseCachedFormService.SyncArrayTypeByString(obj, arrayDimension);
                            }
                            else if (obj.ItemType.Is(SchemeTypes.Var))
                            {
                                valueTypeService.ValueTypeString = type;
                            }
                        }

                        var name = selectValueTypeWindow.WindowContent.SelectedName;
                        if (string.IsNullOrEmpty(name) == false)
                        {
                            // An empty name is ignored, so the item keeps its display name.
                            obj.SetProperty(CommonProperties.DisplayName, name);
                        }

                        // The edge is written even when its selector was disabled, which stores
                        // back the value preloaded above.
                        obj.SetProperty(SchemeProperties.EdgeType, selectValueTypeWindow.WindowContent.SelectedEdge);

                        // A rejected initial value is reported through IUIService, when that
                        // service is available, and then swallowed. The modifier, the selection
                        // refresh and the commit below still run.
                        try
                        {
                            valueTypeService.Value = selectValueTypeWindow.WindowContent.SelectedInitialValue;
                        }
                        catch (Exception ex)
                        {
                            var uiService = SystemServices.Instance.GetService<IUIService>();
                            if (uiService != null)
                            {
                                uiService.Show(Properties.Resources.VarEditService_Edit_Ошибка, string.Format(Properties.Resources.VarEditService_Edit_, ex.Message), ex);
                            }
                        }

                        obj.SetProperty(SchemeProperties.ModifierType, selectValueTypeWindow.WindowContent.SelectedModifier);

                        // The selection is copied with ToArray before it is cleared, then set
                        // again to the same items, which makes selection listeners re-read the
                        // edited item.
                        var selectionService = obj.ProjectInstance.GetService<SelectionService>();
                        var objs = selectionService.CurrentSelection.ToArray();
                        selectionService.ClearSelection();
                        selectionService.SetSelectedComponents(objs);

                        transaction.Commit();
                    }
                    // True means the edits were committed; false below means the user cancelled
                    // and nothing beyond the early default access was changed.
                    return true;
                }
                return false;
            }
            else if (obj.ItemType.Is(SchemeTypes.POUDeclaration))
            {
                var selectValueTypeWindow = new SelectValueTypeWindow(ProjectHelper.GetOwnerWindow(null));
                // Unlike the variable branch, only a POUDeclarationInObject ancestor disables
                // exemplar mode here.
                var pouDeclaration = obj.FindParent(SchemeTypes.POUDeclarationInObject, false);
                if (pouDeclaration != null)
                {
                    selectValueTypeWindow.WindowContent.IsExemplar = false;
                }
                selectValueTypeWindow.WindowContent.IsSelectVarTypeEnabled = false;
                selectValueTypeWindow.WindowContent.IsSelectSimpleTypeEnabled = false;
                selectValueTypeWindow.WindowContent.IsSelectLocalTypeEnabled = false;
                selectValueTypeWindow.WindowContent.IsSelectLibTypeEnabled = false;
                selectValueTypeWindow.WindowContent.IsSelectArrayTypeEnabled = false;
                selectValueTypeWindow.WindowContent.IsSelectFBEnabled = true;
                selectValueTypeWindow.WindowContent.IsSelectNameEnabled = true;
                selectValueTypeWindow.WindowContent.IsSelectAccessEnabled = false;
                selectValueTypeWindow.WindowContent.IsSelectLocalAccessEnabled = false;
                selectValueTypeWindow.WindowContent.IsSelectModifierEnabled = false;
                selectValueTypeWindow.WindowContent.IsSelectInitialValueEnabled = false;
                selectValueTypeWindow.WindowContent.SelectedName = obj.DisplayName;
                selectValueTypeWindow.WindowContent.SelectedType = valueTypeService.ValueTypeString;
                // The access shown is the stored AccessType, replaced by the caller's default when
                // one was passed, even though the access selector itself is disabled.
                selectValueTypeWindow.WindowContent.SelectedAccess = obj.GetPropertyValue<AccessTypes>(SchemeProperties.AccessType).ToString();
                if (defaultAccess.HasValue)
                {
                    selectValueTypeWindow.WindowContent.SelectedAccess = defaultAccess.Value.ToString();
                }
                selectValueTypeWindow.WindowContent.IsSelectInverseEnabled = false;
                selectValueTypeWindow.WindowContent.IsSelectEdgeEnabled = false;
                var dataContext = obj;
                selectValueTypeWindow.WindowContent.Var = dataContext;
                var programObj = obj.FindParent(SchemeTypes.POUType, false);
                if (programObj != null)
                {
                    dataContext = programObj;
                }
                // The DataContext rule is the same as for variables: the nearest POUType ancestor
                // if found, otherwise the item.
                selectValueTypeWindow.DataContext = dataContext;
                selectValueTypeWindow.ShowDialog();

                if (selectValueTypeWindow.WindowContent.Result)
                {
                    // Only access, type and name are written back, each skipped when empty.
                    using (var transaction = obj.ActionManager.CreateTransaction(string.Format(Properties.Resources.VarEditService_Edit_Редактирование__0_, obj.DisplayName)))
                    {
                        var access = selectValueTypeWindow.WindowContent.SelectedAccess;
                        if (string.IsNullOrEmpty(access) == false)
                        {
                            obj.SetProperty(SchemeProperties.AccessType, access);
                        }

                        var type = selectValueTypeWindow.WindowContent.SelectedType;
                        if (string.IsNullOrEmpty(type) == false)
                        {
                            valueTypeService.ValueTypeString  = type;
                        }

                        var name = selectValueTypeWindow.WindowContent.SelectedName;
                        if (string.IsNullOrEmpty(name) == false)
                        {
                            obj.SetProperty(CommonProperties.DisplayName, name);
                        }

                        transaction.Commit();
                    }

                    // In this branch the selection is refreshed after the transaction has been
                    // committed, not inside it.
                    var selectionService = obj.ProjectInstance.GetService<SelectionService>();
                    var objs = selectionService.CurrentSelection.ToArray();
                    selectionService.ClearSelection();
                    selectionService.SetSelectedComponents(objs);
                    return true;
                }
                return false;
            }
            // Items that are neither Var, Array nor POUDeclaration get no dialog and are reported
            // as handled.
            return true;
        }
        #endregion
    }
	#endregion Сервис редактирования экземпляра

	#region Конфигурация сериализации сервиса редактирования
    /// <summary>
    /// Конфигурация сериализации <see cref="VarDialogService"/> 
    /// </summary>
    [SerializationType(SerializationType.Xml, typeof(PersistVarDialogServiceConfig))]
    public class VarDialogServiceConfig : ItemServiceConfig
    {
    }    
	#endregion Конфигурация сериализации сервиса редактирования

	#region Конфигурация сильной типизации для сервиса
    /// <summary>
    /// Конфигурация сериализации <see cref="VarEditServiceConfig"/>
    /// </summary>
    [XmlRoot("ProgramVarEditService")]
    public class PersistVarEditServiceConfig : PersistVisualElementEditServiceConfig
    {
        /// <summary>
        /// Доступ по умолчанию
        /// </summary>
        [XmlAttribute]
        public string DefaultAccess { get; set; }

        /// <summary>
        /// Преобразовать типизированную конфигурацию в конфигурацию сервиса
        /// </summary>
        /// <param name="obj">Конфигурация, которую необходимо применить</param>
        /// <param name="context">Контекст, в котором должно быть применено данное действие</param>
        public override void RestoreObject(object obj, object context)
        {
            // The base restore runs first; then obj must be a VarEditServiceConfig, or the cast
            // throws.
            base.RestoreObject(obj, context);

            var config = (VarEditServiceConfig) obj;
            AccessTypes defaultAccess;
            // An empty or unparsable DefaultAccess leaves config.DefaultAccess as it was.
            // Enum.TryParse is case-sensitive here and also accepts numeric strings.
            if (!string.IsNullOrEmpty(DefaultAccess) && Enum.TryParse(DefaultAccess, out defaultAccess))
            {
                config.DefaultAccess = defaultAccess;
            }
        }
    }
    #endregion Конфигурация сильной типизации для сервиса

    #region Конфигурация сервиса редактирования

    /// <summary>
    /// Конфигурация сервиса <see cref="VarEditService"/>
    /// </summary>
    [SerializationType(SerializationType.Xml, typeof (PersistVarEditServiceConfig))]
    public class VarEditServiceConfig : VisualElementEditServiceConfig
    {
        /// <summary>
        /// Доступ по умолчанию
        /// </summary>
        public AccessTypes? DefaultAccess;
    }

    #endregion Конфигурация сильной типизации для сервиса
}
	#region Сервис редактирования
namespace SelbeLia.Scheme.UI.Services
{
    /// <summary>
    /// Сервис редактирования переменной-значения программы
    /// </summary> 
    [DisplayName("Сервис редактирования переменной-значения программы")]
    [Description("Реализует дополнительные функциональные возможности переменной")]
    [ServiceDefinitionAttribute(typeof (VarEditServiceConfig))]
    public class VarEditService : VisualElementEditService
    {
        #region Свойства

        /// <summary>
        /// Конфигурация сервиса
        /// </summary>
        private VarEditServiceConfig Config
        {
            // The service configuration is cast on every access, so it must always be a
            // VarEditServiceConfig.
            get { return (VarEditServiceConfig) base.ServiceConfig; }
        }
        #endregion Свойства, доступные только для чтения

        protected bool CheckItemType(ItemInstance obj)
        {
            // True for items that are a Var, a POUDeclaration or an Array.
            return obj.ItemType.Is(SchemeTypes.Var) || obj.ItemType.Is(SchemeTypes.POUDeclaration) || obj.ItemType.Is(SchemeTypes.Array);
        }

        protected override void OnInstanceAttached()
        {
            // Removing the handler before adding it keeps a single subscription if the instance is
            // attached more than once.
            var dropService = VisualInstance.GetService<DropTargetService>();
            if (dropService != null)
            {
                dropService.Drop -= DropService_DropPostview;
                dropService.Drop += DropService_DropPostview;
            }
        }

        void DropService_DropPostview(object sender, VisualDropEventArgs e)
        {
            // Only move, copy-insert and insert-condition drops are post-processed; other drop
            // commands pass through untouched.
            if (e.Command.Command.CommandName == "MoveItem" || e.Command.Command.CommandName == "InsertCopy" || e.Command.Command.CommandName == "ItemsManagement.InsertCondition")
            {
                // Without a configured default access, dropped items keep their own access.
                if (Config.DefaultAccess != null)
                {
                    // Each dropped element is cast to ItemInstance. Items whose access is
                    // ReadParticipation keep it; every other item receives the default access.
                    foreach (ItemInstance obj in e.Data)
                    {
                        var objType = obj.GetPropertyValue<AccessTypes>(SchemeProperties.AccessType);
                        if (objType != AccessTypes.ReadParticipation)
                        {
                            obj.SetProperty(SchemeProperties.AccessType, Config.DefaultAccess);

                            // For an Output default, the first forward ReadValue link is deleted
                            // and recreated backward, so the item is the link's target instead of
                            // its source. Input does the reverse.
                            if (Config.DefaultAccess == AccessTypes.Output)
                            {
                                var link = obj.FollowLink(SchemeLinks.ReadValue, LinkDirection.Forward).FirstOrDefault();
                                if (link != null)
                                {
                                    var linkMng = obj.GetService<LinksManagementService>();
                                    if (linkMng != null)
                                    {
                                        linkMng.DeleteLink(SchemeLinks.ReadValue, link, LinkDirection.Forward);
                                        linkMng.SetLink(SchemeLinks.ReadValue, link, LinkDirection.Backward);
                                    }
                                }
                            }
                            else if (Config.DefaultAccess == AccessTypes.Input)
                            {
                                var link = obj.FollowLink(SchemeLinks.ReadValue, LinkDirection.Backward).FirstOrDefault();
                                if (link != null)
                                {
                                    var linkMng = obj.GetService<LinksManagementService>();
                                    if (linkMng != null)
                                    {
                                        linkMng.DeleteLink(SchemeLinks.ReadValue, link, LinkDirection.Backward);
                                        linkMng.SetLink(SchemeLinks.ReadValue, link, LinkDirection.Forward);
                                    }
                                }

                            }
                            // The parent's ordered child collection is reset so views built on it
                            // reflect the changed access and links.
                            obj.Parent?.OrderedChilds.ResetCollection();
                        }
                    }
                }
            }
        }
        

        /// <summary>
        /// Определить, может ли сервис выполнить переданную ему команду
        /// </summary>
        /// <param name="command">Команда для сервиса редактирования</param>
        /// <param name="commandParameter">Параметр команды</param>
        /// <returns></returns>
        public override bool CanExecuteCommand(string command, object commandParameter)
        {   
            // AddItem is refused when the protection check on the edited item fails; all other
            // commands fall through to the base rule.
            if (command == "AddItem" && !ItemsManagementService.CheckProtections(VisualInstance.ItemInstance))
            {
                return false;
            }            
            return base.CanExecuteCommand(command, commandParameter);
        }

        #region Методы: исполнение команд

        /// <summary>
        /// Выполнить поступившую команду
        /// </summary>
        /// <param name="command">Команда для сервиса</param>
        /// <param name="commandParameter">Параметр команды</param>
        /// <returns>Результат выполнения команды</returns>
        public override object ExecuteCommand(string command, object commandParameter)
        {
            switch (command)
            {
                case "AddItem":
                    // Protections are checked again here, since ExecuteCommand can be called
                    // without a prior CanExecuteCommand.
                    if (!ItemsManagementService.CheckProtections(VisualInstance.ItemInstance))
                    {
                        return null;
                    }
                    // The transaction starts without a name and gets its descriptive name only on
                    // Commit, once the added item's display name is known.
                    using (var transaction = VisualInstance.ItemInstance.ActionManager.CreateTransaction(""))
                    {
                        // The configured default access is passed to AddItem, so new items start
                        // with it. A null result means nothing was added, and the transaction is
                        // rolled back.
                        var instance = AddItem(command, commandParameter, true, VisualInstance, Config.DefaultAccess);
                        if (instance == null)
                        {
                            transaction.Rollback();
                            return null;
                        }
                        transaction.Commit(String.Format(Properties.Resources.VarEditService_ExecuteCommand_Добавление__0__в__1_, instance.ItemInstance.DisplayName, VisualInstance.ItemInstance.FullName));
                        return instance;
                    }
                case "ApplicationCommands.Paste":
                    using (var transaction = VisualInstance.ItemInstance.ActionManager.CreateTransaction(""))
                    {
                        // The paste itself is delegated to the item's management service; the
                        // default access is then applied to each pasted item, except for
                        // ReadParticipation items.
                        var instances = VisualInstance.ItemInstance.ManagementService.ExecuteCommand<ItemInstance[]>(command, commandParameter, true);
                        if (Config.DefaultAccess != null)
                        {
                            // Unlike the drop handler, paste does not reverse ReadValue links or
                            // reset the parent's ordered children.
                            foreach(var obj in instances)
                            {
                                var objType = obj.GetPropertyValue<AccessTypes>(SchemeProperties.AccessType);
                                if (objType != AccessTypes.ReadParticipation)
                                {
                                    obj.SetProperty(SchemeProperties.AccessType, Config.DefaultAccess);
                                }
                            }
                        }
                        transaction.Commit();
                        return instances;
                    }
                default:
                    // Any other command goes to the base edit service.
                    return base.ExecuteCommand(command, commandParameter);
            }
        }
        #endregion Методы
        public override void Dispose()
        {
            // The base is disposed first, and VisualInstance is then still used to reach the drop
            // service and unsubscribe the handler added in OnInstanceAttached.
            base.Dispose();
            var dropService = VisualInstance.GetService<DropTargetService>();
            if (dropService != null)
            {
                dropService.Drop -= DropService_DropPostview;
            }
        }
    }
}
	#endregion Сервис редактирования
#endregion Метаданные и функциональность сервиса редактирования
