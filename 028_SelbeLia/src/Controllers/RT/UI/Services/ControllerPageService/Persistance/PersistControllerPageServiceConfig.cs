/*
 * XML root type named ControllerPageService for the saved window state; it holds no data.
 */
using AlvaVio.Framework.UI;
using SelbeLia.Controllers.RT.UI.Services.ControllerPageService.View;
using System.Xml.Serialization;

namespace SelbeLia.Controllers.RT.UI.Services.ControllerPageService.Persistance
{
    /// <summary>
    /// Сохраняемое состояние окна
    /// </summary>
    [XmlRoot("ControllerPageService")]
    public class PersistControllerPageServiceConfig
    {
        /// <summary>
        /// XmlSerializer needs a public parameterless constructor to create the type when reading.
        /// </summary>
        public PersistControllerPageServiceConfig()
        {
        }
    }
}
