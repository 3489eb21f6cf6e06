/*
 * Keeps an LD contact or coil bound to variables of its enclosing POU program. It offers the
 * choices for the input pin, output pin and parameters, and builds the displayed reference name.
 * The POU service is found lazily and cached. Its property changes and the access-type changes of
 * its parameters trigger deferred refreshes of the choice lists and the Ref property. A change of
 * access type can also remove references to the changed variable.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.Services;
using AlvaVio.Framework.Core.Services.Project;
using SelbeLia.Scheme.Common;
using SelbeLia.Types;

namespace SelbeLia.Scheme.Services
{
	/// <summary>
	/// Сервис привязки переменной к контакту/катушке LD.
	/// Перехватывает и обрабатывает Drop и DragOver с проверкой правил привязки.
	/// </summary>
	[DisplayName("Сервис привязки переменной к контакту/катушке LD")]
	[Description("Перехватывает и обрабатывает Drop и DragOver с проверкой правил привязки")]
	[Browsable(false)]
	[ServiceDefinition(typeof(ContactCoilServiceConfig))]
	public class ContactCoilService : RefService
	{
		// Текущая программа на LD в дереве проекта
		private POUTypeService pouServ;
		/// <summary>
		/// Finds and caches the POU service on first use and subscribes to its events. While none
		/// is found, the lookup is retried on every access.
		/// </summary>
		private POUTypeService POUServ
		{
			get
			{
				if (pouServ == null)
				{
					pouServ = ItemInstance.FindService<POUTypeService>(true);
					if (pouServ != null)
					{
						// The handler is removed before it is added, so a repeated lookup never
						// leaves two subscriptions.
						pouServ.PropertyChanged -= PouServ_PropertyChanged;
						pouServ.PropertyChanged += PouServ_PropertyChanged;
						if (pouServ.ParametersInstance != null)
						{
							pouServ.ParametersInstance.ChildItemPropertyChanged -= ParametersInstance_ChildItemPropertyChanged;
							pouServ.ParametersInstance.ChildItemPropertyChanged += ParametersInstance_ChildItemPropertyChanged;
						}
					}
				}
				return pouServ;
			}
		}

		/// <summary>
		/// A change of Inputs or Outputs refreshes that list plus Parameters. A change of
		/// Declarations refreshes all three lists, because the input and output choices also
		/// include declarations.
		/// </summary>
		private void PouServ_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e?.PropertyName == "Inputs")
			{
				ResetInputs();
				ResetParams();
			}
			else
			if (e?.PropertyName == "Outputs")
			{
				ResetOutputs();
				ResetParams();
			}
			else
			if (e?.PropertyName == "Declarations")
			{
				ResetInputs();
				ResetOutputs();
				ResetParams();
			}
		}

		/// <summary>
		/// The variable's name is prefixed with its owner when the owner is not this item's own
		/// program. For example, Ref "Start" under usage "Motor1" gives "Motor1.Start". A variable
		/// of the same POU type keeps the bare "Start".
		/// </summary>
		protected override string GetRefName()
		{
			if (Ref == null)
				return "";
			var refName = Ref.DisplayName;

			var thisPOUTypeInstance = ItemInstance.FindParent(SchemeTypes.POUType, false);

			var parentUsage = Ref.FindParent(SchemeTypes.POUUsage, false);
			if (parentUsage != null)
				refName = parentUsage.DisplayName + "." + refName;
			else
			{
				var parentPOUTypeInstance = Ref.FindParent(SchemeTypes.POUType, false);
				
				// No prefix is added when this item has no POU type of its own.
				if (parentPOUTypeInstance != null && thisPOUTypeInstance != parentPOUTypeInstance 
					&& thisPOUTypeInstance != null)
					refName = parentPOUTypeInstance.DisplayName + "." + refName;
			}

			return refName;
				
		}

		/// <summary>
		/// сигнал на пересчёт вариантов выбора дискретной переменной
		/// </summary>
		private void ResetInputs()
		{
			// The refresh is deferred through LazyInvoke instead of running inside the event that
			// triggered it.
			var uiServ = ItemInstance.ProjectInstance.GetService<IUIService>();
			uiServ.LazyInvoke(ResetInputsInternal);
		}

		private void ResetInputsInternal()
		{

			NotifyPropertyChanged("Inputs");
			// Ref is announced twice, first with nullref set and then with it cleared. Listeners
			// therefore re-read Ref in both states after the choice list has changed.
			nullref = true;
			NotifyPropertyChanged("Ref");
			nullref = false;
			NotifyPropertyChanged("Ref");
		}

		/// <summary>
		/// сигнал на пересчёт вариантов выбора дискретной переменной
		/// </summary>
		private void ResetOutputs()
		{
			var uiServ = ItemInstance.ProjectInstance.GetService<IUIService>();
			uiServ.LazyInvoke(ResetOutputsInternal);
		}

		private void ResetOutputsInternal()
		{

			NotifyPropertyChanged("Outputs");
			nullref = true;
			NotifyPropertyChanged("Ref");
			nullref = false;
			NotifyPropertyChanged("Ref");
		}

		/// <summary>
		/// сигнал на пересчёт переменных-параметров контакта
		/// </summary>
		private void ResetParams()
		{
			var uiServ = ItemInstance.ProjectInstance.GetService<IUIService>();
			uiServ.LazyInvoke(ResetParamsInternal);
		}

		private void ResetParamsInternal()
		{

			NotifyPropertyChanged("Parameters");
			nullref = true;
			NotifyPropertyChanged("Ref");
			nullref = false;
			NotifyPropertyChanged("Ref");
		}

		/// <summary>
		/// Возможные переменные в входном пине контакта
		/// </summary>
		public IEnumerable<ItemInstance> Inputs => GetInputs();

		/// <summary>
		/// Возможные переменные-параметры
		/// </summary>
		public IEnumerable<ItemInstance> Parameters => GetParameters();

		/// <summary>
		/// Unlike GetInputs and GetOutputs, this returns an empty collection rather than null when
		/// no POU service exists. It takes inputs, outputs and declarations without any access-type
		/// filter.
		/// </summary>
		private IEnumerable<ItemInstance> GetParameters()
		{
			ItemInstanceCollection coll = new ItemInstanceCollection();
			if (POUServ != null)
			{
				coll.AddRange(POUServ.Inputs);
				coll.AddRange(POUServ.Outputs);
				coll.AddRange(POUServ.Declarations);
				
				// NullInstance at index 0 lets the user pick "no variable".
				coll.Insert(0, NullInstance);
			}

			return coll;
		}

		private IEnumerable<ItemInstance> GetInputs()
		{
			if (POUServ == null)
				return null;

			// Only live variables whose access type is Input or InOut qualify. An Output-only
			// variable is left out.
			var coll = POUServ.Inputs.Where(c => !c.Disposed && (c.GetPropertyValue<AccessTypes>(SchemeProperties.AccessType) == SelbeLia.Types.AccessTypes.Input || 
			                                                        c.GetPropertyValue<AccessTypes>(SchemeProperties.AccessType) == SelbeLia.Types.AccessTypes.InOut)).ToList();
			
			// добавляем в коллекцию все переменные, кроме переменных с типом "declaration"
			coll.AddRange(POUServ.Declarations.Where(c=>!c.ItemType.Is(SchemeTypes.POUDeclaration)));
			
			coll.Insert(0, NullInstance);
			return coll;
		}
		
		/// <summary>
		/// Возможные переменные в выходном пине контакта
		/// </summary>
		public IEnumerable<ItemInstance> Outputs => GetOutputs();

		private IEnumerable<ItemInstance> GetOutputs()
		{
			if (POUServ == null)
				return null;

			// Mirror of GetInputs: only live variables with access type Output or InOut qualify.
			var coll = POUServ.Outputs.Where(c => !c.Disposed && (c.GetPropertyValue<AccessTypes>(SchemeProperties.AccessType) == SelbeLia.Types.AccessTypes.Output ||
			                                                         c.GetPropertyValue<AccessTypes>(SchemeProperties.AccessType) == SelbeLia.Types.AccessTypes.InOut)).ToList();
			
			// добавляем в коллекцию все переменные, кроме переменных с типом "declaration"
			coll.AddRange(POUServ.Declarations.Where(c=>!c.ItemType.Is(SchemeTypes.POUDeclaration)));
			
			coll.Insert(0, NullInstance);
			return coll;
		}

		/// <summary>
		/// перехватываем события при смене прав доступа
		/// </summary>
		/// <param name="sender">текущая программа на LD (элемент дерева проекта)</param>
		/// <param name="e">произошедшее событие</param>
		private void ParametersInstance_ChildItemPropertyChanged(ItemInstance sender, NotifyItemPropertyChangedEventEventArgs e)
		{
			// Only changes of access type matter here. All three lists are refreshed before the
			// references are checked.
			if (e.PropertyType == SchemeProperties.AccessType)
			{
				// права доступа к переменной программы-LD изменились...

				// сигнал на пересчёт переменных, которые можно 
				// привязать к контакту или катушке
				ResetInputs();
				ResetOutputs();
				ResetParams();
				SourceItemPropertyChanged(sender, e);
			}
		}

		/// <summary>
		/// References to the changed variable are kept only when a contact's variable becomes Input
		/// or InOut, or a coil's becomes Output or InOut. For example, a coil whose variable
		/// becomes Input gets needDelete false, so RemoveAllRefs runs.
		/// </summary>
		protected void SourceItemPropertyChanged(ItemInstance sender, NotifyItemPropertyChangedEventEventArgs e)
		{
			if (e.PropertyType == SchemeProperties.AccessType)
			{
				bool needDelete = false;
				AccessTypes a = (AccessTypes)e.NewValue;
				if (a == SelbeLia.Types.AccessTypes.Input || a == SelbeLia.Types.AccessTypes.InOut)
				{
					if (ItemInstance.ItemType.Is(SchemeTypes.Contact))
						needDelete = true;
				}

				if ((a == SelbeLia.Types.AccessTypes.Output || a == SelbeLia.Types.AccessTypes.InOut))
				{
					if (ItemInstance.ItemType.Is(SchemeTypes.Coil))
						needDelete = true;
				}

				if (!needDelete)

					RemoveAllRefs(e.Item);
			}
		}

		/// <summary>
		/// Detaches from the cached POU service so it no longer calls into a disposed service.
		/// Clearing the field makes a later POUServ access look the service up again.
		/// </summary>
		public override void Dispose()
		{
			base.Dispose();
			if (pouServ != null)
			{
				pouServ.PropertyChanged -= PouServ_PropertyChanged;
				if (pouServ.ParametersInstance != null)
				{
					pouServ.ParametersInstance.ChildItemPropertyChanged -= ParametersInstance_ChildItemPropertyChanged;
				}

				pouServ = null;
			}
		}
	}
}
