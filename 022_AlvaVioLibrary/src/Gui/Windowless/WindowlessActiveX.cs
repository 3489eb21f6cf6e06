using System;
using System.Runtime.InteropServices;
using AlvaVio.Library.Interop;

namespace AlvaVio.Library.Gui.Windowless
{
	/// <summary>
	/// Класс WindowlessActiveX
	/// </summary>
	[Serializable]
	[ComVisible(true)]
	[Guid("86E9EA09-9B97-4fb2-AEAA-5F84953D31F6")]
	public class WindowlessActiveX : WindowlessControlBase
	{
		/// <summary>
		/// This class declares its own COM registration functions, so it gets both category entries
		/// and the ActiveX "Control" key, as NetActiveXBase does.
		/// </summary>
		[ComRegisterFunction]
		protected static void RegisterFunction(Type t)
		{
			ComCategoryRegistrator.RegisterFunction(t);
			new ActiveXRegistrator(t).Register();
		}

		/// <summary>
		/// Удаление из категории.
		/// </summary>
		/// <param name="t">The type.</param>
		[ComUnregisterFunction]
		protected static void UnregisterFunction(Type t)
		{
			ComCategoryRegistrator.UnregisterFunction(t);
			new ActiveXRegistrator(t).Unregister();
		}

		/// <summary>
		/// Удаление из категории для текущего пользователя.
		/// </summary>
		protected static void UnregisterFunctionPerUser(Type t)
		{
			ComCategoryRegistrator.UnregisterFunctionPerUser(t);
			new ActiveXRegistrator(t, true).Unregister();
		}

		/// <summary>
		/// Регистрация в категории для текущего пользователя.
		/// </summary>
		protected static void RegisterFunctionPerUser(Type t)
		{
			ComCategoryRegistrator.RegisterFunctionPerUser(t);
			new ActiveXRegistrator(t, true).Register();
		}


		public WindowlessActiveX() : base() { }
	}

}
