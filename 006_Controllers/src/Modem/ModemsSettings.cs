/*
 * Keeps the modem list of a tree object, stored as its object property 7 and created on first
 * request. Besides supplying the list to the page, it gives new modems a free name, finds a modem
 * by its Guid, and builds the list of GridModem choices with an empty entry first. After loading,
 * any baud rate of 0 is reset to 115200.
 */
using System;
using System.Collections;
using System.ComponentModel.Design;
using System.Reflection;

using SelbeLia.Common;
using SelbeLia.Common.Hlp;
using SelbeLia.Hlp;
using AlvaVio.Library;


using System.Runtime.InteropServices;
using Controllers.ModuleTypes;
using Controllers.Configuration;
using AlvaVio.Library.Persistence;

namespace Controllers.Modem
{
	[Serializable]
	[ComVisible(true)]
	[Guid("377A610A-1912-4953-B4A0-41F61FE1DC69")]
	public class ModemsSettings : PersistStreamImpl
	{
		public static ModemsSettings GetSettings(ITreeObjectHlp treeObject)
		{
			INumPropertiesHlp targetProps = treeObject.Properties;
			object val = targetProps.GetProperty(CatID.Object, 7, false, null);
			// No list is stored yet, so one is created and stored, and later calls get that same
			// object.
			if (val == null)
			{
				ModemsSettings mp = new ModemsSettings();
				targetProps.SetProperty(CatID.Object, 7, mp);
				return mp;
			}
			else
				return (ModemsSettings)val;
		}

		ArrayList _settings = new ArrayList();
		public ArrayList Settings
		{
			get
			{
				return _settings;
			}
		}

		public ArrayList AllGridModems
		{
			get
			{
				ArrayList ret = new ArrayList();
				// The empty entry goes first, so the choices start with a blank item before the
				// named modems.
				ret.Add(new EmptyGridModem());
				foreach (ModemSettings ms in _settings)
					ret.Add(ms.GridModem);
				return ret;
			}
		}

		bool NameInUse(string name)
		{
			foreach(ModemSettings ms in _settings)
				if (ms.Name == name)
					return true;

            return false;
		}

		string GenerateName(int number)
		{
			return "Модем " + number;
		}

		public void AddNewSetting()
		{
			int n = 0;
			string name;
			// Tries "Модем 0", "Модем 1" and so on, and takes the first name not in use; with 0
			// and 2 taken, it picks "Модем 1".
			do
			{
				name = GenerateName(n);
				n++;
			} while (NameInUse(name));

			_settings.Add(new ModemSettings(name));
		}

		public ModemSettings FindModemSettingsByID(Guid id)
		{
			foreach (ModemSettings ms in _settings)
				if (ms.ID == id)
					return ms;

			return null;
		}

		protected override void OnLoadComplete()
		{
			foreach (ModemSettings ms in _settings)
				if (ms.BaudRate == 0)
					ms.BaudRate = Controllers.Ports.RSInstance.BaudRateEnum.v115200;
		}

	}
}
