#region Using Directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.Base;
using AlvaVio.Framework.Core.Services.Item.ItemsManagement;
using AlvaVio.Framework.Core.Services.Item.LinksManagement;
using AlvaVio.Framework.Core.Services.Project.Clipboard;
using AlvaVio.Framework.Core.Services.Project.UndoRedo.Transactions;
using AlvaVio.Framework.Core.Services.Store;
using SelbeLia.Scheme.Common;
using SelbeLia.Types;
using SelbeLia.Scheme.Services.CompileService;
using AlvaVio.Framework.Core.Services;
using SelbeLia.Scheme.Properties;

#endregion Using Directives

namespace SelbeLia.Scheme.Services
{
	using Resources = SelbeLia.Scheme.Properties.Resources;

	/// <summary>
	/// Определяет сервис создания связей в языке FBD с
	/// перехватом и обработкой Drop и DragOver,
	/// с проверкой на правила создания связей.
	/// </summary>
	[DisplayName(@"Сервис создания связей редактора схем")]
	[Description(@"Перехватывает и обрабатывает Drop и DragOver с проверкой правил создания связей редактора схем")]
	[Browsable(false)]
	[ServiceDefinition(typeof(CreateIOLinkServiceConfig))]
	public class CreateIOLinkService : BaseCreateIOLinkService
	{
		/// <summary>
		/// Реализует присоединение экземпляра данных сервиса.
		/// </summary>
		protected override void OnInstanceAttached()
		{
			base.OnInstanceAttached();
			ItemInstance.ItemPropertyChanged += ItemInstance_ItemPropertyChanged;
		}

		private  void ItemInstance_ItemPropertyChanged(ItemInstance sender, NotifyItemPropertyChangedEventEventArgs e)
		{
			// Changes made by undo/redo replay are skipped, so the replay does not delete
			// connections a second time.
			if (ReferenceEquals(e.PropertyType, SchemeProperties.AccessType)
				&& !e.IsRecordedActionInScope(e.Item))
			{
				// A null on either side counts as a change. Every connection that touches this
				// item is then deleted, because its old direction may no longer fit.
				if (e.NewValue == null || e.OldValue == null || (AccessTypes)e.NewValue != (AccessTypes)e.OldValue)
				{
					// The list is built in full first, so deleting while looping does not change
					// the sequence being walked.
					IEnumerable<ItemInstance> connectionsToDelete = GetConnections(ItemInstance);
					foreach (ItemInstance connection in connectionsToDelete)
						connection.ManagementService.Delete(false);
				}
			}
		}

		/// <summary>
		/// Метод находит все соединения, заходящие в inst или выходящие из нее и возвращает их список.
		/// </summary>
		private static IEnumerable<ItemInstance> GetConnections(ItemInstance inst)
		{
			var result = new List<ItemInstance>();
			var service = inst.FindService<POUTypeService>(true);
			if (service == null || service.ConnectionsInstance == null)
				return result;

			// A connection with several links to the same item shows up once for each such link,
			// so the result can hold the same item twice.
			var connections = service.ConnectionsInstance.UngroupedChilds.SelectMany(c => c.Links, (connection, link) => new { connection, link })
				.Where(c => c.link.Source == inst || c.link.Target == inst).Select(c => c.connection);
			result.AddRange(connections);
			return result;
		}

		/// <summary>
		/// Metod optimized for compatability with scheme editor 1, which presumes that choosed target becomes source.
		/// </summary>
		/// <param name="source">Item to be linked as source.</param>
		/// <param name="target">Current item.</param>
		/// <param name="createLink">Indicates intent of creation or deletion.</param>
		/// <param name="forward">direction of pair swapping. If true, link will be added to target's POU, target name will be used to construct connection item. If false, the opposite.</param>
		protected override bool AddLink(ItemInstance source, ItemInstance target, bool createLink, string modifier, bool forward = true)
		{
			POUTypeService pou;
			// The POU that holds the connection is taken from the preferred side. If that side has
			// no POU or its POU has no connections container, the other side is used.
			if (forward)
			{
				pou = target.FindService<POUTypeService>(true);
				if (pou?.ConnectionsInstance == null)
					pou = source.FindService<POUTypeService>(true);
			}
			else
			{
				pou = source.FindService<POUTypeService>(true);
				if (pou?.ConnectionsInstance == null)
					pou = target.FindService<POUTypeService>(true);
			}

			if (pou != null)
			{
				// Both checks run even when createLink is false, so a false result means the link
				// already exists or is not allowed.
				if (IsLinkExist(source, target, pou))
					return false;
				// Only the target is checked against the usage rule; the source is never checked
				// here.
				if (!UsageLinkRule(target))
					return false;

				var parent = pou.ConnectionsInstance;
				if (parent != null)
				{
					if (createLink)
						using (Transaction transaction = ItemInstance.ActionManager.CreateTransaction(string.Format(Resources.CreateIOLinkService_AddLink_Связать__0__с__1_, source.FullName, target.FullName)))
						{
							var item =
								ProjectInstance.ManagementService.AddLinkAsItemInstance(parent, SchemeTypes.Connection,
									SchemeLinks.InLink, SchemeLinks.OutLink, source,
									target);
							item.SetProperty(SchemeProperties.ConnectionModifier, modifier);
							transaction.Commit();
						}

					// True is returned when createLink is false, once the checks pass and a
					// connections container exists.
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Определяет запрет на вставку из буфера.
		/// </summary>
		/// <param name="snapshot">Вставляемый снэпшот.</param>
		/// <param name="parent">Родительский элемент.</param>
		public static bool CanInsertSnapshot(ItemSnapshot snapshot, ItemInstance parent)
		{
			var pou = parent.FindService<POUTypeService>(true);
			if (pou == null)
				return true;
			// The tail of a pasted OutLink must point to a variable inside the same POU that also
			// passes the usage rule. A link whose target id does not resolve is ignored.
			var targetLink =
				snapshot.Links.FirstOrDefault(
					linkSnapshot => linkSnapshot.LinkType == SchemeLinks.OutLink && linkSnapshot.InnerType == InnerLinkType.InnerToOuter);
			if (targetLink != null)
			{
				var targetVariable = parent.ProjectInstance.ItemById(targetLink.TargetId);
				if (targetVariable != null)
				{
					if (!pou.ItemInstance.IsChild(targetVariable))
						return false;
					if (!UsageLinkRule(targetVariable))
						return false;
				}
			}
			var sourceLink =
				snapshot.Links.FirstOrDefault(
					linkSnapshot => linkSnapshot.LinkType == SchemeLinks.InLink && linkSnapshot.InnerType == InnerLinkType.OuterToInner);
			if (sourceLink != null)
			{
				var sourceVariable = parent.ProjectInstance.ItemById(sourceLink.SourceId);
				// The head of the InLink is only checked for belonging to the POU.
				if (sourceVariable != null && !pou.ItemInstance.IsChild(sourceVariable))
					return false;
			}

			return true;
		}

		private static bool UsageLinkRule(ItemInstance input)
		{
			// An input named exactly "En" cannot be linked in LD programs, functions or function
			// blocks. This assumes the input always has a parent POU; a null parent would throw.
			if (input.DisplayName == "En")
			{
				var pou = input.FindParent(SchemeTypes.POUType);
				if (pou.ItemType == SchemeTypes.ProgramLD || pou.ItemType == SchemeTypes.FunctionLD || pou.ItemType == SchemeTypes.FunctionBlockLD)
					return false;
			}
			var container = input.FindParent(SchemeTypes.VarContainer);
			if (container == null)
				return true;
			// A variable inside a container may have at most one outgoing OutLink, so a second
			// incoming connection is refused.
			if (input.FollowLink(SchemeLinks.OutLink).Any())
				return false;
			return true;
		}

		private static bool IsLinkExist(ItemInstance source, ItemInstance target, POUTypeService serv)
		{
			if (serv.ConnectionsInstance == null)
				return false;

			foreach (var cnt in serv.ConnectionsInstance.UngroupedChilds)
			{
				// A connection counts as a duplicate when any link has this source and any link,
				// possibly another one, has this target.
				bool s = false, d = false;
				foreach (var link in cnt.Links)
				{
					if (link.Source == source)
						s = true;
					if (link.Target == target)
						d = true;
				}
				if (s && d)
					return true;
			}
			return false;
		}

		/// <summary>
		/// Реализует создание соединения со связями между
		/// значимым элементом и константой или другим значимым элементов в зависимости от типов функции и параметра.
		/// </summary>
		/// <param name="source">Объект источник связи.</param>
		/// <param name="target">Объект приемник связи.</param>
		/// <param name="createLink">Признак создания связи. True - связь нужно создать, False - удалить.</param>
		/// <returns>Признак успешности создания связи. True - связь создана, False - связь не создана.</returns>
		public override bool CreateLink(ItemInstance source, ItemInstance target, bool createLink, string modifier)
		{
			// Only the service's own item is refused as a source; a target equal to it passes this
			// check.
			if (source == ItemInstance)
				return false; // нельзя создать связь на самого себя
			// A ProgramID paired with a POU type or a POU declaration in an object is accepted in
			// either order and returns true with no link created here, so none of the rules below
			// apply to that pair.
			bool send = source.SubTypeName == @"ProgramID" && (target.ItemType.Is(SchemeTypes.POUType) || target.ItemType.Is(SchemeTypes.POUDeclarationInObject));
			if (!send)
				send = target.SubTypeName == @"ProgramID" && (source.ItemType.Is(SchemeTypes.POUType) || source.ItemType.Is(SchemeTypes.POUDeclarationInObject));
			if (send)
				return true; //The part connecting ProgramID's uses a type of transaction which have its own checks, so we don't need to make another

			if (!send)
			{
				var sourcePOU = source.FindParent(SchemeTypes.POUType);
				var targetPOU = target.FindParent(SchemeTypes.POUType);

				// Exactly one side lies inside a POU type; that side is the function block
				// parameter and the other side is a program-level item. A new parameter is
				// inserted to stand between them.
				if (sourcePOU != null && targetPOU == null ||
						sourcePOU == null && targetPOU != null)
				{
					var programPOU = (sourcePOU == null) ? source : target;
					var fbPOU = (sourcePOU == null) ? target : source;

					var fbPOUType = fbPOU.FindParent(SchemeTypes.POUType);
					var usageItem = fbPOU.FindParent(SchemeTypes.POUUsage);
					if (usageItem == null)
						return false;

					// The parameter's access type picks the insert command: only a command whose
					// item definition has a property value whose text equals this access type is
					// used. With none, nothing is linked.
					var innerAccess = fbPOU.GetPropertyValue<AccessTypes>(SchemeProperties.AccessType);
					var paramChildren = fbPOUType.GetService<POUTypeService>().ParametersInstance;

					var cmds = paramChildren.ManagementService.GetInsertbyConditionCommand(programPOU);
					var pcommand =
						cmds.Where(command => command.ItemDef != null && (command.ItemDef.Properties != null && command.ItemDef.Properties.Exists(
									def => def.Value.ToString() == innerAccess.ToString()))).FirstOrDefault();

					if (pcommand == null)
						return false;

					// With createLink false, the result only says whether a ReadValue link
					// definition allows the pair. Forward is used for Output and Backward
					// otherwise. A condition that gives null or false ends the search with false,
					// and the first definition with no conditions or a passing check gives true.
					if (!createLink)
					{
						var linksService = SchemeTypes.ProgramParam.GetServiceConfig<LinksManagementServiceConfig>(typeof(LinksManagementService));
						var defs = linksService.FindLinkDefs(SchemeLinks.ReadValue, programPOU.ItemType,
							innerAccess == AccessTypes.Output ? LinkDirection.Forward : LinkDirection.Backward);

						foreach (var def in defs)
						{
							if (def.Conditions != null)
							{
								var result = def.Conditions.CheckItem(fbPOU, programPOU);
								if (result == null)
									break;
								if (result == false)
									break;
							}

							return true;
						}
						return false;
					}

					pcommand.Source = new[] { programPOU };
					// The parameter is created before AddLink runs. AddLink can still return
					// false, for example when the link already exists, and the new parameter stays
					// in place.
					var newParam = ((IEnumerable<ItemInstance>)paramChildren.ManagementService.ExecuteCommand(pcommand.Command.CommandName, pcommand)).First();

					// An Output parameter feeds the new parameter; for any other access the new
					// parameter feeds the parameter.
					if (innerAccess == AccessTypes.Output)
						return AddLink(fbPOU, newParam, createLink, modifier);
					else
						return AddLink(newParam, fbPOU, createLink, modifier);
				}
				else
				{
					// Здесь переменные относятся к разным ПОУ. Они не могут быть объединены соединением
					if (sourcePOU != targetPOU)
						return false;
				}
			}

			// Оба параметра - переменные ПОУ. Ещё область видимости должна быть
			if (!source.ItemType.Is(SchemeTypes.Var) || !target.ItemType.Is(SchemeTypes.Var))
				return false;

			// поля структур обрабатываются как вход-выход родительской структуры
			var sourceAccess = source.GetPropertyValue<AccessTypes>(SchemeProperties.AccessType);
			var targetAccess = target.GetPropertyValue<AccessTypes>(SchemeProperties.AccessType);
			// A struct field takes its direction from its parent structure, so a field of an Input
			// structure is treated as Input.
			if (source.ItemType.Is(SchemeTypes.StructField))
				sourceAccess = source.Parent.GetPropertyValue<AccessTypes>(SchemeProperties.AccessType);
			if (target.ItemType.Is(SchemeTypes.StructField))
				targetAccess = target.Parent.GetPropertyValue<AccessTypes>(SchemeProperties.AccessType);

			// Walks up to the nearest variable container. Null means the item is a POU parameter,
			// not a local variable.
			var sourceContainer = source;
			while (sourceContainer != null && !sourceContainer.ItemType.Is(SchemeTypes.VarContainer))
				sourceContainer = sourceContainer.Parent;

			var targetContainer = target;
			while (targetContainer != null && !targetContainer.ItemType.Is(SchemeTypes.VarContainer))
				targetContainer = targetContainer.Parent;

			// Переменные без контейнера - параметры ПОУ

			if (sourceContainer == null && targetContainer == null)
			{
				// оба параметра ПОУ
				if (sourceAccess == AccessTypes.InOut && targetAccess == AccessTypes.InOut)
					return false; // нельзя создать связь tt = tt, нужна промежуточная переменная

				sourceContainer = source;
				while (sourceContainer != null && !sourceContainer.ItemType.Is(SchemeTypes.POUType))
					sourceContainer = sourceContainer.Parent;

				if (sourceContainer == null)
					return false; // невозможно

				targetContainer = target;
				while (targetContainer != null && !targetContainer.ItemType.Is(SchemeTypes.POUType))
					targetContainer = targetContainer.Parent;

				if (sourceContainer != targetContainer)
					return false; // невозможно

				// An Input or InOut source paired with an Output or InOut target makes the target
				// the link's source. Since InOut/InOut is refused above, the two blocks below
				// never both match.
				if (sourceAccess == AccessTypes.Input || sourceAccess == AccessTypes.InOut)
				{
					if (targetAccess == AccessTypes.Output || targetAccess == AccessTypes.InOut)
					{
						// создаём соединение между ними, target - источник
						// Обязательно в соединении сначала
						// крепим Target, то есть входную переменную! (зависит от сервиса задачи DoCheckCanLinkServer(...))
						foreach (var par in target.FindService<POUTypeService>(true).Parameters)
						{
							// Both parameters belong to one POU, so any connection already running
							// between a parameter and the other side blocks a second one.
							if (IsConnectionExists(par, source))
								return false; // создавать связь дважды нельзя
						}
						// AddLink's first argument becomes the connection's source, so this order
						// makes the target feed the source.
						return AddLink(source, target, createLink, modifier);
					}
				}

				if (sourceAccess == AccessTypes.Output || sourceAccess == AccessTypes.InOut)
				{
					if (targetAccess == AccessTypes.Input || targetAccess == AccessTypes.InOut)
					{
						// создаём соединение между ними, source - источник
						foreach (var par in source.FindService<POUTypeService>(true).Parameters)
						{
							if (IsConnectionExists(par, target))
								return false; // создавать связь дважды нельзя
						}
						return AddLink(target, source, createLink, modifier);
					}
				}
			}

			// Один из параметров относится к параметрам ПОУ. Это значит, что другой тоже относится к ПОУ (не к контейнеру).
			if (sourceContainer == null || targetContainer == null)
			{
				// один из параметров ПОУ
				if (sourceContainer == null)
				{
					sourceContainer = source;
					while (sourceContainer != null && !sourceContainer.ItemType.Is(SchemeTypes.POUType))
						sourceContainer = sourceContainer.Parent;

					if (sourceContainer == null)
						return false;

					// Here the source is a POU parameter and the target is a container variable.
					// The InOut cases come first because the Input/InOut branch below would
					// otherwise pick the direction for them.
					if (targetAccess == AccessTypes.InOut && sourceAccess == AccessTypes.Input) // tt = i
					{
						// target -> source
						return AddLink(source, target, createLink, modifier); // в данном случае this __must__ be target
					}
					if (targetAccess == AccessTypes.InOut && sourceAccess == AccessTypes.Output) // tt = q
					{
						// target <- source
						return AddLink(target, source, createLink, modifier); // this __must__ be source
					}
					if (targetAccess == AccessTypes.Input || targetAccess == AccessTypes.InOut)
					{
						return AddLink(source, target, createLink, modifier); // this __must__ be target
					}
					if (targetAccess == AccessTypes.Output) // i = q
					{
						return AddLink(target, source, createLink, modifier); // this __must__ be source
					}
				}

				// Reached both when only the target lacks a container and when the source branch
				// above matched no rule.
				if (targetContainer == null)
				{
					targetContainer = target;
					while (targetContainer != null && !targetContainer.ItemType.Is(SchemeTypes.POUType))
						targetContainer = targetContainer.Parent;

					if (targetContainer == null)
						return false;

					if (targetAccess == AccessTypes.InOut && sourceAccess == AccessTypes.Input) // tt = i
					{
						return AddLink(target, source, createLink, modifier);
					}

					if (targetAccess == AccessTypes.InOut && sourceAccess == AccessTypes.Output) // tt = q
					{
						return AddLink(source, target, createLink, modifier);
					}

					if (targetAccess == AccessTypes.Input || targetAccess == AccessTypes.InOut)
					{
						if (sourceAccess == AccessTypes.Output || sourceAccess == AccessTypes.InOut)
						{
							return AddLink(source, target, createLink, modifier);
						}
						else if (sourceAccess == AccessTypes.Input || sourceAccess == AccessTypes.InOut)
						{
							return AddLink(target, source, createLink, modifier);
						}
					}

					if (targetAccess == AccessTypes.Output || targetAccess == AccessTypes.InOut)
					{
						if (sourceAccess == AccessTypes.Output || sourceAccess == AccessTypes.InOut)
						{
							// forward is false, so the connection goes into the POU that holds the
							// first argument.
							return AddLink(source, target, createLink, modifier, false);
						}
						else if (sourceAccess == AccessTypes.Input || sourceAccess == AccessTypes.InOut)
						{
							return AddLink(target, source, createLink, modifier, false);
						}
					}
				}
			}
			else
			{
				// оба относятся к ПОУ
				// можно создавать соединение только в пределах одного ПОУ
				var parent = sourceContainer.FindParent(SchemeTypes.POUType);
				// Both lookups start from sourceContainer, so this only checks that the source
				// container sits in some POU; the target container's POU is not compared.
				if (parent == sourceContainer.FindParent(SchemeTypes.POUType) && parent != null)
				{
					// An InOut/InOut pair between container variables is allowed, unlike between
					// two POU parameters.
					if (sourceAccess == AccessTypes.InOut && targetAccess == AccessTypes.InOut)
					{
						return AddLink(source, target, createLink, modifier);
					}

					if (sourceAccess == AccessTypes.Input || sourceAccess == AccessTypes.InOut)
					{
						if (targetAccess == AccessTypes.Output || targetAccess == AccessTypes.InOut)
						{
							return AddLink(target, source, createLink, modifier);
						}
					}

					if (sourceAccess == AccessTypes.Output || sourceAccess == AccessTypes.InOut)
					{
						if (targetAccess == AccessTypes.Input || targetAccess == AccessTypes.InOut)
						{
							return AddLink(source, target, createLink, modifier);
						}
					}
				}
			}

			return false; // соединение не создаём
		}    //CreateLink

		private static bool IsConnectionExists(InstanceBase input, InstanceBase output)
		{
			var serv = input.FindService<POUTypeService>(true);
			if (serv == null || serv.ConnectionsInstance == null)
				return false;

			// Finds connections that end at input and also start from input. output is not used in
			// this check.
			var all = serv.ConnectionsInstance.UngroupedChilds.SelectMany(connection => connection.Links, (connection, link) => new { connection, link }).
				Where(c => c.link.LinkType == SchemeLinks.OutLink && c.link.Target == input).
					Select(v => v.connection);
			return
				all.Select(v => v.Links.Where(link => link.LinkType == SchemeLinks.InLink && link.Source == input))
					.Any(q2 => q2.Count() != 0);
		}

		/// <summary>
		/// Реализует проверку возможности создания связи между объектами.
		/// </summary>
		/// <param name="source">Исходный объект.</param>
		/// <param name="target">Целевой объект.</param>
		public static bool CanCreateReadValueLink(ItemInstance source, ItemInstance target)
		{
			// Проверем на содержание подданного хоста Function или FunctionBlock
			var sourcePOU = source.FindParent(SchemeTypes.POUType);
			var targetPOU = target.FindParent(SchemeTypes.POUType);
			// Items inside a function or function block type can never take part in a ReadValue
			// link.
			if (sourcePOU != null && ItemTypeChecker.IsFBTypeOrFunction(sourcePOU))
				return false;
			if (targetPOU != null && ItemTypeChecker.IsFBTypeOrFunction(targetPOU))
				return false;

			// Исключаем переменную с контейнера объекта
			var container = source.FindParent(CommonItems.ExternalOrProjectLibrary);
			var container1 = target.FindParent(CommonItems.ExternalOrProjectLibrary);
			if (container != container1)
				return false;

			if (container != null)
			{
				// Inside a library, both items must sit under the same outermost object or tag.
				// Being in the same library alone is not enough.
				var objectType = source.ParentsList.LastOrDefault(p => p.ItemType.Is(SchemeTypes.ObjectOrTagBase));
				var objectType1 = target.ParentsList.LastOrDefault(p => p.ItemType.Is(SchemeTypes.ObjectOrTagBase));
				if (objectType == null || objectType != objectType1)
					return false;
			}

			return true;
		}

		public override void Dispose()
		{
			base.Dispose();
			// Detaches the handler that OnInstanceAttached added, so the item stops holding this
			// service through the event.
			ItemInstance.ItemPropertyChanged -= ItemInstance_ItemPropertyChanged;
		}
	}
}
