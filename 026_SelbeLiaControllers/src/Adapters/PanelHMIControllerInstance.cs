/*
 * Operator interface controller that only passes its type ID to the standalone controller.
 */
namespace SelbeLia.Controllers.Adapters
{
    /// <summary>
    /// ОПЕРАТОРСКИЙ ИНТЕРФЕЙС
    /// </summary>
    public class PanelHMIControllerInstance : StandaloneControllerInstance
    {
        public PanelHMIControllerInstance(string typeID)
            : base(typeID)
        {
        }
    }
}
