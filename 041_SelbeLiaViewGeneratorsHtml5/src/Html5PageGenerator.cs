/*
 * Writes a page-based HMI into OutputDirectory. Every embedded manifest resource of the assembly
 * is first unpacked to files. The Root is then adapted, pages are built by a PageGenerator and
 * handed to the static HMISerializer, followed by the adapted root's links and events.
 */
using AlvaVio.Framework.Core.Services.Project.LongOperations;
using SelbeLia.View.Generators.Html5.Adapter;
using SelbeLia.View.Model.DataModel;
using SelbeLia.View.Model.Interfaces;
using BelvaLia.Interpreters.Core;
using System;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;

namespace SelbeLia.View.Generators.Html5
{
    internal class Html5PageGenerator : ICodeGenerator
    {
        #region Private data

        /// <summary>
        /// Prefix removed from manifest resource names before they are mapped to file paths.
        /// </summary>
        private const string RES_NAMESPACE = "SelbeLia.View.Generators.Html5.Resources";

        private Features features;

        #endregion Private data

        #region ICodeGenerator members

        public Action<ModelBridgeMessageEventArgs> WriteLog { get; set; }

        public Action<ModelBridgeExceptionEventArgs> WriteException { get; set; }

        public string OutputDirectory { get; set; }

        public void Generate(Root root, ILongOperation longOperation = null)
        {
            // HMISerializer is static, so its directory must be set before the serializer calls
            // below write there.
            HMISerializer.OutputDirectory = OutputDirectory;
            UnpackResources();



            AdaptedRoot adaptedRoot = RootToHTML5Adapter.Adapt(root);

            PageGenerator pageGenerator = new PageGenerator();
            HMISerializer.CreateHTML(pageGenerator.Process(adaptedRoot));
            HMISerializer.SerializeLinks(adaptedRoot.OptimizedConHol);
            HMISerializer.CreateEvents(adaptedRoot.AdaptedEventsContainer);
        }

        #endregion ICodeGenerator members

        #region Unpacking resources

        /// <summary>
        /// Copies each manifest resource of the executing assembly to a file under OutputDirectory.
        /// </summary>
        private void UnpackResources()
        {
            foreach (string name in Assembly.GetExecutingAssembly().GetManifestResourceNames())
            {
                UnpackResource(name);
            }
        }

        private void UnpackResource(string name)
        {
            using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(name))
            {
                IOHelper.CopyStreamToFile(stream, Path.Combine(OutputDirectory, GetResourcePhysicalName(name)));
            }
        }

        /// <summary>
        /// Removes RES_NAMESPACE and splits on each dot that is followed by a letter or digit. All
        /// parts but the last become folders, and the last becomes the extension. For example,
        /// "…Resources.css.site.css" leaves ".css.site.css", which splits into "", "css", "site",
        /// "css" and gives css/site.css.
        /// </summary>
        private string GetResourcePhysicalName(string name)
        {
            string result = string.Empty;
            var parts = Regex.Split(name.Replace(RES_NAMESPACE, string.Empty), @"(?![a-zA-Z0-9])\.(?=[a-zA-Z0-9])", RegexOptions.Compiled);
            result = parts[0];
            for (int i = 1; i < parts.Length - 1; i++)
            {
                result = Path.Combine(result, parts[i]);
            }
            result += @"." + parts[parts.Length - 1];

            return result;
        }

        #endregion Unpacking resources

        #region ICodeGenerator members

        public Features Features
        {
            get
            {
                return features;
            }
        }

        #endregion ICodeGenerator members
    }
}
