namespace SelbeLia.Controllers.Services.ConfigurationService.VMInfo
{
	/// <summary>
	/// Информация о работающих виртуальных машинах
	/// </summary>
	public interface IVMInfo
	{
		/// <summary>
		/// Добавить VMInfo
		/// </summary>
		/// <param name="VMInfo"></param>
		void AddVMInfo(VMInformation VMInfo);
	}
}
