using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Messages;
using AlvaVio.Framework.Core.Services;
using AlvaVio.Framework.Core.Services.Project;

namespace SelbeLia.Controllers.RT.Services.ProjectManager
{
    /// <summary>
    /// Сервис управления проектом: проектная сессия (циклы и сессии узлов), режим работы проекта
    /// и ошибки последней проверки конфигурации.
    /// </summary>
    [DisplayName("Сервис управления проектом")]
    [ServiceDefinition(typeof(ProjectManagerServiceConfig))]
    public class ProjectManagerService : ProjectService, INotifyPropertyChanged, IDisposable
    {
        private ProjectSession _projectSession;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Ошибки конфигурации проекта (окно проверки проекта показывает их).
        /// </summary>
        public ObservableCollection<SystemMessage> Errors { get; } = new ObservableCollection<SystemMessage>();

        /// <summary>
        /// Проектная сессия; создаётся при первом обращении.
        /// </summary>
        public ProjectSession ProjectSession
        {
            get { return _projectSession ?? (_projectSession = new ProjectSession()); }
        }

        /// <summary>
        /// Режим работы проекта (хранится в проекте); смена режима объявляется событием проекта Start/Stop.
        /// </summary>
        public ProjectModes ProjectMode
        {
            get { return ProjectInstance.ProjectMode; }
            set
            {
                if (ProjectInstance.ProjectMode == value)
                    return;
                ProjectInstance.ProjectMode = value;
                ProjectInstance.InvokeProjectEvent(new NotifyProjectEventEventArgs(value == ProjectModes.Start ? NotifyProjectAction.Start : NotifyProjectAction.Stop));
            }
        }

        protected override void OnInstanceAttached()
        {
            base.OnInstanceAttached();
            ProjectInstance.PropertyChanged += ProjectInstance_PropertyChanged;
        }

        private void ProjectInstance_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ProjectMode")
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("ProjectMode"));
        }

        public void Dispose()
        {
            if (ProjectInstance != null)
                ProjectInstance.PropertyChanged -= ProjectInstance_PropertyChanged;
            if (_projectSession != null)
            {
                _projectSession.Dispose();
                _projectSession = null;
            }
        }
    }
}
