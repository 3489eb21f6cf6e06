using System;
using System.Collections.Generic;
using System.Linq;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services;
using AlvaVio.Framework.Core.Services.Project;
using AlvaVio.Framework.Core.Services.Project.ProjectCache;
using AlvaVio.Framework.SelbeLia.Common;
using AlvaVio.Library.Extensions;
using SelbeLia.Scheme.Common;
using SelbeLia.Scheme.Types;

namespace AlvaVio.Framework.SelbeLia
{
	/// <summary>
	/// Класс вспомогательных функций для локализации Enum'ов
	/// </summary>
	public static class EnumLocalizeHelper
	{
		/// <summary>
		/// Локализация аттрибута Message их событий в тегах.
		/// </summary>
		/// <param name="item">Тег</param>
		/// <param name="alarmTypes">Список типов событий.</param>
		/// <returns>Строка локализованного значения.</returns>
		public static string LocalizeMessageField(ItemInstance item, List<ItemInstance> alarmTypes)
		{
			// Maps the stored reference name to a display name: two fixed names first, then the
			// first matching child across all alarm types in list order. Returns null when nothing
			// matches.
			string messageRefName = item.GetPropertyValue<string>(SchemeProperties.InitialValue);
			if (messageRefName != null)
			{
				if (messageRefName == "Ack")
				{
					return "Квит";
				}
				else if (messageRefName == "Icon")
				{
					return "Иконка";
				}
				else
				{
					// Duplicate reference names across alarm types resolve to the first type in
					// the list; alarmTypes must not be null here.
					foreach (var type in alarmTypes)
					{
						foreach (var message in type.OrderedChilds)
						{
							if (message.RefName == messageRefName)
							{
								return message.DisplayName;
							}
						}
					}
				}
			}
			return null;
		}
		/// <summary>
		/// Обратная локализация атрибута Message их событий в тегах.
		/// </summary>
		/// <param name="item">Тег.</param>
		/// <param name="alarmTypes">Список типов событий.</param>
		/// <returns>Строка исходного значения.</returns>
		public static string UnLocalizeMessageField(ItemInstance item, List<ItemInstance> alarmTypes)
		{
			// Inverse of LocalizeMessageField. Display names are matched, so two messages sharing
			// a display name both map back to the first one found.
			string messageValue = item.GetPropertyValue<string>(SchemeProperties.InitialValue);
			if (messageValue != null)
			{
				if (messageValue == "Квит")
				{
					return "Ack";
				}
				else if (messageValue == "Иконка")
				{
					return "Icon";
				}
				else
				{
					foreach (var type in alarmTypes)
					{
						foreach (var message in type.OrderedChilds)
						{
							if (message.DisplayName == messageValue)
							{
								return message.RefName;
							}
						}
					}
				}
			}
			return null;
		}
		/// <summary>
		/// Получает список экземпляров типов событий, доступных в проекте.
		/// </summary>
		/// <param name="project">Проект.</param>
		/// <returns>Список экземпляров типов событий, доступных в проекте.</returns>
		public static List<ItemInstance> GetAlarmTypes(ProjectInstance project)
		{
			// Stays null when the project has no cache service, so callers must check before
			// passing it to the localize methods.
			List<ItemInstance> alarmTypes = null;
			var service = project.GetService<ProjectCacheService>();
			if (service != null)
			{
				var alarmType = TypesManager.Instance.GetItemType("SelbeLia.BaseAlarmType");
				alarmTypes = service.GetItemsByType(alarmType).ToList();
			}
			return alarmTypes;
		}
	}
}
