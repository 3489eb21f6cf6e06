/*
 * Module instance whose whole pin tree is loaded from its FreeModuleType's Map, rather than built
 * from counts. It answers pin property values from each pin's template definition, and its
 * configuration is a SimpleModuleConfig.
 */
using System;
using System.Linq;
using System.Text;
using Controllers.Configuration;
using FB;
using FB.TreeStruct;
using FB.TreeStruct.Properties;
using AlvaVio.Library;
using SelbeLia.Common;

namespace Controllers.ModuleTypes
{
    [Serializable]
    public class FreeModuleInstance : ModuleInstance, IPinPropertyValueProvider
    {
        public FreeModuleInstance(string typeID) : base(typeID) { }

        public FreeModuleType ThisType
        {
            get { return (FreeModuleType)(object)Type; }
        }

        public override void CreatePinMap(bool newObject)
        {
            // The tree comes entirely from the stored map, so newObject does not change the
            // result.
            HostObject.LoadRoot(ThisType.Map);
        }

        public override ItemConfig CreateItemConfig(TaskConfig task)
        {
            return new SimpleModuleConfig(task, this);
        }

        public override void CreateStandaloneType()
        {
            this.Type = new FreeModuleType() { TypeID = this._typeID };
        }

        /// <summary>
        /// Looks up the pin's template and converts the SetPropertyDefs value for this property ID
        /// to the property's type. It returns null when the pin has no template, no defs or no
        /// matching ID, and it leaves isReadOnly unchanged.
        /// </summary>
        public virtual object GetPinPropertyValue(PropertyInstance prop, int pinID, ref bool isReadOnly)
        {
            var item = HostObject.ItemByID(pinID);
            var templateDef = item.TemplateDef;
            if (templateDef == null || templateDef.SetPropertyDefs == null)
                return null;

            // When several defs share a property ID, the first one in the list wins.
            var def = templateDef.SetPropertyDefs.FirstOrDefault(d => d.PropID == prop.PropID);
            if (def != null)
                return ConversionUtils.Convert(def.Value, prop.PropertyType);
            return null;
        }
    }
}
