/*
 * Turns a parsed project tree into JavaScript files under OutputDirectory. Process first copies
 * every embedded resource of the assembly into that directory, then writes or rewrites files
 * there: a type file and a controls file per element with a role, the control and type factory
 * configs, the scheme file, tasks, and the protocol, global, connection, variable and login
 * settings. Several settings files are JSON wrapped in a define([], function () { return ... })
 * module. The controls files and factory configs are built by reading a template already in
 * OutputDirectory and replacing placeholder tokens. Every path comes from
 * FilesConfigurationManager without an extension, and .js is appended here.
 */
using BelvaLia.Interpreters;
using BelvaLia.Interpreters.Core;
using BelvaLia.Interpreters.Core.Elements;
using BelvaLia.Interpreters.Core.Elements.Base;
using BelvaLia.Interpreters.Core.Elements.Connection;
using BelvaLia.Interpreters.Core.Elements.Protocol;
using BelvaLia.Interpreters.Core.Elements.Tasks;
using BelvaLia.Interpreters.Serializers.Json;
using BelvaLia.Interpreters.Serializers.Json.Base;
using BelvaLia.Interpreters.HtmlExtended.Configuration;

using AlvaVio.Framework.Core.Services.Project.LongOperations;

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;

namespace BelvaLia.Interpreters.Html
{
    public class JsonInterpreter : IInterpreter
    {
        /// <summary>
        /// Prefix removed from each manifest resource name before the rest is turned into a
        /// relative path in GetResourcePhysicalName.
        /// </summary>
        const string RES_NAMESPACE = "BelvaLia.Interpreters.HtmlExtended.Resources";
        /// <summary>
        /// Appended to every extension-less path that FilesConfigurationManager returns.
        /// </summary>
        private const string JsFileExtension = ".js";

        public JsonInterpreter() { }

        /// <summary>
        /// Base of every path read or written, so it must be set before Process; Path.Combine
        /// throws on a null argument.
        /// </summary>
        public string OutputDirectory { get; set; }
        public string Name { get { return "Json Interpreter"; } }

        /// <summary>
        /// Steps run in a fixed order. UnpackResources comes first, because SerializeTypes and
        /// SerializeWindows open files in OutputDirectory that this class only reads or truncates,
        /// and those files must already exist by then. longOperation is optional and gets only two
        /// ticks: one after unpacking and one at the end.
        /// </summary>
        public void Process(RootNode root, ILongOperation longOperation = null)
        {
            // Unpack all resources to output directory
            UnpackResources();
            if (longOperation != null) longOperation.Tick("распаковка ресурсов");

            // Serialize description for elements
            SerializeTypeDescriptions(root.DataTypes);

            // Serialize window defenitions and elements
            SerializeTypes(root);
            SerializeWindows(root);

            // Serialize root settings
            SerializeRootSettings(root);

            // Serialize project connections
            SerializeProjectConnections(root.ProjectConnections);

            // Serialize project data variavbles
            SerializeProjectServerVariables(root.ProjectServerVariables);

            // Serialize login plugin type
            SerializeLogin(root);

            if (longOperation != null) longOperation.Tick("сериализация");
        }

        /// <summary>
        /// Сериализация настроек - задачи, метаданные функциональных блоков, протоколы, глобальные настройки.
        /// </summary>
        private void SerializeRootSettings(RootNode root)
        {
            // The task list file is always written, even for an empty list. The standard
            // function-block metadata file is written only when at least one task exists; with no
            // tasks it is left untouched.
            SerializeTasks(root.Tasks);
            if (root.Tasks.Count() > 0)
            {
                SerializeStandardFBMetadata(root.StandartFBMetadata);
            }

            SerializeProtocolSettings(root.ProtocolsSettings);
            SerializeGlobalSettigns(root.GlobalParameters);
        }

        /// <summary>
        /// Сериализация глобальных настроек.
        /// </summary>
        private void SerializeGlobalSettigns(IList<ComplexParameter> list)
        {
            using (var globalSettingFileStream = new FileStream(Path.Combine(OutputDirectory, FilesConfigurationManager.GetGlobalSettingsPath() + JsFileExtension), FileMode.Create, FileAccess.Write))
            using (var globalSettingStreamWriter = new StreamWriter(globalSettingFileStream))
            {
                globalSettingStreamWriter.Write("define([], function () { return ");
                JsonGlobalSettingsSerializer.Serialize(list, globalSettingStreamWriter);
                globalSettingStreamWriter.Write("});");
            }
        }

        private void SerializeLogin(RootNode root)
        {
            using (var loginFileStream = new FileStream(Path.Combine(OutputDirectory, FilesConfigurationManager.GetLoginTypePath() + JsFileExtension), FileMode.Create, FileAccess.Write))
            using (var loginStreamWriter = new StreamWriter(loginFileStream))
            {
                // Written by hand rather than by a serializer, with both values placed between
                // single quotes as they are. For example, the output is { RequestServerPrefix:
                // 'api', Language: 'en' } inside a define module.
                loginStreamWriter.WriteLine("define([], function () { return {");
                loginStreamWriter.WriteLine(" RequestServerPrefix: '" + root.RequestServerPrefix.Value + "',");
                loginStreamWriter.WriteLine(" Language: '" + root.Language.Value + "'");
                loginStreamWriter.WriteLine(" } });");
            }
        }

        /// <summary>
        /// Распаковка всех ресурсов библиотеки в рабочий каталог.
        /// </summary>
        private void UnpackResources()
        {
            // Every embedded resource of this assembly is written, in the order
            // GetManifestResourceNames returns, to the path GetResourcePhysicalName derives from
            // its name.
            var resources = Assembly.GetExecutingAssembly().GetManifestResourceNames();
            foreach (var resource in resources)
            {
                UnpackResource(resource);
            }
        }

        /// <summary>
        /// Сериализация типов в каталог controls.
        /// </summary>
        private void SerializeTypes(RootNode root)
        {
            // The order of this list fixes the argN index each type gets in both factory files.
            IList<ControlConfigurationSettings> typeSettings = new List<ControlConfigurationSettings>();
            foreach (var type in root.MergedTypes)
            {
                // Only elements with a non-empty RoleAttribute get their own files and factory
                // entries; all others are skipped.
                if (!string.IsNullOrEmpty(type.RoleAttribute))
                {
                    var newTypeSettings = FilesConfigurationManager.GetUserTypeSettings(type);
                    typeSettings.Add(newTypeSettings);

                    SerializeType(type, newTypeSettings);
                }
            }

            // Both factory files are rewritten even when no type qualified, and the placeholders
            // are then replaced with empty strings.
            CreateControlsFactoryFile(typeSettings);
            CreateTypeFactoryFile(typeSettings);
        }

        /// <summary>
        /// Serialize type to .js file.
        /// </summary>
        private void SerializeType(IElement type, ControlConfigurationSettings newTypeSettings)
        {
            // Example: an element with Id Btn1 goes to scripts/controls/Btn1, using the platform
            // separator, with files Btn1Type.js and Btn1Control.js.
            string folder = Path.Combine(OutputDirectory, newTypeSettings.TypeFolder);
            if (!Directory.Exists(folder))
            {
                Directory.CreateDirectory(folder);
            }

            string typeFile = Path.Combine(folder, newTypeSettings.TypeFile + JsFileExtension);

            // The serializer is chosen by the element's runtime type, not its declared type.
            IJsonSerializer typeSerializer = ElementSerializerFactory.GetByType(type.GetType());
            using (var typeFileStream = new FileStream(typeFile, FileMode.Create, FileAccess.Write))
            using (var typeStreamWriter = new StreamWriter(typeFileStream))
            {
                typeSerializer.Serialize(type as IRenderable, typeStreamWriter);
            }

            // These settings name the shared control template. For example, a ButtonElement maps
            // to scripts/controls/Button/ButtonControl.js, which must already exist in
            // OutputDirectory; otherwise FileMode.Open throws FileNotFoundException.
            var predefinedTypeSettings = FilesConfigurationManager.GetPredefinedTypeSettings(type);

            // Read control JS content from file
            string buf;
            using (var predefinedControlFileStream = new FileStream(Path.Combine(Path.Combine(OutputDirectory, predefinedTypeSettings.TypeFolder), predefinedTypeSettings.ControlsFile + JsFileExtension), FileMode.Open, FileAccess.Read))
            using (var predefinedControlStreamReader = new StreamReader(predefinedControlFileStream))
            {
                buf = predefinedControlStreamReader.ReadToEnd();
            }

            // Replace type placeholder with actual type name
            buf = buf.Replace(Placeholders.TypeFileDependencyPlaceholder, newTypeSettings.TypeDependency);

            // FileMode.Create overwrites a controls file left from an earlier run into the same
            // output directory.
            using (var controlFileStream = new FileStream(Path.Combine(folder, newTypeSettings.ControlsFile + JsFileExtension), FileMode.Create, FileAccess.Write))
            using (var controlStreamWriter = new StreamWriter(controlFileStream))
            {
                controlStreamWriter.Write(buf);
            }
        }

        /// <summary>
        /// Создать файл конфигурации фабрики контролов.
        /// </summary>
        private void CreateControlsFactoryFile(IList<ControlConfigurationSettings> typeSettings)
        {
            // The template is read and then overwritten in place. After this runs its placeholders
            // are gone, so a second call finds nothing to replace unless the file is restored
            // first.
            string controlFactoryConfigFile = Path.Combine(OutputDirectory, FilesConfigurationManager.GetControlFactoryConfigPath() + JsFileExtension);
            string buffer;
            using (var controlFactoryConfigFileStream = new FileStream(controlFactoryConfigFile, FileMode.Open, FileAccess.Read))
            using (var controlFactoryConfigStreamReader = new StreamReader(controlFactoryConfigFileStream))
            {
                buffer = controlFactoryConfigStreamReader.ReadToEnd();
            }

            // All three lists share one order. With settings for A and B, dependencies is
            // 'controls/A/AControl', newline, ,'controls/B/BControl'; arguments is arg0, newline,
            // ,arg1; and assignments is controlMap['A'] = arg0; followed by controlMap['B'] =
            // arg1;. IndexOf compares by reference, since ControlConfigurationSettings does not
            // override Equals, and each entry is a distinct object, so indexes run from 0 to n-1.
            string dependencies = string.Join(Environment.NewLine + ",", typeSettings.Select(x => x.ControlDependency));
            string arguments = string.Join(Environment.NewLine + ",", typeSettings.Select(x => string.Format("arg{0}", typeSettings.IndexOf(x))));
            string assignments = string.Join(Environment.NewLine, typeSettings.Select(x => string.Format("controlMap['{0}'] = arg{1};", x.TypeId, typeSettings.IndexOf(x))));

            buffer = buffer.Replace(Placeholders.ControlsFactoryArgumentsPlaceholder, arguments)
                           .Replace(Placeholders.ControlsFactoryAssignmentsPlaceholder, assignments)
                           .Replace(Placeholders.ControlsFactoryDependenciesPlaceholder, dependencies);

            // The write is tried up to eleven times. Each failure of any kind increments retry and
            // sleeps one second; the eleventh failure (retry 11 > 10) rethrows the original
            // exception.
            int retry = 0;
            while (true)
            {
                try
                {
                    using (var controlFactoryFileStream = new FileStream(controlFactoryConfigFile, FileMode.Create, FileAccess.Write))
                    using (var controlFactoryStreamWriter = new StreamWriter(controlFactoryFileStream))
                    {
                        controlFactoryStreamWriter.Write(buffer);
                        controlFactoryStreamWriter.Flush();
                    }

                    break;
                }
                catch (Exception)
                {
                    if (++retry > 10)
                        throw;
                    Thread.Sleep(1000);
                }
            }
        }

        /// <summary>
        /// Создать файл конфигурации фабрики типов.
        /// </summary>
        private void CreateTypeFactoryFile(IList<ControlConfigurationSettings> typeSettings)
        {
            // Same read, replace and overwrite steps as CreateControlsFactoryFile, but listing
            // TypeDependency entries into typeMap, and with no retry on the write.
            string typeFactoryConfigFile = Path.Combine(OutputDirectory, FilesConfigurationManager.GetTypeFactoryConfigPath() + JsFileExtension);
            string buffer;
            using (var typeFactoryConfigFileStream = new FileStream(typeFactoryConfigFile, FileMode.Open, FileAccess.Read))
            using (var typeFactoryConfigStreamReader = new StreamReader(typeFactoryConfigFileStream))
            {
                buffer = typeFactoryConfigStreamReader.ReadToEnd();
            }

            string dependencies = string.Join(Environment.NewLine + ",", typeSettings.Select(x => x.TypeDependency));
            string arguments = string.Join(Environment.NewLine + ",", typeSettings.Select(x => string.Format("arg{0}", typeSettings.IndexOf(x))));
            string assignments = string.Join(Environment.NewLine, typeSettings.Select(x => string.Format("typeMap['{0}'] = arg{1};", x.TypeId, typeSettings.IndexOf(x))));

            // The type factory template is searched for the same three ControlsFactory tokens as
            // the controls template.
            buffer = buffer.Replace(Placeholders.ControlsFactoryArgumentsPlaceholder, arguments)
                           .Replace(Placeholders.ControlsFactoryAssignmentsPlaceholder, assignments)
                           .Replace(Placeholders.ControlsFactoryDependenciesPlaceholder, dependencies);

            using (var typeFactoryFileStream = new FileStream(typeFactoryConfigFile, FileMode.Create, FileAccess.Write))
            using (var typeFactoryStreamWriter = new StreamWriter(typeFactoryFileStream))
            {
                typeFactoryStreamWriter.Write(buffer);
                typeFactoryStreamWriter.Flush();
            }
        }

        /// <summary>
        /// Сериализация задач METADATA.
        /// </summary>
        private void SerializeTasks(IEnumerable<ControllerTask> tasks)
        {
            using (var taskListFileStream = new FileStream(Path.Combine(OutputDirectory, FilesConfigurationManager.GetTasksListPath()+JsFileExtension), FileMode.Create, FileAccess.Write))
            using (var taskListSteamWriter = new StreamWriter(taskListFileStream))
            {
                // Output has the form define([], function () { return [ m1,\r\n m2,\r\n ] }).
                // Every metadata entry, the last one included, is followed by a comma, which
                // JavaScript array literals accept. An empty task list gives an empty array.
                taskListSteamWriter.Write("define([], function () { return [ ");
                foreach (var task in tasks)
                {
                    // Each task's generated code goes to
                    // scripts/core/functionBlocks/ST/tasks/<Name>.js, and that folder is not
                    // created here. Two tasks with the same Name write the same file, and the
                    // later one wins.
                    using (var taskSTFileStream = new FileStream(Path.Combine(OutputDirectory, FilesConfigurationManager.GeTasksPath(), task.Name + JsFileExtension), FileMode.Create, FileAccess.Write))
                    using (var taskSTStreamWriter = new StreamWriter(taskSTFileStream))
                    {
                        taskSTStreamWriter.Write(task.GeneratedJS);
                    }

                    JsonTaskMetadataSerializer.Serialize(task, taskListSteamWriter);
                    taskListSteamWriter.Write(",\r\n");
                }
                taskListSteamWriter.Write("] });");
            }
        }

        private void SerializeStandardFBMetadata(IList<FunctionBlockMetadata> standardFBMetadata)
        {
            // StreamWriter with a path creates or overwrites the file, the same effect as
            // FileMode.Create used elsewhere.
            using (var standardFBMetadataFileStream = new StreamWriter(Path.Combine(OutputDirectory, FilesConfigurationManager.GetStandardFBMetadataPath() + JsFileExtension)))
            {
                standardFBMetadataFileStream.Write("define([], function () { return ");
                JsonFBMetadataSerializer.Serialize(standardFBMetadata, standardFBMetadataFileStream);
                standardFBMetadataFileStream.Write("});");
            }
        }

        /// <summary>
        /// Сериализация настроек протоколов.
        /// </summary>
        private void SerializeProtocolSettings(IEnumerable<ProtocolSettings> settings)
        {
            using (var protocolSettingsFileStream = new FileStream(Path.Combine(OutputDirectory, FilesConfigurationManager.GetProtocolSettingsPath() + JsFileExtension), FileMode.Create, FileAccess.Write))
            using (var protocolTSettingsStreamWriter = new StreamWriter(protocolSettingsFileStream))
            {
                protocolTSettingsStreamWriter.Write("define([], function () { return ");
                JsonProtocolSettingsSerializer.Serialize(settings, protocolTSettingsStreamWriter);
                protocolTSettingsStreamWriter.Write("});");
            }
        }
        
        /// <summary>
        /// Сериализация описаний типов.
        /// </summary>
        private void SerializeTypeDescriptions(IList<IPropertyDescription> typeSettings)
        {
            // No define wrapper is added here; the serializer's output is the whole file.
            using (var descriptionTypeFileStream = new FileStream(Path.Combine(OutputDirectory, FilesConfigurationManager.GetTypeDescriptionConfigPath() + JsFileExtension), FileMode.Create, FileAccess.Write))
            using (var descriptionTypeStreamWriter = new StreamWriter(descriptionTypeFileStream))
            {
                JsonPropertyDescriptionSerializer.Serialize(typeSettings, descriptionTypeStreamWriter);
            }
        }

        /// <summary>
        /// Сериализация оконных элементов.
        /// </summary>
        private void SerializeWindows(RootNode root)
        {
            // FileMode.Truncate needs scripts/controls/Scheme/SchemeType.js to exist already and
            // empties it; if the file is missing it throws FileNotFoundException.
            using (var typeFileStream = new FileStream(Path.Combine(OutputDirectory, FilesConfigurationManager.GetSchemeTypeFilePath() + JsFileExtension), FileMode.Truncate, FileAccess.Write))
            using (var typeStreamWriter = new StreamWriter(typeFileStream))
            {
                IJsonSerializer rootSerializer = ElementSerializerFactory.GetByType(typeof(RootNode));
                rootSerializer.Serialize(root as IRenderable, typeStreamWriter);
            }
        }

        /// <summary>
        /// Сериализация srv.
        /// </summary>
        private void SerializeProjectConnections(IList<IConnection> connections)
        {
            using (var projectConnectionsFileStream = new FileStream(Path.Combine(OutputDirectory, FilesConfigurationManager.GetProjectConnectionsFilePath() + JsFileExtension), FileMode.Create, FileAccess.Write))
            using (var projectConnectionsStreamWriter = new StreamWriter(projectConnectionsFileStream))
            {
                projectConnectionsStreamWriter.Write("define([], function () { return ");
                JsonProjectConnectionsSerializer.Serialize(connections, projectConnectionsStreamWriter);
                projectConnectionsStreamWriter.Write("});");
            }
        }

        /// <summary>
        /// Сериализация tag.
        /// </summary>
        private void SerializeProjectServerVariables(IList<ServerVariableElement> serverVariables)
        {
            using (var projectServerVariablesFileStream = new FileStream(Path.Combine(OutputDirectory, FilesConfigurationManager.GetProjectServerVariablesFilePath() + JsFileExtension), FileMode.Create, FileAccess.Write))
            using (var projectServerVariablesStreamWriter = new StreamWriter(projectServerVariablesFileStream))
            {
                projectServerVariablesStreamWriter.Write("define([], function () { return ");
                JsonProjectServerVariablesSerializer.Serialize(serverVariables, projectServerVariablesStreamWriter);
                projectServerVariablesStreamWriter.Write("});");
            }
        }

        /// <summary>
        /// Распаковка ресурса.
        /// </summary>
        private void UnpackResource(string name)
        {
            using (var resourceStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(name))
            {
                IOHelper.CopyStreamToFile(resourceStream, Path.Combine(OutputDirectory, GetResourcePhysicalName(name)));
            }
        }

        /// <summary>
        /// Получить физическое имя ресурса.
        /// </summary>
        private string GetResourcePhysicalName(string name)
        {
            string result = string.Empty;

            // Splits on each dot followed by a letter or digit; the negative lookahead always
            // holds at a dot. Example: ...Resources.scripts.controls.Button.ButtonControl.js
            // becomes .scripts.controls.Button.ButtonControl.js, which splits into an empty first
            // part, scripts, controls, Button, ButtonControl and js.
            string [] parts = Regex.Split(name.Replace(RES_NAMESPACE, string.Empty), @"(?![a-zA-Z0-9])\.(?=[a-zA-Z0-9])", RegexOptions.Compiled);
            result = parts[0];
            // Every part but the last becomes a path segment. Path.Combine with the empty first
            // part just returns the next part, so the example gives
            // scripts/controls/Button/ButtonControl.
            for (int i = 1; i < parts.Length - 1; i++)
            {
                result = Path.Combine(result, parts[i]);
            }

            // The last part is always treated as the extension, so the example ends as
            // scripts/controls/Button/ButtonControl.js. A file name with more dots, such as
            // x.min.js, becomes folder x and file min.js.
            result += "." + parts[parts.Length - 1];

            return result;
        }
    }
}
