/*
 * Each instance registers itself with BusyIndicatorManager.Instance on construction; it inherits
 * all conversion logic.
 */
namespace AlvaVio.Framework.UI.BusyIndicating
{
    public class SingletonBusyIndicatorConverter : BusyIndicatorConverter
    {
        public SingletonBusyIndicatorConverter()
        {
            BusyIndicatorManager.Instance.RegisterSingleton(this);
        }
    }
}
