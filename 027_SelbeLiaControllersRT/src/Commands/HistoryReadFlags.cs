/*
 * Bit values that pick extra output for a history read; both can be combined.
 */
namespace SelbeLia.Controllers.RT.Commands
{
    public enum HistoryReadFlags
    {
        ReturnBounds = 1,
        ReturnFirstLastValue = 2
    }
}
