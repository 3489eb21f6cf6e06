/*
 * Exposes two read-only boolean switches fixed at type initialization.
 */
namespace AlvaVio.Library.Extensions
{
    public class SharpConditions
    {
        public static readonly bool IsTmpAllow_ControlOptimization = true;

        public static readonly bool AllowOyyRecursiveDispose = false;
    }
}
