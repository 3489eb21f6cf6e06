/*
 * A FreeModuleInstance subclass with no members of its own; it only forwards the type ID to the
 * base constructor, giving a separate serializable class.
 */
using System;
using System.ComponentModel.Design;

using SelbeLia.Common;
using SelbeLia.Hlp;

using AlvaVio.Library;

using Controllers.Configuration;
using Controllers.ModuleTypes;
using FB.TreeStruct;
using FB.TreeStruct.Properties;
using FB.TreeStruct.Properties.View;

namespace Controllers.ModuleTypes.DerivedTypes
{
	/// <summary>
	/// UserModuleInstance
	/// </summary>
	[Serializable]
	public class UserModuleInstance : FreeModuleInstance
	{
		public UserModuleInstance(string typeID)
			: base(typeID)
		{ }
	}
}
