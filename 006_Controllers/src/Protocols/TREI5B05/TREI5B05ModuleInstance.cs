/*
 * Implements a TREI5B05 module whose pins are built from a MasterOPCConfig.Element tree chosen in
 * a checked tree view. PostCreatePinMap keeps a single fault output pin. OnPinProprtiesChanged
 * keeps each pin's ValueType in step with its stored value-type property. The private import
 * methods walk the selected tree nodes recursively, turning device groups into FB groups and
 * variables into pins created from templates, and they store each pin's address and value type
 * through SetPropertyValue keyed by the pin ID.
 */
using System;

using FB;
using FB.Persist;
using AlvaVio.Library;
using AlvaVio.Library.CustomControls;
using AlvaVio.Library.CustomWindows;
using AlvaVio.OPC;
using Controllers.Configuration;
using Controllers.ModuleTypes;
using SelbeLia.Hlp;

namespace Controllers.Protocols.TREI5B05
{
	[Serializable]
	public class TREI5B05ModuleInstance : FreeModuleInstance
	{
	    private enum Pins
		{
            Fault = 1000,
		}

		public TREI5B05ModuleInstance(string typeID) : base(typeID)
		{
		}

		public override void PostCreatePinMap(bool newObject)
		{
		    ItemDef existing;
            // When the pin map is re-created, the old fault pin is removed first, so adding it
            // again under the same ID does not leave two items.
            if (!newObject && HostObject.MapIDtoItem.TryGetValue((int)Pins.Fault, out existing))
			    existing.Parent.RemoveItem(existing);

		    HostObject.Root.AddPin((int)Pins.Fault, "Отказ", PinType.Pout, typeof(bool), null);
		}

		public override ItemConfig CreateItemConfig(TaskConfig task)
		{
			return new TREI5B05ModuleConfig(task, this);
		}

		public override void OnPinProprtiesChanged(ItemDef def)
		{
            var valueType = GetPropertyValue<TREI5B05ValueType>(TREI5B05ModuleConfig.PinPropertyParamValueType, def.ID);
            var valueMSType = TREI5B05ValueTypeConvertor.ToType(valueType);
            // Only a real type change marks the pin changed and raises the pin-space event, so
            // repeated edits that keep the same type stay silent.
            if (def.ValueType != valueMSType)
		    {
                def.ValueType = valueMSType;
                def.IsChanged = true;
                _hostObject.PublicFirePinSpaceChanged();
            }
		}

        public void ImportFromMasterPLCDevice(CheckedTreeData nodeDevice)
		{
		}

        private void ImportMasterPLCItems(FBGroup root, CheckedTreeData nodeGroup)
        {
            if (nodeGroup.Childs == null)
                return;
            foreach (CheckedTreeData nodeChild in nodeGroup.Childs)
            {
                if (!nodeChild.Selected)
                    continue;
                var element = (MasterOPCConfig.Element)nodeChild.Data;
                // A device group becomes an FB group, and its selected children are imported into
                // it recursively; the group produces no pin of its own.
                if (element["TREI5B05.Category"] == "GroupOf_Device")
                {
                    var group = root.AddGroup(HostObject.GetNextID(), ItemDef.CorrectName(element.Name));
                    ImportMasterPLCItems(group, nodeChild);
                    continue;
                }
                // Read variables use template 12 and write variables use template 10. Each gives a
                // Pout pin, plus a Source pin with a trailing underscore when writeable; for
                // example, a writeable "Level" yields "Level" and "Level_". Other kinds import
                // nothing.
                switch (element.TREI5B05ParamType)
                {
				case TREI5B05ParamType.ПеременнаяЧтение:
                        ImportMasterPLCItem(root, element, 12, PinType.Pout, element.Name);
                        if (element["Standard.IsWriteable"] == "True")
                            ImportMasterPLCItem(root, element, 12, PinType.Source, element.Name + "_");
                        break;
				case TREI5B05ParamType.ПеременнаяЗапись:
                        ImportMasterPLCItem(root, element, 10, PinType.Pout, element.Name);
                        if (element["Standard.IsWriteable"] == "True")
                            ImportMasterPLCItem(root, element, 10, PinType.Source, element.Name + "_");
                        break;
                }
            }
        }

        private void ImportMasterPLCItem(FBGroup root, MasterOPCConfig.Element element, int templateID, PinType pinType, string name)
        {
            FBDesignBase fb = root.FB;

            // The new pin is created from the template item with the matching TemplateID and gets
            // a fresh ID from the FB.
            var pinDef = (PinDef)fb.Root.Template.Items.Find(pi => pi.TemplateID == templateID).CreateItem(fb);
            pinDef.Type = pinType;
            pinDef.ID = fb.GetNextID();
            pinDef.Name = FB.ItemDef.CorrectName(name);
            root.AddItem(pinDef);
            pinDef.IsChanged = true;

            // по умолчанию задаем базовые свойства из шаблона
            if (fb.Root.Template.TemplateDefs != null)
            {
                TemplateDef templateDef = fb.Root.Template.TemplateDefs.Find(d => d.TemplateID == pinDef.TemplateID);
                if (templateDef != null && templateDef.SetPropertyDefs != null)
                    foreach (var propertyDef in templateDef.SetPropertyDefs)
                        pinDef.SetPropertyValue(propertyDef.PropID.ToString(), propertyDef.Value);
            }

            // Index must parse as an integer or int.Parse throws, and the value type must be one
            // that FromType accepts or it throws ArgumentException.
            SetPropertyValue(TREI5B05ModuleConfig.PinPropertyParamAddress, pinDef.ID, int.Parse(element["Index"]));
            Type valueType = element.ValueType;
            SetPropertyValue(TREI5B05ModuleConfig.PinPropertyParamValueType, pinDef.ID, TREI5B05ValueTypeConvertor.FromType(valueType));

            pinDef.ValueType = valueType;
        }
    }
}
