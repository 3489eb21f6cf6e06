/*
 * A module instance whose pins come from a SimpleModuleType: PinCount pins with IDs 1 to PinCount,
 * plus a Boolean fault pin with ID 1000. Each pin's kind and value type start from the type. A
 * module-wide scale can override them, then a per-pin scale, and when UseFloatParams is on, analog
 * pins become float. Setting the module scale, a pin scale or UseFloatParams asks the host to
 * recreate the pin map. The class also decides which property pages appear: the scale page only
 * when the type has scales, and neither the scale page nor the properties page for the fault pin.
 */
using System;
using System.Collections;
using System.ComponentModel.Design;

using SelbeLia.Common;
using SelbeLia.Hlp;

using AlvaVio.Library;

using System.Collections.Generic;
using Controllers.Configuration;
using Controllers.ModuleTypes;
using FB;
using FB.TreeStruct;
using FB.TreeStruct.Properties;
using FB.TreeStruct.Properties.View;
using System.Drawing.Design;

namespace Controllers.ModuleTypes
{
	/// <summary>
	/// SimpleModuleInstance
	/// </summary>
	[Serializable]
	public class SimpleModuleInstance : ModuleInstance, IModuleScaleHolder
	{
		public enum FixedID
		{
			FirstPin = 1,
			Fault = 1000
		}

		/// <summary>
		/// -1 means no module scale chosen; the value is passed to FindScale as it is.
		/// </summary>
		private int _moduleScaleID = -1;
		/// <summary>
		/// Stays null until the first per-pin scale is set; index is pin ID minus 1, and -1 marks a
		/// pin with no scale of its own.
		/// </summary>
		private int[] _pinScaleIDs = null;
		private bool _useFloatParams = false;

		public SimpleModuleInstance(string typeID)
			: base(typeID)
		{
		}

		protected override void UpdatePinValues(PropertyInstance instance, Type propertyNewType)
		{
			if (instance is PinPropertyInstance)
			{
				PinPropertyInstance ppInstance = (PinPropertyInstance)instance;

				for (int id = 0; id < ThisType.PinCount; id++)
				{
					// Pin IDs are 1-based, so loop index 0 is pin 1.
					int fbPinID = 1 + id;
					if (ppInstance.HasPinValue(fbPinID))
					{
						// A value that fails to convert is logged and left as it was, and the loop
						// goes on with the next pin.
						try
						{
							ppInstance[fbPinID] = ConversionUtils.Convert(ppInstance[fbPinID], propertyNewType);
						}
						catch (Exception ex)
						{
							TimedTrace.WriteException(false, ex);
						}
					}
				}
			}
		}

		public SimpleModuleType ThisType
		{
			get { return (SimpleModuleType)Type; }
		}

		public ModulePinType CurrentModulePinType
		{
			get
			{
				ModulePinType retVal = ThisType.ModulePinType;
				Type valueType = TypeHlp.StringToType(ThisType.PinValueType);
				ModuleScale scale = CurrentModuleScale;
				// A module scale overrides the type's pin kind and value type only where the scale
				// sets them.
				if (scale != ModuleScale.ScaleNotDefined)
				{
					if (scale.ModulePinType != ModulePinType.Unknown)
						retVal = scale.ModulePinType;
					if (scale.PinValueType != null)
						valueType = TypeHlp.StringToType(scale.PinValueType);
				}

				// If no kind is set anywhere, Boolean pins count as discrete and every other value
				// type as analog.
				if (retVal == ModulePinType.Unknown)
					if (valueType == typeof(Boolean))
						retVal = ModulePinType.Discrete;
					else
						retVal = ModulePinType.Analog;

				return retVal;
			}
		}

		public Type CurrentPinValueType
		{
			get
			{
				Type retVal = TypeHlp.StringToType(ThisType.PinValueType);
				ModuleScale scale = CurrentModuleScale;
				if (scale != ModuleScale.ScaleNotDefined && scale.PinValueType != null)
					retVal = TypeHlp.StringToType(scale.PinValueType);

				return retVal;
			}
		}

		public override Type[] GetPropPages()
		{
			ArrayList pages = new ArrayList();
			// The scale page comes before all base pages.
			if (ModuleScaleScope != ModuleScaleScope.NoScale)
				pages.Add(typeof(PinScalePropPage));

			pages.AddRange(base.GetPropPages());
			return (Type[])pages.ToArray(typeof(Type));
		}

		public override bool CanShowPropPage(Type propPage, ItemDef itemDef)
		{
			if (!base.CanShowPropPage(propPage, itemDef))
				return false;

			if (propPage == typeof(PinScalePropPage))
			{
				// An item with no parent may always show the scale page.
				if (itemDef.Parent == null)
					return true;

				// Per-pin scale pages exist only in ModulePinScale scope, and only for direct
				// children of the root other than the fault pin.
				if (ModuleScaleScope != ModuleScaleScope.ModulePinScale)
					return false;

				// только в структуре
				if (
					(itemDef.ID == 1000) ||
					(itemDef.Parent.Parent != null)
					)
					return false;
			}

			// The fault pin (ID 1000) never shows the properties page.
			if (propPage == typeof(PropertiesPropPage))
				if (itemDef.ID == 1000)
					return false;

			return true;
		}

		public override void CreatePinMap(bool newObject)
		{
			ModulePinType currModulePinType = CurrentModulePinType;
			Type currPinValueType = CurrentPinValueType;

			for (int id = 0; id < ThisType.PinCount; id++)
			{
				int fbPinID = 1 + id;
				// A per-pin scale overrides the module values already worked out; for example, a
				// module scale giving Analog and a pin scale giving Discrete makes that pin
				// Discrete.
				ModuleScale scale = get_PinScale(fbPinID);
				ModulePinType modulePinType = currModulePinType;
				Type pinValueType = currPinValueType;
				if (scale != ModuleScale.ScaleNotDefined)
				{
					if (scale.ModulePinType != ModulePinType.Unknown)
						modulePinType = scale.ModulePinType;
					if (scale.PinValueType != null)
						pinValueType = TypeHlp.StringToType(scale.PinValueType);
				}

				// Applied last, so for analog pins float wins over any value type set by a scale.
				if (UseFloatParams && modulePinType == ModulePinType.Analog)
					pinValueType = typeof(float);

				// The pin name is the zero-based index, so pin ID 1 is named "0".
				HostObject.Root.AddPin(fbPinID, id.ToString(), ThisType.PinType, pinValueType, null);
			}
			HostObject.Root.AddPin((int)SimpleModuleInstance.FixedID.Fault, "Отказ", PinType.Pin, typeof(Boolean), null);
		}
		public override float ScaleHi
		{
			get
			{
				return ThisType.ScaleHi;
			}
		}
		public override float ScaleLo
		{
			get
			{
				return ThisType.ScaleLo;
			}
		}
		public int ModuleScaleID
		{
			get
			{
				return _moduleScaleID;
			}
			set
			{
				_moduleScaleID = value;
			}
		}
		public override Controllers.Configuration.ItemConfig CreateItemConfig(TaskConfig task)
		{
			return new SimpleModuleConfig(task, this);
		}
		#region IModuleScaleHolder Members

		public ModuleScaleScope ModuleScaleScope
		{
			// Without a scale array on the type, the scope is NoScale whatever scope the type
			// declares.
			get { return ThisType.ModuleScales != null ? ThisType.ModuleScaleScope : ModuleScaleScope.NoScale; }
		}

		public ModuleScale[] Scales
		{
			get { return ThisType.ModuleScales; }
		}

		public ModuleScale CurrentModuleScale
		{
			get { return ModuleScale.FindScale(Scales, _moduleScaleID) ; }
			set
			{
				// Only the scale's ID is kept; later reads look the scale up again in Scales.
				_moduleScaleID = value.ScaleID;
				// пересоздание пинов
				HostObject.RecreatePinMap();
			}
		}

		#endregion


		public bool UseFloatParams
		{
			get { return _useFloatParams; }
			set
			{
				// The pins are rebuilt only when the value really changes; setting the same value
				// does nothing.
				bool changed = _useFloatParams != value;
				_useFloatParams = value;
				if (changed)
					HostObject.RecreatePinMap();
			}
		}

		public ModuleScale get_PinScale(int id)
		{
			// With no per-pin array, every pin reports ScaleNotDefined and the module-wide values
			// apply.
			if (_pinScaleIDs == null)
				return ModuleScale.ScaleNotDefined;

			// id is the 1-based pin ID, so pin 1 reads element 0.
			return ModuleScale.FindScale(Scales, _pinScaleIDs[id - 1]);
		}
		public void set_PinScale(int id, ModuleScale value)
		{
			if (_pinScaleIDs == null)
			{
				// Built on first use with PinCount entries, all -1, so pins that were never set
				// keep no scale of their own.
				_pinScaleIDs = new int[ThisType.PinCount];
				for (int i = 0; i < ThisType.PinCount; i++)
					_pinScaleIDs[i] = -1;
			}

			_pinScaleIDs[id - 1] = value.ScaleID;
			// пересоздание пинов
			HostObject.RecreatePinMap();
		}

		/// <summary>
		/// Left empty, so no insertion work runs for this class.
		/// </summary>
		public override void OnInsertInProject()
		{
		}

		public ModuleScale get_RealPinScaleForIndex(int index)
		{
			int realId = _moduleScaleID;
			// index is zero-based here, unlike get_PinScale. A -1 entry falls back to the module
			// scale ID; with module scale 2 and entries [-1, 5], index 0 gives scale 2 and index 1
			// gives scale 5.
			if (_pinScaleIDs != null && _pinScaleIDs[index] != -1)
				realId = _pinScaleIDs[index];

			return ModuleScale.FindScale(Scales, realId);
		}

		public override void CreateStandaloneType()
		{
			// The new type gets this instance's type ID; all other fields keep their defaults.
			ItemType type = new SimpleModuleType();
			type.TypeID = _typeID;
			Type = type;
		}
	}
}
