/*
 * Wraps a COM resource manager, either created from its CLSID or passed in, and forwards location,
 * parent, project copying and resource lookup and adding to it.
 */
using System;
using SelbeLiaLib;

using SelbeLia.Hlp;

namespace SelbeLia.Hlp
{
	public class ResourceManagerHlp
	{
		public static readonly Guid CLSID_ResourceManager = new Guid("{0607E56C-EE5C-4EBC-9066-F09EAD76EAC0}");

		private IResourceManager _resourceManager;

		public ResourceManagerHlp()
		{
			// Passing true makes GetTypeFromCLSID throw if the class cannot be found.
			COMResourceManager = (IResourceManager) Activator.CreateInstance(Type.GetTypeFromCLSID(CLSID_ResourceManager, true));
		}

		public ResourceManagerHlp(IResourceManager resourceManager)
		{
            COMResourceManager = resourceManager;
		}

		public string Location
		{
			get { return COMResourceManager.Location; }
			set { COMResourceManager.Location = value; }
		}

		public ResourceManagerHlp Parent
		{
			get
			{
				// Each read wraps the COM parent in a new helper and returns null when the parent
				// is not an IResourceManager.
				var car = COMResourceManager.Parent as IResourceManager;
				return car == null ? null : new ResourceManagerHlp(car);
			}
			// The new parent's COM object is read directly, so setting null throws.
			set { COMResourceManager.Parent = value.COMResourceManager; }
		}

		public IResourceManager COMResourceManager
		{
			get { return _resourceManager; }
			set { _resourceManager = value; }
		}

		public void CopyAllFromParent(IProjectHlp project)
		{
			COMResourceManager.CopyAllFromParent(project.Project);
		}

		public string GetResource(string bstrName, int bOnlyLocal)
		{
			return COMResourceManager.GetResource(bstrName, bOnlyLocal);
		}

		public string AddResource(string bstrSource)
		{
			return COMResourceManager.AddResource(bstrSource);
		}
	}
}
