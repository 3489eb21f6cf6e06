/*
 * Read-only definition of a configured process: key, value, display text, id, base port, optional
 * debug port, commands, work folder and option flags.
 */
namespace SoltaRio.Shared.CommonSettings.Endpoints
{
    public interface IProcessFixedSetting
    {
        string Key { get; }
        string Value { get; }
        string DisplayName { get; }
        string Details { get; }
        string Id { get; }
        int BasePort { get; }
        int? BaseDebugPort { get; }
        string PreStart { get; }
        string WorkFolder { get; }
        string StopCommand { get; }
        bool KillAllOption { get;  }
        bool LogOption { get; }
    }
}
