/*
 * A port type with a CanBe232 flag. GetTypeForRSMode looks up the port type registered under the
 * mode's name.
 */
using FB.TreeStruct;

namespace Controllers.Ports
{
    public class RSType : PortType
    {
        public bool CanBe232;

        public static RSType GetTypeForRSMode(RSMode mode)
        {
            return (RSType) ConfigManager.Instance.GetItem(ItemKind.Port, mode.ToString());
        }
    }
}
