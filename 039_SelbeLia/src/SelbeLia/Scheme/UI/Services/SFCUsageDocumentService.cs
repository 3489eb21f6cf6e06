/*
 * Document service for SFC action and condition usage elements. A usage refers to its definition
 * only by name: the text property "Designer.Font.Text" holds the DisplayName of an action or
 * condition kept by the nearest SFCService. ExecuteCommand maps each command and its language
 * parameter to an item type. AddActionOrCondition creates the definition and writes its name into
 * the usage, and the AddAndOpen variants then open it through HostService. The edit commands show
 * a shared editor window and restore the previous text when that window is closed with Escape.
 */
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services;
using AlvaVio.Framework.Core.Services.System;
using AlvaVio.Framework.Core.Services.Project;
using AlvaVio.Framework.UI.Services.Visual;
using AlvaVio.Library.Persistence;
using System.Linq;
using System.Xml.Serialization;
using AlvaVio.Framework.UI.Services;
using AlvaVio.Framework.UI.Helpers;
using SelbeLia.Scheme.Common;
using System.Windows;
using SelbeLia.Scheme.Services;
using AlvaVio.Framework.SelbeLia;
using AlvaVio.Framework.SelbeLia.Windows;

namespace SelbeLia.Scheme.UI.Services
{
    [ServiceDefinition(typeof(SFCUsageDocumentServiceConfig))]
    public class SFCUsageDocumentService : UsageDocumentService
    {
        /// <summary>
        /// These six commands are reported executable whatever the parameter is, and whether or not
        /// an SFCService exists.
        /// </summary>
        public override bool CanExecuteCommand(string command, object commandParameter)
        {
            switch (command)
            {
                case "AddAndOpenCondition":
                case "AddAndOpenAction":
                case "AddCondition":
                case "AddAction":
                case "EditCondition":
                case "EditAction":
                    return true;
            }
            return base.CanExecuteCommand(command, commandParameter);
        }
        public override object ExecuteCommand(string command, object commandParameter)
        {
            switch (command)
            {
                // A null parameter returns null without reaching the base handler. A parameter
                // naming no supported language breaks out and falls through to
                // base.ExecuteCommand.
                case "AddAndOpenCondition":
                    if (commandParameter is null)
                        return null;
                    switch (commandParameter.ToString())
                    {
                        case "ST": return AddAndOpenCondition(SchemeTypes.ConditionTypeST);
                        case "LD": return AddAndOpenCondition(SchemeTypes.ConditionTypeLD);
                        case "FBD": return AddAndOpenCondition(SchemeTypes.ConditionTypeFBD);
                    }
                    break;
                // Actions accept SFC in addition to ST, LD and FBD; conditions accept only those
                // three.
                case "AddAndOpenAction":
                    if (commandParameter is null)
                        return null;
                    switch (commandParameter.ToString())
                    {
                        case "ST": return AddAndOpenAction(SchemeTypes.ActionTypeST);
                        case "LD": return AddAndOpenAction(SchemeTypes.ActionTypeLD);
                        case "FBD": return AddAndOpenAction(SchemeTypes.ActionTypeFBD);
                        case "SFC": return AddAndOpenAction(SchemeTypes.ActionTypeSFC);
                    }
                    break;
                case "AddCondition":
                    if (commandParameter is null)
                        return null;
                    switch (commandParameter.ToString())
                    {
                        case "ST": return AddActionOrCondition(SchemeTypes.ConditionTypeST, false);
                        case "LD": return AddActionOrCondition(SchemeTypes.ConditionTypeLD, false);
                        case "FBD": return AddActionOrCondition(SchemeTypes.ConditionTypeFBD, false);
                    }
                    break;
                case "AddAction":
                    if (commandParameter is null)
                        return null;
                    switch (commandParameter.ToString())
                    {
                        case "ST": return AddActionOrCondition(SchemeTypes.ActionTypeST, true);
                        case "LD": return AddActionOrCondition(SchemeTypes.ActionTypeLD, true);
                        case "FBD": return AddActionOrCondition(SchemeTypes.ActionTypeFBD, true);
                        case "SFC": return AddActionOrCondition(SchemeTypes.ActionTypeSFC, true);
                    }
                    break;
                // The edit cases open their window and then also continue to the base handler with
                // the same command.
                case "EditCondition":
                    EditCondition();
                    break;
                case "EditAction":
                    EditAction();
                    break;
            }

            return base.ExecuteCommand(command, commandParameter);
        }

        /// <summary>
        /// Добавить и раскрыть что-либо
        /// </summary>
        private object AddAndOpenCondition(ItemType conditionType)
        {
            // The condition is created first, so its name is already in the usage text when
            // OpenUsageType looks it up.
            var instance = AddActionOrCondition(conditionType, false);
            OpenUsageType(VisualInstance);
            return instance;
        }
        public void EditAction()
        {
            // The window comes from a shared Instance. Its owner is the window hosting this
            // element's visual, and its DataContext is the usage's visual instance, through which
            // edits reach the text property.
            var window = ActionEditWindow.Instance;
            window.Owner = ProjectHelper.GetOwnerWindow(this.VisualInstance.VisualCreator.VisualElement as FrameworkElement);
            ((FrameworkElement)(window)).DataContext = VisualInstance;
            // The text is saved before the window opens, so closing with Escape puts the usage
            // back to its previous name.
            var oldAct = VisualInstance.ItemInstance.GetPropertyValue<string>("Designer.Font.Text");
            window.Closed += (c, d) =>
            {
                if (window.ClosedByEscape)
                {
                    VisualInstance.ItemInstance.SetProperty("Designer.Font.Text", oldAct);                    
                }
            };
            var ui = SystemServices.Instance.GetService<IUIService>();
            if (ui != null)
                ui.OpenWindow(window);
        }
        public void EditCondition()
        {
            var window = ConditionEditWindow.Instance;
            window.Owner = ProjectHelper.GetOwnerWindow(this.VisualInstance.VisualCreator.VisualElement as FrameworkElement);
            ((FrameworkElement)(window)).DataContext = VisualInstance;
            // Same restore-on-Escape handling as EditAction, here using the condition edit window.
            var oldCond = VisualInstance.ItemInstance.GetPropertyValue<string>("Designer.Font.Text");
            window.Closed += (c, d) =>
            {
                if (window.ClosedByEscape)
                {
                    VisualInstance.ItemInstance.SetProperty("Designer.Font.Text", oldCond);
                }
            };
            var ui = SystemServices.Instance.GetService<IUIService>();
            if (ui != null)
                ui.OpenWindow(window);
        }
        /// <summary>
        /// Добавить действие или условие
        /// </summary>
        /// <param name="action">Действие(true) или условие(false)</param>
        public object AddActionOrCondition(ItemType actionType, bool action)
        {
            // Returns null when no SFCService is found. Otherwise it inserts a child of the given
            // type into the actions or conditions instance and copies the child's DisplayName into
            // the usage text, which is what links the usage to it.
            var service = VisualInstance.ItemInstance.FindService<SFCService>(true);
            if (!(service is null))
            {
                var instances = service.ActionsInstance;
                if (!action)
                    instances = service.ConditionsInstance;
                var newItem = instances.ManagementService.InsertChildDef(actionType);
                VisualInstance.ItemInstance.SetProperty("Designer.Font.Text", newItem.DisplayName);
                return newItem;
            }
            return null;
        }

        /// <summary>
        /// Добавить действие
        /// </summary>
        private object AddAndOpenAction(ItemType actionType)
        {
            var instance = AddActionOrCondition(actionType, action: true);
            OpenUsageType(VisualInstance);
            return instance;
        }

        /// <summary>
        /// Может ли открыть тип использования
        /// </summary>
        public override bool CanOpenUsageType()
        {
            // True only when the usage text resolves to a definition that is not the service's
            // NullInstance.
            var type = this.FindUsageType();
            return type != null;
        }
        private ItemInstance FindUsageType()
        {
            var item = VisualInstance.ItemInstance;
            // The definition is found by comparing each DisplayName with the usage text. With
            // duplicate names the first match wins, and an element that is neither an action nor a
            // condition usage yields null.
            var stcond = item.GetPropertyValue<string>("Designer.Font.Text");
            var service = item.FindService<SFCService>(true);
            
            ItemInstance cond = null;
            if (item.ItemType.Is(SchemeTypes.ActionUsage))
            {
                cond = service.Actions.Where(c => c.DisplayName == stcond).FirstOrDefault();
            }
            else if (item.ItemType.Is(SchemeTypes.ConditionUsage))
            {
                cond = service.Conditions.Where(c => c.DisplayName == stcond).FirstOrDefault();
            }

            // A match against NullInstance counts as no definition.
            if (cond == service.NullInstance)
                return null;
            return cond;
        }

        /// <summary>
        /// Открыть связанный с элементом тип
        /// </summary>
        public override object OpenUsageType(VisualInstance visualInstance)
        {
            // Without a HostService nothing opens and null is returned. With one, the definition
            // is opened as a document when found and returned, and null is returned otherwise.
            var ser = visualInstance.FindService<HostService>(true);
            if (!(ser is null))
            {
                var inst = FindUsageType();
                if (inst != null)
                {
                    var vis = ser.OpenDocument(inst);
                }
                return inst;
            }
            return null;
        }
    }

    /// <summary>
    /// Runtime config that persists through the XML type below; neither class adds members.
    /// </summary>
    [SerializationType(SerializationType.Xml, typeof(PersistSFCUsageDocumentServiceConfig))]
    public class SFCUsageDocumentServiceConfig : UsageDocumentServiceConfig { }
    
    /// <summary>
    /// XML root name SFCUsageDocumentService for the persisted config.
    /// </summary>
    [XmlRoot("SFCUsageDocumentService")]
    public class PersistSFCUsageDocumentServiceConfig : PersistUsageDocumentServiceConfig { }
}
