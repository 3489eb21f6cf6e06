/*
 * Wraps a ModemSettings so that lists show a modem by its Name. The parameterless constructor
 * leaves the settings null, and EmptyGridModem covers this by overriding ToString.
 */
using System.ComponentModel;
using SelbeLia.Common;

using Controllers.ModuleTypes;
using Controllers.Configuration;

namespace Controllers.Modem
{
	public class GridModem
	{
		private ModemSettings _settings;

		public GridModem()
		{
		}
		public GridModem(ModemSettings settings)
		{
			_settings = settings;
		}

		[Browsable(false)]
		public ModemSettings ModemSettings
		{
			get { return _settings; }
		}

		public override string ToString()
		{
			return _settings.Name;
		}
	}
}
