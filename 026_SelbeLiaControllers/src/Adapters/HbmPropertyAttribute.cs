using System;

namespace SelbeLia.Controllers.Adapters
{
	/// <summary>
	/// Помечает класс адаптера протокола или контроллера, свойства которого входят в конфигурацию
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, Inherited = false)]
	public class HbmPropertyAttribute : Attribute
	{
	}
}
