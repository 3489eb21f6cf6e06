using AlvaVio.Framework.Core.DataModel.Instances;
using SelbeLia.Scheme.Services.CompileService;

namespace SelbeLia.Scheme.Services.NameService
{
    /// <summary>
    /// Имя типа POU в ST (системный блок - его SubTypeName).
    /// </summary>
    public class FullNameService : INameService
    {
        public string GetName(ItemInstance inst)
        {
            return CompilePOUHlp.GetTypeName(inst);
        }
    }
}
