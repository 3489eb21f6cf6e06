/*
 * Holds a free module type's pin map. It creates a FreeModuleInstance unless InstanceClass is set,
 * in which case the base type's creation is used.
 */
using Controllers.ModuleTypes;
using FB.Persist;
using FB.TreeStruct;

namespace Controllers.ModuleTypes
{
    public class FreeModuleType : ModuleType
    {
        public PersistGroup Map;

        public override ItemInstance CreateInstance()
        {
            if (InstanceClass != null)
                return base.CreateInstance();

            return new FreeModuleInstance(TypeID);
        }
    }
}
