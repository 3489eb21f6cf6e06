using System;
using System.IO;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.UI.Settings;
using AlvaVio.Library;

namespace AlvaVio.Framework.UI.Helpers
{
    /// <summary>
    /// Папки среды: стандартные папки системы и пользовательские файлы проектов.
    /// </summary>
    public static class EnvironmentHelper
    {
        /// <summary>
        /// Путь внутри стандартной папки (Program - папка программы)
        /// </summary>
        public static string GetProjectsPath(EnvironmentStorages storage, string subPath)
        {
            Environment.SpecialFolder folder;
            switch (storage)
            {
                case EnvironmentStorages.CommonDocuments:
                    folder = Environment.SpecialFolder.CommonDocuments;
                    break;
                case EnvironmentStorages.CommonAppData:
                    folder = Environment.SpecialFolder.CommonApplicationData;
                    break;
                case EnvironmentStorages.MyDocuments:
                    folder = Environment.SpecialFolder.MyDocuments;
                    break;
                case EnvironmentStorages.Program:
                    return Path.Combine(ApplicationHlp.ProgramFolder, subPath ?? "");
                default:
                    folder = Environment.SpecialFolder.ApplicationData;
                    break;
            }
            return Path.Combine(Environment.GetFolderPath(folder), subPath ?? "");
        }

        /// <summary>
        /// Файл пользовательских настроек проекта (в своей папке проекта среди настроек пользователя)
        /// </summary>
        public static string GetProjectUserSettingsPath(string projectName)
        {
            return Path.Combine(AppStatic.Instance.UserSettingsFolder, "Projects", projectName, "ProjectSettings.xml");
        }

        /// <summary>
        /// Папка файлов фильтров представления проекта (рядом с пользовательскими настройками проекта)
        /// </summary>
        public static string GetFiltersPath(ProjectInstance project)
        {
            return Path.Combine(Path.GetDirectoryName(GetProjectUserSettingsPath(project.Name)), "Filters");
        }
    }
}
