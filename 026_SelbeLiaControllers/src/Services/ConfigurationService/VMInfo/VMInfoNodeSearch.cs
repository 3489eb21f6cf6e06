/*
 * Declares VMInfoNodeSearch, which has no members here.
 */
namespace SelbeLia.Controllers.Services.ConfigurationService.VMInfo
{
    public class VMInfoNodeSearch
    {
    }
}
