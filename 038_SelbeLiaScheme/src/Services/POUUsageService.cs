using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.DataModel;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.Services;
using AlvaVio.Framework.Core.Services.Project;
using AlvaVio.Framework.Core.Services.Store;
using AlvaVio.Library;
using AlvaVio.Library.Linq;
using SelbeLia.Scheme.Common;
using SelbeLia.Scheme.Services.CompileService;
using SelbeLia.Scheme.Services.ValueType;
using TranslatorST;
using TranslatorST.DataTypes;
using TranslatorST.FunctionBlocks;

namespace SelbeLia.Scheme.Services
{
	/// <summary>
	/// Сервис использования POU
	/// </summary>
	[DisplayName(@"Сервис использования POU")]
	[ServiceDefinition(typeof(POUUsageServiceConfig))]
	public class POUUsageService : BasePOUService
	{
		/// <summary>
		/// Weight this service uses for the extended display name. It overrides a value only when
		/// the one already set weighs no more than this.
		/// </summary>
		private const int ValueWeight = 200;

		private ItemInstanceCollection _iOinLinks;
		private ItemInstanceCollection _iOoutLinks;

		private SelectionService _selectionService;

		#region
		/// <summary>
		/// ctor
		/// </summary>
		public POUUsageService()
		{
			_includeInputOutputs = false;
		}

		/// <summary>
		/// Получает тип перегруженного POU в зависимости от подключенных объектов
		/// </summary>
		/// <param name="pous"></param>
		/// <param name="castdict"></param>
		/// <param name="typesdict"></param>
		/// <returns></returns>
		public string GetOverloadType(ref List<ItemInstance> pous, out Dictionary<ItemInstance, string> castdict, out Dictionary<ItemInstance, IType> typesdict)
		{
			var ilist = new List<Object>();
			var inputs = new List<ItemInstance>();

			typesdict = new Dictionary<ItemInstance, IType>();

			foreach (var ioi in Parameters)
			{
				// Enable, enable-out and result pins take no part in choosing the overload, so
				// they are skipped by reference name or by display name.
				if (ioi.RefName == "En" || ioi.DisplayName.ToUpper() == "EN" ||
					ioi.RefName == "EnO" || ioi.DisplayName.ToUpper() == "ENO" ||
					ioi.RefName == "Result" || ioi.DisplayName.ToUpper() == "Q")
					continue;

				var ioicons = new List<ItemInstance>();
				var ioicon = CompilePOUHlp.FindConnectedOut(ioi);
				if (ioicon != null)
					ioicons.Add(ioicon);
				ioicons.AddRange(CompilePOUHlp.FindConnectedIn(ioi));

				foreach (var ioicon2 in ioicons)
				{
					if (ioicon2 == null)
						continue;
					IType itype = null;
					var ivalue = ioicon2.GetService<ValueTypeService>().ValueTypeStringST;
					if (!ivalue.Contains("ANY"))
					{
						// проверяем, что у нас не массив
						if (ivalue.StartsWith("ARRAY"))
						{
							// вырезаем тип из массива
							var st = ivalue.IndexOf(" OF ");
							if (st != -1)
								ivalue = ivalue.Substring(st + 4, ivalue.Length - st - 4);
						}

						// просто берем тип
						itype = ElementaryType.GetITypeByName(ivalue);
					}
					else	// если элементарные типы еще не получились, то, вероятно, здесь используется нечно перегруженное
					{

						// This instance is put into pous before recursing into a connected
						// overloaded POU, so a chain of POUs that loops back is cut off instead of
						// recursing forever. It is taken out again after the lookup.
						pous.Add(ItemInstance);
						// попробуем найти POU, которому принадлежит данный IO
						var ownerUsage = ioicon2.FindParent(SchemeTypes.POUUsage, false);
						if (pous.Contains(ownerUsage))
						{
							pous.Remove(ItemInstance);
							continue;
						}

						if (ownerUsage != null)
						{
							// получаем его сервис
							var ownerService = ownerUsage.GetService<POUUsageService>();
							if (ownerService != null)
							{
								// получаем его переопределяющий тип
								Dictionary<ItemInstance, string> castd;
								var typesd = new Dictionary<ItemInstance, IType>();
								itype = ElementaryType.GetITypeByName(ownerService.GetOverloadType(ref pous, out castd, out typesd));
							}
						}
						pous.Remove(ItemInstance);
					}
					// если мы нашли тип, запоминаем его для переопределения
					if (itype != null)
					{
						// ilist, inputs and typesdict are filled in step with each other. Index i
						// in iarrfunc, castdict and the later ElementAt(i) pass relies on that
						// shared order.
						typesdict.Add(ioi, itype);
						ilist.Add(itype);
						inputs.Add(ioi);
						break;
					}
				}

				// если мы не нашли ни одного подключения, то замещаем тем типом, который был в IO
				if (ioicons.Count == 0)
				{
					// сохраняем тип IO
					var istr = ioi.GetService<ValueTypeService>().GetValueString(true);

					if (!string.IsNullOrEmpty(istr))
					{
						// A null placeholder keeps typesdict aligned with ilist. It is replaced
						// later by ilist[i] as IType, which stays null here because the entry is a
						// string.
						typesdict.Add(ioi, null);
						ilist.Add(istr);
						inputs.Add(ioi);
					}
				}
			}

			IFunction isf;
			DataType idr1;
			List<IFunction> iarrfunc;

			// получаем функцию с перегрузкой
			OverLoadedStandartFunction.CheckOverride(POUType.DisplayName, ilist, out isf, out idr1, out iarrfunc);

			castdict = new Dictionary<ItemInstance, string>();

			// проходим по функциям, необходимым для создания перегрузки
			if (iarrfunc != null)
			{
				for (var i = 0; i < iarrfunc.Count; i++)
				{
					if (iarrfunc[i] != null)
						castdict.Add(inputs[i], iarrfunc[i].Name);
				}
			}

			// замещаем типы на ITypes
			for (var i = 0; i < ilist.Count; i++)
			{
				// Relies on the dictionary enumerating entries in insertion order, which holds
				// here because entries are only added and never removed.
				var x = typesdict.ElementAt(i);
				typesdict[x.Key] = ilist[i] as IType;
			}

			// если мы ничего не смогли найти, возвращаем null
			if (idr1 == null)
				return null;

			return idr1.Name;
		}

		/// <summary>
		/// Данное событие перегружается для того, чтобы произвести расчет подключенных IO, после того, как сервис будет удален
		/// </summary>
		/// <param name="e"></param>
		protected override void OnInternalDelete(NotifyItemLinkChangedEventEventArgs e)
		{
			// данное действие должно быть определено до удаления сервиса
			base.OnInternalDelete(e);

			// Taken as an array because deleting a link changes the Links collections being
			// enumerated.
			var list = GetAllConnections(this).ToArray();

			// удаляем только те соединения, которые ранее не были удалены
			foreach (var link in list.Where(link => !e.IsRecordedActionInScope(link)))
				link.ManagementService.Delete();
		}

		/// <summary>
		/// POU Declaration
		/// </summary>
		public ItemInstance POUDeclaration
		{
			get
			{
				// Only the first Reference link is used. A disposed target is treated as absent.
				var environmentValue = ItemInstance.FollowLink(CommonLinks.Reference).FirstOrDefault();
				if (environmentValue != null && environmentValue.Disposed)
					return null;
				return environmentValue;
			}
		}

		/// <summary>
		/// POU Type
		/// </summary>
		public ItemInstance POUType
		{
			get
			{
				var environmentValue = POUDeclaration;
				if (environmentValue != null && !environmentValue.Disposed)
				{
					// The declaration may itself be the POU type. Otherwise one more Reference hop
					// leads from the declaration to its type.
					if (environmentValue.ItemType.Is(SchemeTypes.POUType))
						return environmentValue;
					environmentValue = environmentValue.FollowLink(CommonLinks.Reference).FirstOrDefault();
					if (environmentValue != null && environmentValue.Disposed)
						return null;
					return environmentValue;
				}
				return null;
			}
		}

		/// <summary>
		/// функция ли это
		///  <paramref name="checkWrap"/>учитывать обертку?
		/// </summary>
		/// <returns></returns>
		public bool IsFunction(bool checkWrap = false)
		{
			return ItemTypeChecker.IsFunction(POUType, checkWrap);
		}
		/// <summary>
		/// программа ли это?
		/// </summary>
		/// <returns></returns>
		public bool IsProgram()
		{
			return ItemTypeChecker.IsProgram(POUType);
		}
		/// <summary>
		/// Функциональный блок ли это?
		/// </summary>
		/// <returns></returns>
		public bool IsFB()
		{
			return ItemTypeChecker.IsFB(POUType);
		}
		#endregion

		/// <summary>
		/// видимые входные параметры
		/// </summary>
		public IEnumerable<ItemInstance> VisibleInputs
		{
			get { return GetVisibleInputsIOs(Inputs); }
		}

		/// <summary>
		/// видимые выходные параметры
		/// </summary>
		public IEnumerable<ItemInstance> VisibleOutputs
		{
			get { return GetVisibleInputsIOs(Outputs); }
		}

		/// <summary>
		/// видимые входные выходные параметры
		/// </summary>
		public IEnumerable<ItemInstance> VisibleInputOutputs
		{
			get { return GetVisibleInputsIOs(InputOutputs); }
		}

		/// <summary>
		/// Получает входные/выходные параметры
		/// </summary>
		/// <returns></returns>
		protected override IEnumerable<ItemInstance> GetInputOutputs()
		{
			var colres = base.GetInputOutputs();
			return colres;
		}

		/// <summary>
		/// Получает выходные параметры
		/// </summary>
		/// <returns></returns>
		protected override IEnumerable<ItemInstance> GetOutputs()
		{
			var iocol = base.GetOutputs().ToList();

			var ipoudeclaration = POUType;
			if (ipoudeclaration == null)
				return iocol;

			var pstype = ipoudeclaration.GetService<POUTypeService>();
			if (pstype == null)
				return iocol;

			var posterity = 0;
			foreach (var t in iocol)
			{
				ExternFields(iocol, t, ref posterity);
				posterity++;
			}
			return iocol;
		}

		/// <summary>
		/// Получает входные параметры
		/// </summary>
		/// <returns></returns>
		protected override IEnumerable<ItemInstance> GetInputs()
		{
			var iocol = base.GetInputs().ToList();

			var ipoudeclaration = POUType;
			if (ipoudeclaration == null)
				return iocol;

			var pstype = ipoudeclaration.GetService<POUTypeService>();
			if (pstype == null)
				return iocol;

			var i = 1;
			foreach (var t in iocol)
			{
				ExternFields(iocol, t, ref i);
				i++;
			}
			return iocol;
		}

		private static void ExternFields(List<ItemInstance> col, ItemInstance inst, ref int pos)
		{
			// ищем совпадения инстансов в коллекции
			var compare = col.FirstOrDefault(c => c.DisplayName == inst.DisplayName);

			// выходим, если не было найдено совпадений
			if (compare == null)
				return;

			var hasType = inst.FollowLink(SchemeLinks.LinkHasType).FirstOrDefault();
			// Only struct-typed parameters are walked into. The walk stops as soon as the matched
			// instance has fewer children than inst.
			if (hasType != null && hasType.ItemType.Is(SchemeTypes.Struct))
			{
				var instCol = inst.UngroupedChilds;
				var compCol = compare.UngroupedChilds;

				// пробегаем дочерние структуры
				for (var j = 0; j < instCol.Count; j++)
				{
					var cinst = instCol[j];

					if (compCol.Count <= j)
						return;

					ExternFields(col, cinst, ref pos);
				}
			}
		}

		/// <summary>
		/// Получает видимые входы
		/// </summary>
		/// <param name="collection"></param>
		/// <returns></returns>
		private IEnumerable<ItemInstance> GetVisibleInputsIOs(IEnumerable<ItemInstance> collection)
		{
			// наш инстанс исключение
			var toret = collection;

			// When the ShowOnlyConnected property is off, every parameter is visible.
			var showConnected = ItemInstance.GetPropertyValue<bool>("SelbeLia.Program.ShowOnlyConnected");
			if (!showConnected)
				return toret;

			// Only parameters that have at least one in or out link are kept.
			return collection.SelectMany(inop => inop.Links, (inop, link) => new { inop, link })
								  .Where(c => c.link.LinkType == SchemeLinks.InLink || c.link.LinkType == SchemeLinks.OutLink)
								  .Select(c => c.inop)
								  .Distinct();
		}

		/// <summary>
		/// прицепились
		/// </summary>
		protected override void OnInstanceAttached()
		{
			base.OnInstanceAttached();

			// Every handler added here is removed in Dispose. Both lists must be kept in step so
			// that no handler outlives the service.
			ItemInstance.PropertyRequested += ItemInstance_PropertyRequested;
			ItemInstance.ItemPropertyChanged += ItemInstance_ItemPropertyChanged;
			ItemInstance.ChildItemLinkChanged += ItemInstance_ChildItemLinkChanged;
			ItemInstance.ItemChanged += ItemInstance_ItemChanged;
			ItemInstance.ChildItemPropertyChanged += ItemInstance_ChildItemPropertyChanged;
		}

		private void ItemInstance_ChildItemPropertyChanged(ItemInstance sender, NotifyItemPropertyChangedEventEventArgs e)
		{
			if (e.Item != null && e.Item.Parent == ParametersInstance)
			{
				UpdateVisibleIOs();
			}
		}

		private void ItemInstance_ItemChanged(ItemInstance sender, NotifyItemChangedEventEventArgs e)
		{
			if (e.Action == NotifyItemChangedAction.Delete)
			{
				var declare = POUDeclaration;
				var pou = ItemInstance.FindParent(SchemeTypes.POUType);
				// A declaration is removed together with this usage only when it lies inside the
				// same POU type, this usage is its only referrer, it is not already part of the
				// current recorded action, and it is not being deleted already.
				if (declare != null && declare.ItemType.Is(SchemeTypes.POUDeclaration) && pou != null)
				{
					if (declare.FindParent(SchemeTypes.POUType) == pou)
					{
						var parents = declare.FollowLink(CommonLinks.Reference, LinkDirection.Backward).ToArray();
						if (parents.Length == 1 && parents.FirstOrDefault() == ItemInstance && !e.IsRecordedActionInScope(declare))
						{
							var polservice = declare.GetService<POUDeclarationService>();
							if (polservice != null)
							{
								if (!declare.DeletingItem)
									declare.ManagementService.Delete();
							}
						}
					}
				}
			}
		}

		private void ItemInstance_ChildItemLinkChanged(ItemInstance sender, NotifyItemLinkChangedEventEventArgs e)
		{
			// Reference links from a child to a program parameter are refused.
			if (e.Action == NotifyItemLinkChangedAction.AddLink
				&& e.LinkType == CommonLinks.Reference
				&& e.Item.ItemType == SchemeTypes.ProgramParam)
			{
				e.Cancel = true;
			}
		}

		protected override void ItemInstance_ItemLinkChanged(ItemInstance sender, NotifyItemLinkChangedEventEventArgs e)
		{
			base.ItemInstance_ItemLinkChanged(sender, e);
			UpdateVisibleIOs();
		}

		/// <summary>
		/// Внутреннее обновление видимых IO
		/// </summary>
		protected override void InternalUpdateVisibleIOs()
		{
			// No notifications are sent once the instance is disposed.
			if (ItemInstance.Disposed)
				return;
			NotifyPropertyChanged("VisibleInputOutputs");
			NotifyPropertyChanged("VisibleInputs");
			NotifyPropertyChanged("VisibleOutputs");
			base.InternalUpdateVisibleIOs();
		}
		/// <summary>
		/// все соединения, связаные с данным сервисом
		/// </summary>
		/// <param name="serv"></param>
		/// <returns></returns>
		public static IEnumerable<ItemInstance> GetAllConnections(BasePOUService serv)
		{
			// Out links contribute their source and in links their target. Union removes
			// duplicates, so a connection reached from two parameters appears once.
			var out1 = serv.Parameters.SelectMany(io => io.Links, (io, link) => new { io, link })
									 .Where(c => c.link.LinkType == SchemeLinks.OutLink)
									 .Select(c => c.link.Source);

			var out2 = serv.Parameters.SelectMany(io => io.Links, (io, link) => new { io, link })
									 .Where(c => c.link.LinkType == SchemeLinks.InLink)
									 .Select(c => c.link.Target);

			return out1.Union(out2);
		}
		/// <summary>
		/// все соединения, связаные с данной переменной
		/// </summary>
		/// <param name="var"></param>
		/// <returns></returns>
		public static IEnumerable<ItemInstance> GetAllConnections(ItemInstance var)
		{
			// The same rule as the overload above, applied to a single variable.
			var out1 = var.Links.Where(link => link.LinkType == SchemeLinks.OutLink).Select(link => link.Source);
			var out2 = var.Links.Where(link => link.LinkType == SchemeLinks.InLink).Select(link => link.Target);

			return out1.Union(out2);
		}

		/// <summary>
		/// Сервис выделения
		/// </summary>
		private SelectionService SelectionService
		{
			get
			{
				// Resolved from the project on first use and cached after that.
				if (_selectionService == null)
					_selectionService = ItemInstance.ProjectInstance.GetService<SelectionService>();

				return _selectionService;
			}
		}

		private void ItemInstance_ItemPropertyChanged(ItemInstance sender, NotifyItemPropertyChangedEventEventArgs e)
		{
			if (e.PropertyType == null || e.PropertyType.TypeName == "SelbeLia.Program.ShowOnlyConnected")
				UpdateVisibleIOs();

			// A null property type means any property may have changed. Moving one block can shift
			// the execution index of every sibling, so all of them are notified, not only this
			// one.
			if (e.PropertyType == null || e.PropertyType.TypeName == "Designer.Layout.Y" ||
				e.PropertyType.TypeName == "Designer.Layout.X")
			{
				var pstype = ItemInstance.UngroupedParent;
				if (pstype != null)
				{
					var childs = pstype.UngroupedChilds;
					foreach (var ch in childs)
					{
						var un = ch.GetService<POUUsageService>();
						if (un != null)
							un.NotifyPropertyChanged("ExecuteIndex");
					}
				}
			}
		}

		private void ItemInstance_PropertyRequested(ItemInstance sender, PropertyRequestedEventArgs e)
		{
			if (e.PropertyDefAttribute != PropertyDefAttribute.Value) return;

			// Only Get requests are answered, and only when no heavier value is already set. A
			// link to a POU type shows its name in square brackets; other targets show their own
			// extended name.
			if (e.PropertyType == CommonProperties.ExtendedDisplayName && e.ValueWeight <= ValueWeight)
			{
				var ios = e.Item.FollowLink(CommonLinks.Reference).FirstOrDefault();
				if (ios != null)
				{
					if (ios.ItemType.Is(SchemeTypes.POUType))
					{
						e.SetValue("[" + ios.DisplayName + "]", ValueWeight, e.Item, null, null, false);
						return;
					}
					e.SetValue(ios.ExtendedDisplayName, ValueWeight, e.Item, null, null, false);
				}
			}
		}

		protected override void OnChildItemLinkChanged(ItemInstance sender, NotifyItemLinkChangedEventEventArgs e)
		{
			base.OnChildItemLinkChanged(sender, e);
			// на случай, если были удалены входные или выходные параметы, изменим их в связи
			if (e.LinkType == SchemeLinks.InLink)
				ResetIOinLinks();
			if (e.LinkType == SchemeLinks.OutLink)
				ResetIOoutLinks();

			// Connect events and in/out link changes do not refresh visible IOs here. Other
			// disconnects and changes do.
			if (e.Action != NotifyItemLinkChangedAction.AddLink &&
				e.LinkType != SchemeLinks.InLink && e.LinkType != SchemeLinks.OutLink)
				UpdateVisibleIOs();

			// перенесем данное событие в данный класс, т.к. сервис в случае неиспользования может не иметь возможности
			// логичнее, если удаление произойдет в случае, если удаляется уже последнее присоединение
			if (e.LinkType == CommonLinks.Own && e.Item.ItemType.Is(SchemeTypes.Var) && e.Action == NotifyItemLinkChangedAction.RemovedLink)
			{
				var list = GetAllConnections(e.Item).ToArray();

				// удаляем только те соединения, которые ранее не были удалены
				foreach (var link in list.Where(link => !e.IsRecordedActionInScope(link)))
					link.ManagementService.Delete();
			}

			NotifyPropertyChanged("VisibleInputOutputs");
			NotifyPropertyChanged("VisibleInputs");
			NotifyPropertyChanged("VisibleOutputs");
		}

		/// <summary>
		/// Входы/выходы, подключаемые к данному instance
		/// </summary>
		public ItemInstanceCollection LinkedInIO
		{
			get
			{
				// Built lazily and kept until ResetIOinLinks clears it after an in-link change.
				if (_iOinLinks == null)
				{
					_iOinLinks = new ItemInstanceCollection();
					foreach (var ioinst in POUTypeService.GetConnectedSources(ItemInstance))
						_iOinLinks.Add(ioinst);
				}
				return _iOinLinks;
			}
		}

		/// <summary>
		/// Входы/выходы, подключаемые к данному instance
		/// </summary>
		public ItemInstanceCollection LinkedOutIO
		{
			get
			{
				// Built lazily and kept until ResetIOoutLinks clears it after an out-link change.
				if (_iOoutLinks == null)
				{
					_iOoutLinks = new ItemInstanceCollection();
					foreach (var ioinst in POUTypeService.GetConnectedTargets(ItemInstance))
						_iOoutLinks.Add(ioinst);
				}
				return _iOoutLinks;
			}
		}

		private void ResetIOinLinks()
		{
			_iOinLinks = null;
			NotifyPropertyChanged("LinkedInIO");
		}

		private void ResetIOoutLinks()
		{
			_iOoutLinks = null;
			NotifyPropertyChanged("LinkedOutIO");
		}

		/// <summary>
		/// Порядок выполнения
		/// </summary>
		public int ExecuteIndex
		{
			get
			{
				// по X и по Y отсортируем
				var orderedSiblings = ItemInstance.UngroupedParent.UngroupedChilds.OrderBy(c => c.GetPropertyValue<double>("Designer.Layout.Y")).OrderBy(c => c.GetPropertyValue<double>("Designer.Layout.X"));

				// Returns -1 if this instance is not among the parent's ungrouped children.
				return orderedSiblings.IndexOf(ItemInstance);
			}
		}

		public override void Dispose()
		{
			base.Dispose();

			ItemInstance.PropertyRequested -= ItemInstance_PropertyRequested;
			ItemInstance.ItemPropertyChanged -= ItemInstance_ItemPropertyChanged;
			ItemInstance.ChildItemLinkChanged -= ItemInstance_ChildItemLinkChanged;
			ItemInstance.ItemChanged -= ItemInstance_ItemChanged;
			ItemInstance.ChildItemPropertyChanged -= ItemInstance_ChildItemPropertyChanged;
		}
	}
}
