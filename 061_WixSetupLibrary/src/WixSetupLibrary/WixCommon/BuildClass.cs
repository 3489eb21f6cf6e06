/*
 * Abstract base for a setup build: it holds the state a concrete builder works with (build count,
 * debug flag, paths, version strings, an MSBuild task item, the loaded BuildConfig, an
 * InstallCheck and a component list) and defines the XML-serializable classes that describe a
 * build's configuration. Subclasses implement BuildSetupExe, which returns a string.
 */
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using Microsoft.Build.Framework;

namespace WixSetupLibrary.WixCommon
{
    public abstract class BuildClass
    {
        
        protected uint NumberOfBuilds;
        protected bool DebugVersion;
        protected string ProductSuffix;
        protected string ProjectPath;
        protected string Config;
        protected string Release;
        protected string ProductVersion;
        protected ITaskItem ConfigItem;
        protected BuildConfig CurrentBuildConfig;
        protected InstallCheck CheckAllInstall;
        public uint InstallMinSizeMb = 200;
        public int AllowedBuild = 5;//Разрешенное количество сборок
        protected System.Collections.Generic.List<Component> allComponents = new System.Collections.Generic.List<Component>();

        /// <summary>
        /// XmlRoot makes XmlSerializer read and write this class as a Build element, and each
        /// public field maps to a child element of the same name.
        /// </summary>
        [XmlRoot("Build")]
        public class BuildConfig
        {
            public string ProductCode;
            public string UpgradeCode;

            public string ProductCodeRT;
            public string UpgradeCodeRT;

            public string ProductCodeRTClient;
            public string UpgradeCodeRTClient;

            public string ProductName;
            public string ShortProductName;
            public string SetupFileName;
            /// <summary>
            /// Arrays marked with XmlArrayItem keep a wrapper element: Components holds Component
            /// children, and PathVariables or Directories hold Var children.
            /// </summary>
            [XmlArrayItem("Component")]
            public ComponentConfig[] Components;
            [XmlArrayItem("Var")]
            public VarConfig[] PathVariables;
			[XmlArrayItem("Var")]
            public VarConfig[] Directories;
            [XmlArrayItem("File")]
            public string[] ResolvePropsInFiles;
        }
        public class ComponentConfig
        {
            [XmlAttribute]
            public string Name;
            public string Destination;
            /// <summary>
            /// XmlElement drops the wrapper, so DynFolder elements repeat directly inside each
            /// Component.
            /// </summary>
            [XmlElement("DynFolder")]
            public DynFileConfig[] DynFiles;
            public string ExcludeFiles;

        }
        public class DynFileConfig
        {
            [XmlAttribute]
            public string Folder;
            [XmlAttribute]
            public string Exclude;
            
        }
        public class VarConfig
        {
            [XmlAttribute]
            public string Name;
            [XmlAttribute]
            public string Value;
        }

        public abstract string BuildSetupExe();
    }
}
