/*
 * A GridModem with no settings whose text is empty; AllGridModems puts it first as a blank choice.
 */
using System;
using SelbeLia.Common;

using Controllers.ModuleTypes;
using Controllers.Configuration;

namespace Controllers.Modem
{
	public class EmptyGridModem : GridModem
	{
		public override string ToString()
		{
			return String.Empty;
		}
	}
}
