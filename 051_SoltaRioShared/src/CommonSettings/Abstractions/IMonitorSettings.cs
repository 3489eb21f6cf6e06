/*
 * Contract for client launch settings: URL and arguments, plus autostart and full-screen flags,
 * all writable.
 */
namespace SoltaRio.Shared.CommonSettings.Abstractions
{
    public interface IMonitorSettings
    {
        string ClientUrl { get; set; }
        string ClientArgs { get; set; }
        bool ClientAutostart { get; set; }
        bool ClientFullScreen { get; set; }
    }
}
