using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media.Media3D;
using System.Windows.Threading;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services;
using AlvaVio.Framework.Core.Services.Project;
using AlvaVio.Framework.Core.Services.Project.ProjectCache;
using AlvaVio.Framework.Core.Services.Store;
using AlvaVio.Framework.SelbeLia.Common;
using AlvaVio.Library.Extensions;
using SelbeLia.Scheme.Common;
using SelbeLia.Scheme.Helper;
using SelbeLia.Scheme.Types;
using AlvaVio.Library;
using AlvaVio.Library.Linq;

namespace AlvaVio.Framework.SelbeLia
{
	/// <summary>
	/// Класс вспомогательных функции для SelbeLia.
	/// </summary>
	public class SelbeLiaUtils
	{
		/// <summary>
		/// Получить ведущий контроллер проекта.
		/// </summary>
		/// <param name="project">Проект.</param>
		/// <returns>Элемент типа Контроллер.</returns>
		public static ItemInstance GetMainController(ProjectInstance project)
		{
			return GetProjectControllers(project).FirstOrDefault();
		}
		/// <summary>
		/// Является ли тег системным атрибутом канала.
		/// </summary>
		/// <param name="attr">Тег.</param>
		/// <returns>True, если тег - системный атрибут канала.</returns>
		public static bool IsChannelSystemAttr(ItemInstance attr)
		{
			// Input, Output, Reset and parent-controlled module attributes count as system
			// attributes, except under a protocol that is a system declaration.
			if (IsChannelInOrOutParam(attr) || 
				attr.RefName == "Reset" ||
				IsModuleSystemParam(attr))
			{
				var protocol = attr.FindParent(SelbeLiaTypes.Protocol, false);
				return protocol == null || !CompileHelper.IsSystemDeclaration(protocol);
			}
			return false;
		}

		private static bool IsModuleSystemParam(ItemInstance attr)
		{
			// Parent is dereferenced without a check, so attr must not be a root item.
			return attr.Parent.ItemType.Is(SelbeLiaTypes.IOModule) &&
			       attr.ItemType.Is(SchemeTypes.Attribute) && attr.ManagementService.ControlledByParent;
		}

		/// <summary>
		/// Является ли тег входным или выходным параметром канала.
		/// </summary>
		/// <param name="attr">Тег.</param>
		/// <returns>True, если тег - входной или выходной параметр.</returns>
		public static bool IsChannelInOrOutParam(ItemInstance attr)
		{
			bool result = attr.RefName == "Input" || attr.RefName == "Output";
			return attr.Parent.ItemType.Is(SelbeLiaTypes.Channel) && attr.ManagementService.ControlledByParent && result;
		}
		/// <summary>
		/// Является ли объект записью в задаче.
		/// </summary>
		/// <param name="item">Объект.</param>
		/// <returns>результат <see langword="true"/>, если является.</returns>
		public static bool IsItemInTask(ItemInstance item)
		{
			if (item == null)
				return false;

			// First rule: the declaration is referenced from anywhere inside a Task.
			ItemInstance typeOrObjectDeclaration = CompileHelper.FindParentTypeOrObjectDeclaration(item);
			if (typeOrObjectDeclaration != null)
			{
				foreach (ItemInstance referenceDeclaration in typeOrObjectDeclaration.FollowLink(CommonLinks.Reference, LinkDirection.Backward))
				{
					if (referenceDeclaration.FindParent(SchemeTypes.Task, false) != null)
					{
						return true;
					}
				}
			}

			// Items inside an object take the object's answer; the protocol and execute-place
			// rules below then do not apply.
			var parentObject = item.FindParent(SelbeLiaTypes.Object, false);
			if (parentObject != null)
			{
				return IsInTask(parentObject);
			}
			// Under a protocol, everything except channel system tags runs in the task.
			if (item.FindParent(SelbeLiaTypes.Protocol, false) != null)
			{
				bool isChannelTag = IsChannelSystemAttr(item);
				if (isChannelTag) // канальные теги
					return false;
				return true;
			}

			if (typeOrObjectDeclaration != null)
			{
				// Last rule: declarations executed in the controller task count only under a controller that
				// has a Tasks/MainTask child.
				if (typeOrObjectDeclaration.GetPropertyValue<ExecutePlaces>(SchemeProperties.ExecutePlaceProperty) == ExecutePlaces.ControllerTask)
				{
					var controller = item.FindParent(SelbeLiaTypes.Controller, false);
					if (controller != null &&
					    controller.FindChildByRefName("Tasks/MainTask") != null)
					{
						return true;
					}
				}
			}
			
			return false;

		}
		/// <summary>
		/// Получение индекса архива по умолчанию для объекта.
		/// </summary>
		/// <param name="obj">Объект.</param>
		/// <returns>Индекс архива.</returns>
		public static int GetObjectDataArchiveIndex(ItemInstance obj)
		{
			// Returns the position of the referenced archive among its sibling archives, 0 when no
			// reference is set, and -1 when the target is not a direct Archive child of its
			// parent.
			ItemInstance defaltArchive = null;
			ItemInstance archiveLink = obj.FindChildByRefName("Settings/DataArchiveRef");
			if (archiveLink != null)
			{
				defaltArchive = archiveLink.FollowLink(CommonLinks.Reference, LinkDirection.Forward).FirstOrDefault();
				if(defaltArchive != null)
				{
					var archivesCollection = defaltArchive.Parent.GetChildElements(SelbeLiaTypes.Archive, false, 1);
					return archivesCollection.IndexOf(defaltArchive);
				}
			}
			return 0;
		}
		/// <summary>
		/// Получение индекса журнала событий по умолчанию для объекта.
		/// </summary>
		/// <param name="obj">Объект.</param>
		/// <returns>Индекс журнала событий.</returns>
		public static int GetObjectEventsArchiveIndex(ItemInstance obj)
		{
			// Same scheme as the data archive index, over EventsArchive siblings; 0 means no
			// reference is set.
			ItemInstance defaltArchive = null;
			ItemInstance archiveLink = obj.FindChildByRefName("Settings/EventsArchiveRef");
			if (archiveLink != null)
			{
				defaltArchive = archiveLink.FollowLink(CommonLinks.Reference, LinkDirection.Forward).FirstOrDefault(); ;
				if (defaltArchive != null)
				{
					var eventsCollection = defaltArchive.Parent.GetChildElements(SelbeLiaTypes.EventsArchive, false, 1);
					return eventsCollection.IndexOf(defaltArchive);
				}
			}
			return 0;
		}
		/// <summary>
		/// Находится ли объект в задаче.
		/// </summary>
		/// <param name="obj">Объект.</param>
		/// <returns><see langword="true"/>, если объект в задаче.</returns>
		public static bool IsInTask(ItemInstance obj)
		{
			// Disabled execution wins over any controller assignment.
			if (obj.GetPropertyValue<bool>(SchemeProperties.ObjectDisableExecutionProperty))
			{
				return false;
			}

			ItemInstance controller = null;
			ItemInstance controllerLink = obj.FindChildByRefName("Settings/ControllerRef");
			if (controllerLink != null)
			{
				controller = controllerLink.FollowLink(CommonLinks.Reference, LinkDirection.Forward).FirstOrDefault();
				if(controller != null)
				{
					// A reference to something that is not a Controller is treated as no
					// reference.
					if (!controller.ItemType.Is(SelbeLiaTypes.Controller))
					{
						controller = null;
					}
				}
			}
			// Without its own controller, a nested object inherits from its parent object; a
			// top-level one falls back to the main controller.
			if (controller == null && obj.Parent != null && obj.Parent.ItemType.Is(SelbeLiaTypes.Object))
			{
				return IsInTask(obj.Parent);
			}
			if (controller == null)
			{
				controller = GetMainController(obj.ProjectInstance);
			}
			// True whenever the project has any controller, even one that was not referenced.
			if (controller != null)
			{
				return true;
			}

			return false;
		}
		/// <summary>
		/// Получить контроллеры проекта.
		/// </summary>
		/// <param name="project">Проект.</param>
		/// <returns>Перечисление.</returns>
		public static IEnumerable<ItemInstance> GetProjectControllers(ProjectInstance project)
		{
			// Throws when the root has no SystemRoot child. The first element here is the main
			// controller, so order matters.
			return project.RootItem.FindChildByRefName("SystemRoot").GetUngrouppedChildElements(SelbeLiaTypes.Controller, true);
		}
	}
}
