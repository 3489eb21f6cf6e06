/*
 * Single capability flag a controller page reports: whether program update is supported.
 */
namespace Controllers.ControllerTypes
{
    public interface IControllerPageServiceInfo
    {
        bool IsProgramUpdateSupported { get; }
    }
}
