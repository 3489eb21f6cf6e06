using AlvaVio.Framework.Core.DataModel.Instances;
using SelbeLia.Scheme.Common;
using SelbeLia.Scheme.Services.CompileService;

namespace SelbeLia.Scheme.Services.NameService
{
    /// <summary>
    /// Имя параметра экземпляра объекта - имя соответствующего параметра типа объекта с номером
    /// этого параметра ("Name_ID_17"), под которым он объявлен в типе.
    /// </summary>
    public class WithTypeIdUngrouppedNameService : INameService
    {
        public string GetName(ItemInstance inst)
        {
            var objInstance = inst.FindParent(SchemeTypes.ObjectInstance, false);
            ItemInstance objType = null;
            var typeParam = objInstance != null ? CompilePOUHlp.GetParamFromObjectType(inst, objInstance, ref objType) : null;
            return UngroupedNameWithId.GetNameImpl(typeParam ?? inst);
        }
    }
}
