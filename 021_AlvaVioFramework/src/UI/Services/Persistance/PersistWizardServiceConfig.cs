using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;
using AlvaVio.Framework.Core.Services.Base.Persistance;
using AlvaVio.Framework.UI.Services.Visual;

namespace AlvaVio.Framework.UI.Services.Persistance
{
    /// <summary>
    /// XML settings for the wizard service; each Wizard element becomes one WizardConfig.
    /// </summary>
    [XmlRoot("WizardService")]
    public class PersistWizardServiceConfig : PersistServiceBaseConfig
    {
        /// <summary>
        /// Получение или задание списка визардов.
        /// </summary>
        [XmlArray]
        [XmlArrayItem("Wizard")]
        [DisplayName("Визарды")]
        public List<WizardConfig> Wizards { get; set; }

        /// <summary>Загружает настройки сервиса из указанного объекта конфигурации.</summary>
        /// <param name="obj">Объект конфигурации сервиса.</param>
        /// <param name="context">Контекст загрузки настроек.</param>
        public override void RestoreObject(
            object obj,
            object context)
        {
            // The base settings are restored first, then the wizard list is applied.
            base.RestoreObject(obj, context);

            WizardServiceConfig config = (WizardServiceConfig)obj;
            // The same list instance is handed over, so the service and this object share it, and
            // null passes through as is.
            config.Wizards = Wizards;
        }
    }
}
