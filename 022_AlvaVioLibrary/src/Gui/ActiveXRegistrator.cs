/*
 * Creates and removes ActiveX registry entries under a type's existing COM class key, either
 * machine-wide under HKCR\CLSID or per user under HKCU\Software\Classes\CLSID. TypeKey opens that
 * class key as writable, using the type's GUID. Register sets the key's default value from a
 * DisplayName attribute and adds an empty "Control" subkey. Unregister removes both.
 */
using System;
using System.ComponentModel;
using Microsoft.Win32;

namespace AlvaVio.Library.Gui
{
	/// <summary>
	/// Осуществляет регистрацию активных элементов
	/// </summary>
	public class ActiveXRegistrator
	{
		private const string ControlSubKey = "Control";

		private readonly Type _type;
		private readonly bool _perUser = false;

		public ActiveXRegistrator(Type type, bool perUser = false)
		{
			_type = type;
			_perUser = perUser;
		}

		/// <summary>
		/// Отображаемое имя
		/// </summary>
		private string DisplayName
		{
			get
			{
				var attr = Attribute.GetCustomAttribute(_type, typeof(DisplayNameAttribute)) as DisplayNameAttribute;
				if (attr != null) return attr.DisplayName;
				return _type.FullName;
			}
		}

		/// <summary>
		/// Ключ для типа
		/// </summary>
		private RegistryKey TypeKey
		{
			get
			{
				Guid clsid = _type.GUID;
				using (RegistryKey clsidKey = _perUser ?
					 Registry.CurrentUser.OpenSubKey("Software\\Classes\\CLSID") :
					Registry.ClassesRoot.OpenSubKey("CLSID"))
				{
					var str_guid = clsid.ToString("B");
					// The subkey must already exist, because OpenSubKey returns null when it is
					// missing and Register or Unregister would then fail on a null key.
					return clsidKey.OpenSubKey(str_guid, true);
				}
			}
		}

		/// <summary>
		/// Регистрация
		/// </summary>
		public void Register()
		{
			using (RegistryKey clsidKey = TypeKey)
			{
				var displayName = DisplayName;
				// The default value is written only when a DisplayName attribute supplies text
				// that differs from the full type name.
				if (displayName != _type.FullName)
					clsidKey.SetValue(string.Empty, displayName);

				using (var controlKey = clsidKey.CreateSubKey(
					ControlSubKey))
				{
				}
			}
		}

		/// <summary>
		/// Отмена регистрации
		/// </summary>
		public void Unregister()
		{
			using (RegistryKey clsidKey = TypeKey)
			{
				var displayName = DisplayName;
				if (displayName != _type.FullName)
					clsidKey.DeleteValue(string.Empty, false);

				// Passing false means a missing subkey is not treated as an error.
				clsidKey.DeleteSubKey(
					ControlSubKey, false);
			}
		}
	}
}
