/*
 * A FreeModuleInstance that also carries a number through INumberedInstance, with defaults of type
 * 0, dimension 1 and range 0 to 255 that subclasses can override. It makes sure the fixed-module
 * property page is among its pages. When it is inserted into a project, it calls CorrectNumber on
 * its tree item after the base insertion has run.
 */
using System;
using System.ComponentModel.Design;

using SelbeLia.Common;
using SelbeLia.Hlp;

using AlvaVio.Library;

using Controllers.Configuration;
using Controllers.ModuleTypes;

namespace Controllers.ModuleTypes.DerivedTypes
{
	/// <summary>
	/// UserNumberedModuleInstance
	/// </summary>
	[Serializable]
	internal class UserNumberedModuleInstance : FreeModuleInstance, INumberedInstance
	{
		protected int _number;

		public UserNumberedModuleInstance(string typeID)
			: base(typeID)
		{ }

		#region INumberedInstance Members

		public int Number
		{
			get { return _number; }
			set { _number = value; }
		}

		public virtual int ModuleType { get { return 0; } }

		public virtual int Dimension { get { return 1; } }

		public virtual int MaxNumber { get { return 255; } }

		public virtual int MinNumber { get { return 0; } }

		#endregion

		public override Type[] GetPropPages()
		{
			Type[] pages = base.GetPropPages();

			Type fixedModulePage = typeof(FixedModulePropPage);
			// The page is appended at the end only when the base list lacks it, so it never
			// appears twice.
			int idx = Array.IndexOf(pages, fixedModulePage);
			if (idx == -1)
			{
				Type[] ret = new Type[pages.Length + 1];
				Array.Copy(pages, 0, ret, 0, pages.Length);
				ret[ret.Length - 1] = fixedModulePage;
				return ret;
			}
			else
				return pages;
		}

		public override void OnInsertInProject()
		{
			base.OnInsertInProject();
			CorrectNumber(this.HostObject.TreeItemHlp);
		}
	}
}
