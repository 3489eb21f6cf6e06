/*
 * Finds the object-call settings that apply to an OPC group by walking from the given item up
 * through its parents while they are OPC groups. The nearest group carrying OcOpcGroupSettings is
 * loaded. Null comes back when no such group is found or when the nearest one is inactive, and in
 * that case groups further up are not searched.
 */
using SelbeLia.Common;
using SelbeLia.Hlp;
using SelbeLiaLib;

namespace SelbeLia.RT.ObjectCall.Persist
{
    public class OcOpcGroupSettings: ObjectCallSettings
    {

        public static OcOpcGroupSettings FindUpCallableGroup(ITreeItemHlp groupItem)
        {
            OcOpcGroupSettings upCallableOpcGroup = null;

            while (groupItem.ObjectType == EObjectType.OT_OPC_GROUP)
            {
                if (groupItem.Properties.GetClassProperty(CatID.General, (int)PropID.General.ObjectCallSettings,
                    typeof(OcOpcGroupSettings)) != null)
                {
                    upCallableOpcGroup = (OcOpcGroupSettings)Load(groupItem);
                    break;
                }

                groupItem = groupItem.Parent;
            }

            if (upCallableOpcGroup == null || !upCallableOpcGroup.IsActive)
            {
                return null;
            }

            return upCallableOpcGroup;
        }

    }
}
