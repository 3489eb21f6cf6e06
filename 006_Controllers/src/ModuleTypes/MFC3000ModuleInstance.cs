/*
 * A NumberedSimpleModuleInstance subclass with no members of its own; its constructor only
 * forwards the type ID to the base.
 */
using System;

using AlvaVio.Library;
using SelbeLia.Common;
using SelbeLia.Hlp;
using FB.TreeStruct;
using FB.TreeStruct.Properties;
using FB;
using Controllers.Configuration;
using Controllers.ModuleTypes;
using System.Drawing.Design;

namespace Controllers.ModuleTypes
{
	[Serializable]
	public class MFC3000ModuleInstance : NumberedSimpleModuleInstance
	{
		public MFC3000ModuleInstance(string typeID) : base(typeID)
		{
		}
	}
}
