/*
 * Turns the model's translated screen tasks into controller tasks and function-block metadata on
 * the root node, and binds each task's parameter connections. Standard function-block metadata is
 * taken once, from the first task only. Every task then becomes a ControllerTask carrying its
 * generated JavaScript and its own function-block metadata. After that, its parameters'
 * connections are processed against the root node.
 */
using BelvaLia.Interpreters.Core;
using BelvaLia.Interpreters.Core.Elements;
using BelvaLia.Interpreters.Core.Elements.Tasks;
using System.Linq;

namespace SelbeLia.View.Generators.Html5.Bridge.Processors
{
    /// <summary>
    /// Предоставляет функционал для процессинга задач экрана
    /// </summary>
    public class ScreenTasksProcessor
    {
        public static void ProcessTasks(SelbeLia.View.Model.DataModel.Root root, ProcessingContext ctx)
        {
            if (root.ScreenTasks != null)
            {
                // The cast throws InvalidCastException unless ScreenTasks is an object array, and
                // the foreach below casts each element to JSTask.
                var screenTasks = (object[])root.ScreenTasks;
                if (screenTasks.Count() > 0)
                {
                    // Standard metadata is read from the first task alone and renamed with a
                    // prefix, so a block named TON is stored as StandardFB.TON.
                    foreach (var standardFb in (screenTasks.First() as STtoJS.JSTask).StandardFBMetadata)
                    {
                        var standardMetadata = ProcessFBMetadata(standardFb);
                        standardMetadata.Name = "StandardFB." + standardFb.Name;
                        ctx.RootNode.StandartFBMetadata.Add(standardMetadata);
                    }
                }

                foreach (STtoJS.JSTask jsTask in screenTasks)
                {
                    // Every task gets the same fixed Interval of 1000 and the same name, whatever
                    // its source.
                    var controllerTask = new ControllerTask
                    {
                        Interval = 1000,
                        GeneratedJS = jsTask.JSCode,
                        Name = "generatedTask"
                    };

                    foreach (var fb in jsTask.FBMetadata)
                    {
                        var functionBlockMetadata = ProcessFBMetadata(fb);

                        controllerTask.Metadata.Add(functionBlockMetadata);

                    }

                    ctx.RootNode.Tasks.Add(controllerTask);

                    ProcessTaskParameters(jsTask.Metadata, ctx);
                }
            }
        }

        /// <summary>
        /// Процессинг "параметров задачи"
        /// </summary>
        /// <param name="taskMetadata"></param>
        /// <param name="ctx"></param>
        private static void ProcessTaskParameters(TranslatorST.Metadata.TaskMetadata taskMetadata, ProcessingContext ctx)
        {
            // A task without metadata or parameters is skipped, as is any parameter without
            // connections.
            if (taskMetadata != null && taskMetadata.Parameters != null)
            {
                foreach (var param in taskMetadata.Parameters)
                {
                    if (param.Connections != null)
                    {
                        // ConnectionsProcessor receives a view-model Parameter holding only the
                        // ID. Each translator connection becomes a view-model Connection with its
                        // enum direction turned into text and UpdateType set. It is processed with
                        // the root node as holder and ScreenTask as the source type.
                        var vm_parameter = new SelbeLia.View.Model.DataModel.Parameter
                        {
                            ID = param.ID
                        };
                        foreach (var connection in param.Connections)
                        {
                            var vm_connection = new SelbeLia.View.Model.DataModel.Connection();
                            vm_connection.Direction = connection.Direction.ToString();
                            vm_connection.Target = connection.Target;
                            vm_connection.UpdateType = true;
                            ConnectionsProcessor.Process(ctx.RootNode, vm_parameter, vm_connection, ctx.RootNode.ServerVariables, ctx, ConnectionSourceType.ScreenTask);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Copies the block's hash and name, and adds one PropertyMetadata per variable. Access is
        /// converted by a numeric cast, so the two enums must share their underlying values.
        /// </summary>
        private static FunctionBlockMetadata ProcessFBMetadata(TranslatorST.Metadata.FBMetadata fb)
        {
            var functionBlockMetadata = new FunctionBlockMetadata
            {
                HashCode = fb.HashCode,
                Name = fb.Name
            };

            foreach (var property in fb.VarMetadata)
            {
                var propertyMetadata = new PropertyMetadata
                {
                    HashCode = property.HashCode,
                    Name = property.Name,
                    Type = property.Type,
                    Retain = property.Retain,
                    CustomMetadata = property.CustomMetadata,
                    Access = (AccessEnum)property.Access,
                    Value = property.Value
                };

                functionBlockMetadata.VarMetadata.Add(propertyMetadata);
            }

            return functionBlockMetadata;
        }
    }
}
