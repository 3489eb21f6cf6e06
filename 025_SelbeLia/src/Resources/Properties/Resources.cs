using System.Globalization;
using System.Resources;

namespace SelbeLia.Resources.Properties
{
    /// <summary>
    /// Interface strings of the runtime support library (Resources.resx, embedded as
    /// SelbeLia.Resources.Properties.Resources.resources); a display name that has no entry is
    /// shown as it is.
    /// </summary>
    public static class Resources
    {
        private static ResourceManager _resourceManager;

        public static ResourceManager ResourceManager
        {
            get
            {
                return _resourceManager ?? (_resourceManager = new ResourceManager("SelbeLia.Resources.Properties.Resources", typeof(Resources).Assembly));
            }
        }

        public static CultureInfo Culture { get; set; }

        public static string Master
        {
            get { return ResourceManager.GetString("Master", Culture); }
        }

        public static string Slave
        {
            get { return ResourceManager.GetString("Slave", Culture); }
        }

        public static string Post
        {
            get { return ResourceManager.GetString("Post", Culture); }
        }

        public static string Role
        {
            get { return ResourceManager.GetString("Role", Culture); }
        }

        public static string AdditionalSettings
        {
            get { return ResourceManager.GetString("AdditionalSettings", Culture); }
        }
    }
}
