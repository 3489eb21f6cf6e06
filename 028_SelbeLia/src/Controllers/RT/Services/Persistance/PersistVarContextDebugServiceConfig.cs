/*
 * Restores a VarContextDebugServiceConfig from its XML form. The base class restores its own
 * settings first, and then the serialized Path attribute is copied onto the target object.
 */
using System.Xml.Serialization;
using AlvaVio.Library.Persistence;
using AlvaVio.Framework.Core.Services.Base.Persistance;

namespace SelbeLia.Controllers.RT.Services.Persistance
{
    /// <summary>
    /// Класс-сериализатор для сервиса отладки контекста переменных
    /// </summary>
    [XmlRoot("VarContextDebugService")]
    public class PersistVarContextDebugServiceConfig : PersistServiceBaseConfig
    {
        [XmlAttribute()]
        public string Path { get; set; }

        public override void RestoreObject(object obj, object context)
        {
            base.RestoreObject(obj, context);

            // The cast throws InvalidCastException if obj is any other type.
            VarContextDebugServiceConfig config = (VarContextDebugServiceConfig)obj;

            config.Path = Path;
        }
    }
}
