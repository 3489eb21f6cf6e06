using System;
using SelbeLia.Common;
using AlvaVio.OPC.DA;

using Controllers.ModuleTypes;
using Controllers.Configuration;
using Controllers.HlpClasses;

namespace Controllers.Modem
{
	/// <summary>
	/// Represents "no modem": shown as blank and listed first by AllGridModems.
	/// </summary>
	public class EmptyGridModem : GridModem
	{
		public override string ToString()
		{
			return String.Empty;
		}
	}
}
