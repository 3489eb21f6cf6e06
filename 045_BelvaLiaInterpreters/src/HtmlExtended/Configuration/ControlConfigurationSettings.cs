/*
 * Holds the id, folder, file names and module paths of one control type for the JavaScript
 * generator. All eight values are set once by the constructor and only read afterwards.
 * FilesConfigurationManager builds instances and JsonInterpreter consumes them.
 */
using BelvaLia.Interpreters.Core.Elements;

namespace BelvaLia.Interpreters.HtmlExtended.Configuration
{
    public sealed class ControlConfigurationSettings
    {
        private string typeId;
        /// <summary>
        /// TypeFolder is relative to the output directory, and TypeFile and ControlsFile carry no
        /// extension.
        /// </summary>
        private string typeFolder;
        private string typeFile;
        private string controlsFile;
        private string controllerFile;
        private string modelFile;
        /// <summary>
        /// Both dependency values include their single quotes, e.g. 'controls/Btn1/Btn1Type', so
        /// they go into generated JavaScript as string literals unchanged.
        /// </summary>
        private string typeDependency;
        private string controlDependency;

        public ControlConfigurationSettings(string typeId, string typeFolder, string typeFile, string controlsFile,
            string controllerFile, string modelFile, string typeDependency, string controlDependency)
        {
            this.typeId = typeId;
            this.typeFolder = typeFolder;
            this.typeFile = typeFile;
            this.controlsFile = controlsFile;
            this.controllerFile = controllerFile;
            this.modelFile = modelFile;
            this.typeDependency = typeDependency;
            this.controlDependency = controlDependency;
        }

        public string TypeId { get { return typeId; } }
        public string TypeFolder { get { return typeFolder; } }
        public string TypeFile { get { return typeFile; } }
        public string ControlsFile { get { return controlsFile; } }
        public string ControllerFile { get { return controllerFile; } }
        public string ModelFile { get { return modelFile; } }
        public string TypeDependency { get { return typeDependency; } }
        public string ControlDependency { get { return controlDependency; } }
    }
}
