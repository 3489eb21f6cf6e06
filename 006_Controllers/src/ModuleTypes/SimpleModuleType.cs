/*
 * Describes the pins of a simple module: count, value type, kind, scale range and optional scales.
 * CreateInstance makes a SimpleModuleInstance unless InstanceClass is set, in which case the base
 * creates it.
 */
using AlvaVio.Library;
using SelbeLia.Hlp;
using FB.TreeStruct;
using FB;

namespace Controllers.ModuleTypes
{
	public class SimpleModuleType : ModuleType
	{
		public ushort PinCount;
		public string PinValueType;
		public ModulePinType ModulePinType;
		public PinType PinType;
		public float ScaleLo;
		public float ScaleHi;

		public ModuleScale[] ModuleScales;
		public ModuleScaleScope ModuleScaleScope = ModuleScaleScope.ModulePinScale;

		public SimpleModuleType()
		{
		}

		public override ItemInstance CreateInstance()
		{
			return InstanceClass != null ? base.CreateInstance() : new SimpleModuleInstance(this.TypeID);
		}
	}
}
