/*
 * Holds one service-name constant whose value equals its member name.
 */
namespace AlvaVio.Framework.Core.Common
{
    public class CommonServices
    {
        public const string SelectionService = "SelectionService";
    }
}
