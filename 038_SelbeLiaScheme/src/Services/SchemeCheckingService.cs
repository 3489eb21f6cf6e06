/*
 * Checks project items when the project raises its checking event, and optionally repairs them.
 * For each item that has a ValueTypeService, a plain-typed item gets its type name matched against
 * user data types. An item with an enumeration complex type must have no children. Each problem is
 * added to the event's error list and traced, and repairs run only when the event asks for
 * correction.
 */
using AlvaVio.Framework.Core.DataModel;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Instances.Events;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.Project;
using AlvaVio.Library;
using AlvaVio.Framework.Core.Services;
using SelbeLia.Scheme.Services.ValueType;
using System;
using System.Linq;
using TranslatorST.DataTypes;

namespace SelbeLia.Scheme.Services
{
    /// <summary>
    /// Сервис проверки схем.
    /// </summary>
    [ServiceDefinition(typeof(SchemeCheckingServiceConfig))]
    [System.ComponentModel.DisplayName("Сервис проверки правил схем")]
    public class SchemeCheckingService : ProjectService
    {
        /// <summary>
        /// Инициализация сервиса.
        /// </summary>
        protected override void OnInstanceAttached()
        {
            // The check runs only after the service is attached to a project instance.
            ProjectInstance.ProjectChecking += ProjectInstanceOnProjectChecking;
        }

        /// <summary>
        /// Проверка элементов проекта.
        /// </summary>
        protected void ProjectInstanceOnProjectChecking(object sender, NotifyProjectCheckingEventArgs args)
        {
            // When the event only reports and errors already exist, this pass is skipped; with
            // correction requested, it always runs.
            if (!args.CorrectErrors && args.Errors.Count > 0)
                return;
            // The items are copied into an array first, so deleting children inside the loop does
            // not change the sequence being walked.
            foreach (ItemInstance item in ProjectInstance.GetAllItems().ToArray())
            {
                // Covers items deleted earlier in this same pass.
                if (item.Disposed)
                    continue;
                ValueTypeService valueTypeService = item.GetService<ValueTypeService>();
                if (valueTypeService == null)
                    continue;
                if (item.ItemType.TypeName == @"SelbeLia.View.InterpolationPoint.Param")
                    continue;
                string typeName = "";
                ItemInstance complex = valueTypeService.ComplexType;
                // No complex type, or the item is its own complex type, means the type name comes
                // from the item's own property.
                if (complex == null || complex == item)
                {
                    typeName = item.GetPropertyValue<string>(valueTypeService.Config.TypeProperty);
                    // Null and elementary names pass; only other names are looked up as data
                    // types.
                    if (typeName != null && ElementaryType.GetITypeByName(typeName) == null)
                    {
                        ItemInstance dataType = valueTypeService.FindDataType(typeName);
                        // A matching data type is reported as unrelated to the item; correction
                        // then calls UpdateInheritance with the name.
                        if (dataType != null)
                        {

                            string message = string.Format(@"Параметр {0} типа {1} не имеет отношения с {2}", item, typeName, dataType);
                            args.Errors.Add(message);
                            TimedTrace.WriteTimed(message);
                            if (args.CorrectErrors)
                                valueTypeService.UpdateInheritance(ref typeName);
                        }
                    }
                    // Plain-typed items never reach the enumeration check below.
                    continue;
                }
                // An item whose complex type is an enumeration must be childless; correction
                // deletes every child.
                if (complex.ItemType.Is(Scheme.Common.SchemeTypes.Enum) && item.Childs.FirstOrDefault() != null)
                {
                    string message = string.Format(@"Перечисление элемента {1} : {0} имеет детей", complex, item.Id);
                    args.Errors.Add(message);
                    TimedTrace.WriteTimed(message);
                    if (args.CorrectErrors)
                        foreach (ItemInstance child in item.Childs.ToArray())
                            child.ManagementService.Delete(false);
                }
            }
        }
    }
}
