/*
 * Turns a view model Root into generated output. A model bridge fills a processing context's root
 * node with conversion types, data types, base types, windows, protocol and screen-task data. The
 * windows are then merged into the type list, the start screen is flagged, a page builder runs,
 * and a JSON interpreter writes the result into OutputDirectory. Bridge messages and exceptions go
 * to the WriteLog and WriteException callbacks, and bridge resources are saved to files. When
 * CommonSettings.GenerateNewHMI is set, an Html5PageGenerator also writes into the same directory.
 */
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.Services.Project.LongOperations;
using SelbeLia.View.Generators.Html5.Bridge;
using SelbeLia.View.Generators.Html5.Bridge.Processors;
using SelbeLia.View.Model.DataModel;
using SelbeLia.View.Model.Interfaces;
using BelvaLia.Interpreters.Core;
using BelvaLia.Interpreters.Core.Elements;
using BelvaLia.Interpreters.Core.Elements.Actions.Convertations;
using BelvaLia.Interpreters.Core.Elements.Base;
using BelvaLia.Interpreters.Html;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace SelbeLia.View.Generators.Html5
{
    public class Html5CodeGenerator : ICodeGenerator
    {
        private Features features;
        /// <summary>
        /// Also holds the output directory: the OutputDirectory property reads and writes it here,
        /// so saved resources, the page generator and the final interpretation share one folder.
        /// </summary>
        private JsonInterpreter interpereter;

        public Html5CodeGenerator()
        {
            features = new Features();
            interpereter = new JsonInterpreter();
        }

        public void Generate(Root root, ILongOperation longOperation = null)
        {
            using (var ctx = new ProcessingContext())
            {
                var bridge = new Html5ModelBridge();
                // Handlers are attached before any processing, so messages, resources and
                // exceptions raised while processing the root node already reach them.
                bridge.Message += Bridge_Message;
                bridge.ProcessResource += Bridge_ProcessResource;
                bridge.ExceptionOccurred += bridge_ExceptionOccurred;
                bridge.ProcessRootNode(ctx.RootNode, root);

                ProcessConvertationTypes(root, ctx);

                ProcessDataTypes(root, ctx);

                // Types get a fresh brush dictionary, while mnemoschemes below get the root node's
                // Resources, so only the second pass collects into the shared resources.
                var brush = new Dictionary<string, Tuple<string, Size>>();
                bridge.Process(root, root.Types, brush, ctx).ToList().ForEach(x => ctx.RootNode.BaseTypes.Add(x));
                // Element, parameter and complex-value lookups filled while processing types are
                // cleared, so the mnemoscheme pass starts without them; BaseTypes stay on the root
                // node.
                ctx.Elements.Clear();
                ctx.Parameters.Clear();
                ctx.ComplexValues.Clear();
                bridge.Process(root, root.Mnemoschemes, ctx.RootNode.Resources, ctx).ToList().ForEach(x => ctx.RootNode.Windows.Add(x));

                ProtocolProcessor.Process(root, ctx, bridge);

                ScreenTasksProcessor.ProcessTasks(root, ctx);

                // Server variables collected on the root node are appended to the project-wide
                // list only after protocol and screen-task processing.
                ctx.RootNode.ProjectServerVariables.AddRange(ctx.RootNode.ServerVariables);

                setStartScreen(root, ctx.RootNode);

                ctx.RootNode.MergedTypes = MergeTypes(ctx.RootNode);

                // Runs again after MergedTypes is assigned, because setStartScreen searches
                // MergedTypes.
                setStartScreen(root, ctx.RootNode);

                var pageBuilder = new PageBuilder();
                pageBuilder.Process(ctx.RootNode);
                if (CommonSettings.GenerateNewHMI)
                {
                    // The page generator gets this generator's OutputDirectory and the same long
                    // operation.
                    var htmlGenerator = new Html5PageGenerator() { OutputDirectory = this.OutputDirectory };
                    htmlGenerator.Generate(root, longOperation);
                }

                if (longOperation != null)
                {
                    longOperation.Tick("интерпретация");
                }
                // Interpretation runs last on the fully built root node, inside the using block
                // while the context is still alive.
                interpereter.Process(ctx.RootNode, longOperation);
            }
        }

        /// <summary>
        /// Marks the merged element whose Id equals the root's StartScreen ItemID string. Nothing
        /// changes when no start screen is set, no element matches, or the match is not a
        /// WindowElement.
        /// </summary>
        private void setStartScreen(Root root, RootNode rootNode)
        {
            if (root.StartScreen != null)
            {
                var startScreen = rootNode.MergedTypes.FirstOrDefault(x => x.Id == root.StartScreen.ItemID.ToString());
                if (startScreen != null && startScreen is WindowElement)
                {
                    (startScreen as WindowElement).IsStartScreen = true;
                }
            }
        }

        /// <summary>
        /// Returns the BaseTypes list itself, with each window appended whose Id no entry already
        /// has, so BaseTypes is changed in place. For example, base types A,B and windows B,C give
        /// A,B,C, where B is the base type.
        /// </summary>
        private IList<IElement> MergeTypes(RootNode root)
        {
            var result = root.BaseTypes;
            foreach (var window in root.Windows)
            {
                if (result.FirstOrDefault(x => x.Id == window.Id) == null)
                {
                    result.Add(window);
                }
            }
            return result;
        }

        /// <summary>
        /// Stores each given element's recursive count in its TotalElementsCount.
        /// </summary>
        private void CountElements(IList<IElement> elements, RootNode rootNode)
        {
            foreach (var element in elements)
            {
                element.TotalElementsCount = CountSubElements(element, rootNode);
            }
        }

        /// <summary>
        /// An element with a TypeId contributes its base type's TotalElementsCount, or 0 if no base
        /// type matches. An element without a TypeId contributes 1. A frame then adds its target
        /// window's count, and each child adds its own. For example, an untyped element with two
        /// untyped leaf children gives 3.
        /// </summary>
        private int CountSubElements(IElement element, RootNode rootNode)
        {
            var result = 0;
            if (!string.IsNullOrEmpty(element.TypeId))
            {
                var type = rootNode.BaseTypes.FirstOrDefault(x => x.Id == element.TypeId);
                if (type != null)
                {
                    result += type.TotalElementsCount;
                }
            }
            else
            {
                result = 1;
            }
            if (element is FrameElement)
            {
                var frameElement = element as FrameElement;
                if (!string.IsNullOrEmpty(frameElement.Target))
                {
                    var target = rootNode.Windows.FirstOrDefault(x => x.Id == frameElement.Target);
                    if (target != null)
                    {
                        result += CountSubElements(target, rootNode);
                    }
                }
            }
            foreach (var child in element.Children)
            {
                result += CountSubElements(child, rootNode);
            }
            return result;
        }

        private void ProcessConvertationTypes(Root root, ProcessingContext ctx)
        {
            foreach (var type in root.ConverterTypes)
            {
                CustomConvertation res = null;
                res = ConvertationProcessor.ProcessType(type, ctx);
                // Converter types for which ProcessType returns null are skipped.
                if (res != null)
                {
                    ctx.RootNode.ConvertationTypes.Add(res);
                }
            }
        }

        private void ProcessDataTypes(Root root, ProcessingContext ctx)
        {
            ctx.RootNode.DataTypes = DataTypesProcessor.ProcessTypes(root.DataTypes, ctx);

            // Only objects whose exact runtime type is EnumPropertyDescription are indexed, keyed
            // by STType; ToDictionary throws ArgumentException if two of them share an STType.
            ctx.RootNode.EnumsDataTypes = ctx.RootNode.DataTypes.Where(x => x.GetType() == typeof(EnumPropertyDescription)).ToDictionary(x => x.STType);
        }

        #region ICodeGenerator members

        public string OutputDirectory
        {
            get
            {
                return interpereter.OutputDirectory;
            }
            set
            {
                interpereter.OutputDirectory = value;
            }
        }

        public Action<ModelBridgeMessageEventArgs> WriteLog { get; set; }

        public Action<ModelBridgeExceptionEventArgs> WriteException { get; set; }

        public Features Features
        {
            get
            {
                return features;
            }
        }

        #endregion ICodeGenerator members

        #region event handlers

        private void bridge_ExceptionOccurred(object sender, ModelBridgeExceptionEventArgs e)
        {
            WriteException(e);
        }

        private void Bridge_Message(object sender, ModelBridgeMessageEventArgs e)
        {
            WriteLog(e);
        }

        private void Bridge_ProcessResource(object sender, ModelBridgeResourceEventArgs e)
        {
            // A null resource leaves the event args untouched.
            if (e.Resource == null) return;
            string filename = e.Resource.FileNameToSave;
            // The file goes under OutputDirectory. On success the path reported back is only the
            // file name, relative to that directory.
            bool result = SelbeLia.View.Model.Helpers.ResourceHelper.SaveResourceToFile(e.Resource, System.IO.Path.Combine(OutputDirectory, filename));
            if (result)
            {
                e.RelativePath = filename;
                e.IsProcessed = true;
            }
            else
                e.IsProcessed = false;
        }

        #endregion event handlers
    }
}
