/*
 * Keeps a project's stored version in step with the version its config declares current. A new
 * project gets the config's version written into its root. DoUpdateIfNeed compares the root's
 * ProjectVersion and RequiredProjectVersion with the current version. It applies the config's
 * changes to an older project, or asks the user to confirm opening a project that requires a newer
 * version, and then calls the DoGenericUpdate hook.
 */
using System;
using System.ComponentModel;
using System.Windows;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Instances.Events;
using AlvaVio.Framework.Core.Properties;
using AlvaVio.Framework.Core.Services.Store;
using AlvaVio.Library;

namespace AlvaVio.Framework.Core.Services.Project.VersionConverter
{
    [DisplayName("Сервис конвертации проекта в новые версии")]
    [ServiceDefinition(typeof(ProjectVersionConverterServiceConfig), LoadOrder = 20)]
    [ServiceRegisterType(typeof(ProjectVersionConverterService))]
    public class ProjectVersionConverterService : ProjectService
    {
        /// <summary>
        /// These are static, so they affect every instance. SkipConvertation returns before any
        /// check and before DoGenericUpdate, while ForceConvertation suppresses only the
        /// confirmation prompt.
        /// </summary>
        public static bool SkipConvertation = false;
        public static bool ForceConvertation = false;

        /// <summary>
        /// Once the user agrees, this instance does not ask again.
        /// </summary>
        private bool _openWarningWasShown;

        protected override void OnInstanceAttached()
        {          
            ProjectInstance.ProjectEvent += ProjectInstanceOnProjectEvent;
            ProjectInstance.ProjectChecking += ProjectInstanceOnProjectChecking;
        }

        /// <summary>
        /// Empty hook for subclasses; it runs during CheckProject with that call's flag and error
        /// list.
        /// </summary>
        protected virtual void ProjectInstanceOnProjectChecking(object sender, NotifyProjectCheckingEventArgs args)
        {
        }

        private void ProjectInstanceOnProjectEvent(object sender, NotifyProjectEventEventArgs e)
        {
            if (e.Action == NotifyProjectAction.Creating)
            {
                Config.SetVersionInProject(ProjectInstance.RootItem);
            }
        }

        public void DoUpdateIfNeed()
        {
            if (SkipConvertation)
                return;
            var currect = Config.CurrentVersion;
            var version = VersionFromString(ProjectInstance.RootItem.GetPropertyValue<string>(CommonProperties.ProjectVersion));
            var required = VersionFromString(ProjectInstance.RootItem.GetPropertyValue<string>(CommonProperties.RequiredProjectVersion));

            // For example, with current 2.1 and stored 1.5, ApplyChange receives 1.5; a missing
            // stored version reads as 0.0 and is converted.
            if (version < currect)
            {
                Config.ApplyChange(version, this);
            }
            else if (required > currect && !_openWarningWasShown && !ForceConvertation)
            {
                // Without a UI service, the project opens without a prompt; any answer other than
                // yes aborts with UserActionException.
                var ui = ProjectInstance.GetService<IUIService>();
                if (ui != null)
                {
                    var message = string.Format(Resources.ProjectVersionConverterService_DoUpdateIfNeed_, required, currect);
                    var answer = ui.ShowDialog(message, new string[] { Resources.ProjectVersionConverterService_DoUpdateIfNeed_Да, Resources.ProjectVersionConverterService_DoUpdateIfNeed_Нет }, textAlign: TextAlignment.Center);
                    if (answer != Resources.ProjectVersionConverterService_DoUpdateIfNeed_Да)
                        throw new UserActionException("Отказ открытия проекта");
                    _openWarningWasShown = true;
                }
            }
            DoGenericUpdate();
        }

        protected virtual void DoGenericUpdate()
        {
        }

        /// <summary>
        /// Null or empty gives 0.0; otherwise Version.Parse throws on text it cannot parse,
        /// including a single component such as "1".
        /// </summary>
        public static Version VersionFromString(string s)
        {
            if (string.IsNullOrEmpty(s))
                return new Version(0,0);
            return Version.Parse(s);
        }

        protected ProjectVersionConverterServiceConfig Config
        {
            get { return (ProjectVersionConverterServiceConfig) ServiceConfig; }
        }

        
    }
}
