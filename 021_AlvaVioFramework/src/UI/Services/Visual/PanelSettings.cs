using System.Collections.Generic;

namespace AlvaVio.Framework.UI.Services.Visual
{
    /// <summary>
    /// Состояние панелей окна редактора: видимость панелей контекста и свойств, свёрнутые группы
    /// панели контекста
    /// </summary>
    public class PanelSettings
    {
        public PanelSettings()
        {
            ResetToDefaults();
        }

        public bool IsContextPanelVisible { get; set; }

        public bool IsSettingsPanelVisible { get; set; }

        public List<string> CollapsedContextGroups { get; set; }

        /// <summary>
        /// Раскрытые узлы деревьев панелей
        /// </summary>
        public List<ExpandedNodes> ExpandedNodes { get; set; }

        /// <summary>
        /// Восстановление умолчаний: панели видны, группы развёрнуты
        /// </summary>
        public void ResetToDefaults()
        {
            IsContextPanelVisible = true;
            IsSettingsPanelVisible = true;
            CollapsedContextGroups = new List<string>();
            ExpandedNodes = new List<ExpandedNodes>();
        }
    }
}
