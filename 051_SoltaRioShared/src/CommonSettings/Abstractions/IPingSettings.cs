/*
 * Ping message contract with one read-only fixed message and one settable message.
 */
namespace SoltaRio.Shared.CommonSettings.Abstractions
{
    public interface IPingSettings
    {
        string FixedMessage { get; }
        string ChangableMessage { get; set; }
    }
}
