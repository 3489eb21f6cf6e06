using AlvaVio.Framework.Core.DataModel.Instances;

namespace SelbeLia.Scheme.Services.NameService
{
    /// <summary>
    /// Имя экземпляра шкалы масштабируемого элемента: "Scale_Name_ID_17".
    /// </summary>
    public class ScaleNameService : INameService
    {
        public string GetName(ItemInstance inst)
        {
            return "Scale_" + WithIdNameService.GetNameImpl(inst);
        }
    }
}
