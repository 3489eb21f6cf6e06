/*
 * Builds every output path and per-type naming bundle that the JavaScript generator uses. All
 * members are static. Fixed paths are combined from the folder and file constants with the
 * platform separator, and per-type names are an identifier plus the Type or Control suffix.
 * GetUserTypeSettings takes that identifier from the element's Id, while GetPredefinedTypeSettings
 * maps the element's runtime type to the name of a shared control template. Returned file paths
 * carry no extension; callers add it.
 */
using BelvaLia.Interpreters.Core;
using BelvaLia.Interpreters.Core.Elements;
using System;
using System.IO;
using System.Text.RegularExpressions;

namespace BelvaLia.Interpreters.HtmlExtended.Configuration
{
    public sealed class FilesConfigurationManager
    {
        private const string ScriptsFolder = "scripts";
        private const string ControlsFolder = "controls";
        private const string CoreFolder = "core";
        private const string ServerFolder = "server";
        private const string SourcesFolder = "sources";
        private const string ConnectionFolder = "connection";
        private const string FunctionBlocksFolder = "functionBlocks";
        private const string STFolder = "ST";
        private const string TasksFolder = "tasks";
        /// <summary>
        /// Resolves to scripts/core/functionBlocks/ST/tasks, where each task's generated script is
        /// written.
        /// </summary>
        private static string STTasksFolder = Path.Combine(ScriptsFolder, CoreFolder, FunctionBlocksFolder, STFolder, TasksFolder);
        private static string ControlsSubfolder = Path.Combine(ScriptsFolder, ControlsFolder);

        public const string Metadata = "Metadata";
        public const string Login = "Login";
        public const string LoginType = "LoginType";
        /// <summary>
        /// Resolves to scripts/controls/Login/LoginType.
        /// </summary>
        private static string LoginTypePath = Path.Combine(ScriptsFolder, ControlsFolder, Login, LoginType);
        private const string TypeSuffix = "Type";
        private const string ControlSuffix = "Control";
        private const string RootElement = "Scheme";
        private const string ControlFactoryConfigFilename = "ControlFactoryConfig";
        private const string TypeFactoryConfigFilename = "ControlTypeFactoryConfig";
        private const string TaskListFilename = "TaskList";
        private const string StandardFBMetadata = "standardFBMetadata";
        private const string StandardFBFolder = "standardFB";
        private const string ProtocolSettingsFilename = "SourcesSettings";
        private const string GlobalFolder = "global";
        private const string GlobalSettingsFilename = "GlobalSettingsType";
        private const string TypeDescriptionConfigFilename = "Types";
        private const string ProjectConnectionsFilename = "ProjectConnections";
        private const string ProjectServerVariablesFilename = "ProjectServerVariables";
        
        // Получить настройки для пользовательского типа.
        public static ControlConfigurationSettings GetUserTypeSettings(IElement type)
        {
            string identifier = string.Empty;
            identifier = type.Id;
            
            return new ControlConfigurationSettings(type.Id, GetTypeFolder(identifier), GetTypeFilename(identifier),
                GetControlsFilename(identifier), string.Empty, string.Empty, GetTypeDependency(identifier), GetControlDependency(identifier));
        }

        // Получить настройки типа из конфигурации.
        public static ControlConfigurationSettings GetPredefinedTypeSettings(IElement type)
        {
            // RoleAttribute is the name used when no branch below replaces it.
            string buf = type.RoleAttribute;

            // The branches form one else-if chain, so the first test that matches decides. Tests
            // written as GetType() == typeof(...) match only that exact class, while the is tests
            // for GeometryElement, PanelElement and CustomSVGControl also match derived classes.
            if (type.GetType() == typeof(TextBoxElement))
            {
                var input = ((TextBoxElement)(type)).InputType;
                // Password maps to TextBox and Input maps to MemoEdit; any other input type keeps
                // RoleAttribute.
                switch (input)
                {
                    case TextBoxElementTypes.Password:
                        buf = "TextBox";
                        break;
                    case TextBoxElementTypes.Input: 
                            buf = "MemoEdit";
                        break;
                }
            }
            else if (type.GetType() == typeof(LabelElement))
            {
                buf = "Label";
            }
            else if (type.GetType() == typeof(WindowElement))
            {
                // A start screen maps to Screen whatever its role. Otherwise a role starting with
                // Wrap and digits maps to Window; this includes Wrap3 and also Wrap3x, since the
                // pattern has no end anchor. Any other role is kept.
                if (((WindowElement)(type)).IsStartScreen)
                {
                    buf = "Screen";
                }
                else if (buf != null && Regex.IsMatch(buf, @"^Wrap\d+"))
                {
                    buf = "Window";
                }
            }
            else if (type.GetType() == typeof(ButtonElement))
            {
                buf = "Button";
            }
            else if (type.GetType() == typeof(ToggleButtonElement))
            {
                buf = "ToggleButton";
            }
            else if (type.GetType() == typeof(ProgressBarElement))
            {
                buf = "ProgressBar";
            }
            else if (type.GetType() == typeof(TabControlElement))
            {
                buf = "TabControl";
            }
            else if (type.GetType() == typeof(TabControlItemElement))
            {
                buf = "TabControlItem";
            }
            else if (type is GeometryElement)
            {
                // Only these three roles share the Geometry template; other geometry roles keep
                // their own name.
                if (type.RoleAttribute == "Arrow" ||
                   type.RoleAttribute == "Rect" ||
                   type.RoleAttribute == "Oval")
                {
                    buf = "Geometry";
                }
            }
            else if (type.GetType() == typeof(DockPanelElement))
            {
                buf = "DockPanel";
            }
            else if (type.GetType() == typeof(TaskBarElement))
            {
                buf = "TaskBar";
            }
            else if (type.GetType() == typeof(StackPanelElement))
            {
                buf = "StackPanel";
            }
            else if (type is PanelElement)
            {
                // A panel with role TabItemPanel reuses the TabControlItem template, the same as
                // TabControlItemElement.
                if (type.RoleAttribute == "TabItemPanel")
                {
                    buf = "TabControlItem";
                }
                else
                {
                    buf = "Panel";
                }
            }
            else if (type.GetType() == typeof(TableElement))
            {
                buf = "GridPanel";
            }
            else if (type is CustomSVGControl)
            {
                buf = "CustomSvg";
            }

            // The chosen name drives every path; for example, Button gives scripts/controls/Button
            // with ButtonType and ButtonControl.
            return new ControlConfigurationSettings(buf, GetTypeFolder(buf), GetTypeFilename(buf),
                GetControlsFilename(buf), string.Empty, string.Empty, GetTypeDependency(buf), GetControlDependency(buf));
        }

        public static string GetControlFactoryConfigPath()
        {
            return Path.Combine(ControlsSubfolder, ControlFactoryConfigFilename);
        }

        public static string GetTypeFactoryConfigPath()
        {
            return Path.Combine(ControlsSubfolder, TypeFactoryConfigFilename);
        }

        public static string GetTypeDescriptionConfigPath()
        {
            return Path.Combine(ControlsSubfolder, TypeDescriptionConfigFilename);
        }

        public static string GetLoginTypePath()
        {
            return LoginTypePath;
        }

        public static string GetSchemeTypeFilePath()
        {
            // Resolves to scripts/controls/Scheme/SchemeType.
            return GetTypeFullpath(RootElement);
        }

        public static string GeTasksPath()
        {
            return STTasksFolder;
        }

        public static string GetTasksListPath()
        {
            // The task list sits one level above the ST tasks folder, at
            // scripts/core/functionBlocks/TaskList.
            return Path.Combine(ScriptsFolder, CoreFolder, FunctionBlocksFolder,  TaskListFilename);
        }

        public static string GetProtocolSettingsPath()
        {
            return Path.Combine(ScriptsFolder, ServerFolder, SourcesFolder, ProtocolSettingsFilename);
        }
        public static string GetGlobalSettingsPath()
        {
            return Path.Combine(ScriptsFolder, CoreFolder, GlobalFolder, GlobalSettingsFilename);
        }
        public static string GetStandardFBMetadataPath()
        {
            return Path.Combine( new[] { ScriptsFolder, CoreFolder, FunctionBlocksFolder, StandardFBFolder, StandardFBMetadata});
        }

        public static string GeMetadataSuffix()
        {
            return Metadata;
        }

        public static string GetProjectConnectionsFilePath()
        {
            return Path.Combine(ScriptsFolder, CoreFolder, ConnectionFolder, ProjectConnectionsFilename);
        }
        public static string GetProjectServerVariablesFilePath()
        {
            return Path.Combine(ScriptsFolder, CoreFolder, ConnectionFolder, ProjectServerVariablesFilename);
        }

        private static string GetTypeFilename(string identifier)
        {
            return identifier + TypeSuffix;
        }

        private static string GetTypeFolder(string identifier)
        {
            return Path.Combine(ControlsSubfolder, identifier);
        }

        private static string GetTypeFullpath(string identifier)
        {
            return Path.Combine(GetTypeFolder(identifier), GetTypeFilename(identifier));
        }

        private static string GetControlsFilename(string identifier)
        {
            return identifier + ControlSuffix;
        }

        private static string GetTypeDependency(string identifier)
        {
            // Unlike the file paths, dependency strings omit the scripts folder, always use
            // forward slashes and include their quotes; for example, Btn1 gives
            // 'controls/Btn1/Btn1Type'.
            return String.Format("'{0}/{1}/{2}'", ControlsFolder, identifier, GetTypeFilename(identifier));
        }

        private static string GetControlDependency(string identifier)
        {
            return String.Format("'{0}/{1}/{2}'", ControlsFolder, identifier, GetControlsFilename(identifier));
        }
    }
}
