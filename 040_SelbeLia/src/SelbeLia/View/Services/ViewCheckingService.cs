/*
 * Hooks the project's checking event and scans every item for view-rule violations. It reports
 * interpolation points with children not named "Источник" or "Приемник", and Dock or SetParameter
 * operation parameters whose value type ends in the wrong name. It also reports interpolation
 * converters with fewer than two children. Each problem goes into args.Errors and the trace. In
 * correcting mode wrong value types are reset at once, and the flagged converters are deleted only
 * after the scan ends.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using AlvaVio.Framework.Core;
using AlvaVio.Framework.Core.DataModel.Instances.Events;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services;
using AlvaVio.Framework.Core.Services.Project;
using AlvaVio.Library;
using AlvaVio.Library.Persistence;
using SelbeLia.Scheme.Services.ValueType;
using SelbeLia.View.Common;
using SelbeLia.View.Services.Persistance;

namespace SelbeLia.View.Services
{
	// Идентификаторы сервиса
	[DisplayName("Сервис проверки правил мнемосхем")]
	[ServiceDefinition(typeof(ViewCheckingServiceConfig))]
	public class ViewCheckingService: ProjectService
	{
		protected override void OnInstanceAttached()
		{
            // The handler stays subscribed for as long as the instance is attached; the service
            // itself does no checking until the project raises ProjectChecking.
            ProjectInstance.ProjectChecking += ProjectInstanceOnProjectChecking;
		}

        protected void ProjectInstanceOnProjectChecking(object sender, NotifyProjectCheckingEventArgs args)
        {
            // In a check-only run that already has errors, this service adds nothing; a correcting
            // run always scans.
            if(!args.CorrectErrors && args.Errors.Count > 0)
                return;

            var InterpolationConverterToDelete = new List<ItemInstance>();

            // Iterates over a snapshot, so corrections made during the scan cannot disturb the
            // enumeration.
            foreach (var inst in ProjectInstance.GetAllItems().ToArray())
            {
                // Items in the snapshot that were disposed in the meantime are skipped.
                if(inst.Disposed)
                    continue;

                if (inst.ItemType.TypeName == "SelbeLia.View.InterpolationPoint")
                {
                    // Wrong children are only reported, never removed, even in correcting mode.
                    foreach (var child in inst.OrderedChilds.ToArray())
                    {
                        if (child.DisplayName != "Источник" && child.DisplayName != "Приемник")
                        {
                            var msg = string.Format("Опорная точка {0} имеет недопустимый дочерний узел {1}", inst.FullNameWithId, child.FullNameWithId);
                            args.Errors.Add(msg);
                            TimedTrace.WriteTimed(msg);
                        }
                    }
                }

                // Проверка правильности типов параметров базовых диаграмм
                if (inst.RefName == "Designer.Layout.Dock")
                {
                    var service = inst.GetService<ValueTypeService>();
                    if (service != null)
                    {
                        // Only the last dot-separated segment is compared, so "HMI.DockType"
                        // passes, while "HMI.Dock" fails. A value without dots is compared whole.
                        var paramTypeArr = service.ValueTypeString.Split(new []{'.'});
                        if (paramTypeArr.Last() != "DockType")
                        {
                            var msg = string.Format("Параметр Dock имеет неправильный тип {0}. ID узла {1}", service.ValueTypeString, inst.Id);
                            args.Errors.Add(msg);
                            TimedTrace.WriteTimed(msg);
                            if (args.CorrectErrors)
                            {
                                // The error is recorded either way; the type is reset only when
                                // correcting.
                                service.ValueTypeString = "HMI.DockType";
                            }
                        }
                    }
                }

                // Проверка правильности типов параметров операций изменения параметра в действиях
                else if (inst.RefName == "SetParameter.Operation")
                {
                    var service = inst.GetService<ValueTypeService>();
                    if (service != null)
                    {
                        // Same rule as for Dock: the last segment must be "OperationType", e.g.
                        // "HMI.OperationType".
                        var paramTypeArr = service.ValueTypeString.Split(new[] { '.' });
                        if (paramTypeArr.Last() != "OperationType")
                        {
                            var msg = string.Format("Параметр Операция имеет неправильный тип {0}. ID узла {1}", service.ValueTypeString, inst.Id);
                            args.Errors.Add(msg);
                            TimedTrace.WriteTimed(msg);
                            if (args.CorrectErrors)
                            {
                                service.ValueTypeString = "HMI.OperationType";
                            }
                        }
                    }
                }

                // A separate if, not an else branch, so this check runs regardless of the checks
                // above.
                if (inst.ItemType.Is(ViewTypes.InterpolationConverter))
                {
                    // A converter with zero or one child is flagged; two or more pass.
                    if (inst.OrderedChilds.Count < 2)
                    {
                        var msg = string.Format("Конвертация не имеет опорных точек и скорее всего подлежит удалению");
                        args.Errors.Add(msg);
                        TimedTrace.WriteTimed(msg);
                        // Deletion is deferred until the scan ends and happens only in correcting
                        // mode.
                        InterpolationConverterToDelete.Add(inst);
                    }
                }
            }

            if (args.CorrectErrors)
            {
                foreach (var inst in InterpolationConverterToDelete)
                {
                    inst.ManagementService.Delete(false);
                }
            }
        }
	}
}
