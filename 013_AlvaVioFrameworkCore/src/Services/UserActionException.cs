using System;

namespace AlvaVio.Framework.Core.Services
{
	/// <summary>
	/// Действие отменено пользователем
	/// </summary>
	public class UserActionException : Exception
	{
		public UserActionException(string message) : base(message)
		{
		}
	}
}
