/*
 * For the channel property, each pin after the first in a group of sibling pins from the same
 * template is made read-only and numbered on from the first pin's channel. All other properties go
 * to the base.
 */
using System;
using System.Linq;
using FB.TreeStruct.Properties;
using AlvaVio.Library.Linq;

namespace Controllers.ModuleTypes.NORLANIA
{
    [Serializable]
    public class NORLANIAModuleInstance : FreeModuleInstance
    {
        private const Int32 PropertyChannelIndex = 1;
        private const Int32 PropertyChannelInvalidValue = -1;

        public NORLANIAModuleInstance(String typeID)
            : base(typeID)
        {
        }

        public override Object GetPinPropertyValue(PropertyInstance prop, Int32 pinID, ref Boolean isReadOnly)
        {
            if (prop.PropID != PropertyChannelIndex)
                return base.GetPinPropertyValue(prop, pinID, ref isReadOnly);

            var pin = HostObject.ItemByID(pinID);
            if (pin.TemplateID == 0)
                return null;

            // Siblings from the same template in their parent's order; the first of them holds the
            // channel value that the others count from.
            var foundPins = pin.Parent.Items.Where(def => def.TemplateID == pin.TemplateID);
            var index = foundPins.IndexOf(pin);
            if (index == 0)
                return null;

            var firstPin = foundPins.First();
            var value = (Int32)((PinPropertyInstance) prop)[firstPin.ID];
            isReadOnly = true;
            // The result is the first pin's channel plus this pin's position; with 4 on the first
            // pin, the second gives 5 and the third 6, while -1 stays -1 for all of them.
            return value == PropertyChannelInvalidValue ? value : value + index;
        }
    }
}
