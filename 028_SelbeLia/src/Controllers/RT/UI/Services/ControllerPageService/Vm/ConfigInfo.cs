/*
 * Holds a name, config and project as strings and raises PropertyChanged with the property's name
 * whenever any of them is set.
 */
using System.ComponentModel;

namespace SelbeLia.Controllers.RT.UI.Services.ControllerPageService.Vm
{
    public class ConfigInfo : INotifyPropertyChanged
    {
        public string Name
        {
            get { return _Name; }
            // The event fires on every assignment, even when the new value equals the old one.
            set { _Name = value; RaisePropertyChanged("Name"); }
        }
        private string _Name;

        public string Config
        {
            get { return _Config; }
            set { _Config = value; RaisePropertyChanged("Config"); }
        }
        private string _Config;

        public string Project
        {
            get { return _Project; }
            set { _Project = value; RaisePropertyChanged("Project"); }
        }
        private string _Project;

        public void RaisePropertyChanged(string name)
        {
            // Because PropertyChanged starts with an empty delegate, this call needs no null check
            // when no handler is attached.
            PropertyChanged(this, new PropertyChangedEventArgs(name));
        }
        public event PropertyChangedEventHandler PropertyChanged = delegate (object c, PropertyChangedEventArgs e) { };


        /// <summary>
        /// Assigning through the properties raises three notifications, which reach only the empty
        /// delegate since no handler can be attached yet.
        /// </summary>
        public ConfigInfo(string name, string config, string project)
        {
            Name = name;
            Config = config;
            Project = project;
        }
    }
}
