/*
 * Per-user record of a named process instance and whether it runs.
 */
namespace SoltaRio.Shared.CommonSettings.Endpoints
{
	public interface IUserProcessSetting
	{
        string Name { get;}
        int InstanceNumber { get;  }
        bool IsRunning { get; }
    }
}
