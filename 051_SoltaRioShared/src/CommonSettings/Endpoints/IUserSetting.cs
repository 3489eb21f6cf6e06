/*
 * Minimal contract for a user setting, identified only by its Name.
 */
namespace SoltaRio.Shared.CommonSettings.Endpoints
{
    public interface IUserSetting
    {
        string Name { get; }
    }
}
