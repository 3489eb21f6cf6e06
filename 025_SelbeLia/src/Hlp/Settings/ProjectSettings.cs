/*
 * Loads the project settings from the Objects category of a tree item and carries the project's
 * Sphera settings.
 */
using AlvaVio.Library;
using SelbeLia.Common;

namespace SelbeLia.Hlp.Settings
{
    public class ProjectSettings : SettingsBase
    {
        private SpheraProjectSettings _spheraProject;

        public static ProjectSettings Load(ITreeItemHlp item)
        {
            return (ProjectSettings)Load(item, new ProjectSettings(), CatID.Objects, (int)PropID.Objects.ProjectSettings);
        }

        public ProjectSettings()
        {
        }

        public SpheraProjectSettings SpheraProjectSettings
        {
            get
            {
                return _spheraProject;
            }
            set
            {
                _spheraProject = value;
            }
        }

        public override void Save()
        {
            // Unlike the base Save, this one also calls ApplyChange with a message after writing
            // the property.
            Save(true, @"Сохранение настроек проекта.");   
        }
    }
}
