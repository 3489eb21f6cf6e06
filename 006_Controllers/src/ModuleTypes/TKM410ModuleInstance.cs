/*
 * A SimpleModuleInstance subclass with no members of its own; it only forwards the type ID, so
 * pins, scales and pages all come from the base class.
 */
using System;
using System.ComponentModel.Design;

using SelbeLia.Common;
using SelbeLia.Hlp;

using AlvaVio.Library;

using Controllers.ModuleTypes;
using Controllers.Configuration;
using FB;
using FB.TreeStruct;
using FB.TreeStruct.Properties;
using System.Drawing.Design;

namespace Controllers.ModuleTypes
{
	/// <summary>
	/// TKM410ModuleInstance
	/// </summary>
	[Serializable]
	public class TKM410ModuleInstance : SimpleModuleInstance
	{

		public TKM410ModuleInstance(string typeID)
			: base(typeID)
		{
		}
	}
}
