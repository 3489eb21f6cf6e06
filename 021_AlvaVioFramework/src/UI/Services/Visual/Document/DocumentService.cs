using System.ComponentModel;
using System.Xml.Serialization;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services;
using AlvaVio.Framework.Core.Services.Base.Persistance;
using AlvaVio.Framework.Core.Services.Item;
using AlvaVio.Framework.Core.Services.Visual;
using AlvaVio.Library.Persistence;

namespace AlvaVio.Framework.UI.Services.Visual.Document
{
    /// <summary>
    /// Сервис документа элемента: называет визуальный тип, которым элемент открывается как документ
    /// в HostService
    /// </summary>
    [DisplayName("Сервис документа")]
    [Description("Открывает элемент как документ в окне редактора")]
    [ServiceDefinition(typeof(DocumentServiceConfig))]
    public class DocumentService : ItemService
    {
        /// <summary>
        /// Визуальный тип документа из конфигурации сервиса, или null, если он не задан
        /// </summary>
        public VisualType VisualType
        {
            get
            {
                var name = (ServiceConfig as DocumentServiceConfig)?.VisualType;
                return string.IsNullOrEmpty(name) ? null : TypesManager.Instance.GetVisualType(name);
            }
        }

        /// <summary>
        /// Можно ли открыть элемент как документ в указанном хосте: у элемента есть DocumentService или редактор
        /// в хосте (сопоставленный тип или адаптер редактора)
        /// </summary>
        public static bool CanOpenDocument(ItemInstance inst, HostService hostService, bool activate, bool newWindow)
        {
            return inst != null && hostService != null && (inst.FindService<DocumentService>(true)?.VisualType != null ||
                VisualContainerService.GetVisualType(inst, hostService.VisualInstance.VisualType, out _) != null);
        }

        /// <summary>
        /// Открывает элемент как документ в указанном хосте; null, если документа у элемента нет
        /// </summary>
        public static VisualInstance OpenDocument(ItemInstance inst, HostService hostService, bool activate, bool newWindow)
        {
            if (!CanOpenDocument(inst, hostService, activate, newWindow)) return null;
            return hostService.OpenDocument(inst, activate, newWindow);
        }
    }

    [SerializationType(SerializationType.Xml, typeof(PersistDocumentServiceConfig))]
    public class DocumentServiceConfig : ItemServiceConfig
    {
        /// <summary>
        /// Имя визуального типа документа
        /// </summary>
        public string VisualType { get; set; }
    }

    [XmlRoot("DocumentService")]
    public class PersistDocumentServiceConfig : PersistServiceBaseConfig
    {
        [XmlAttribute]
        public string VisualType { get; set; }

        public override void RestoreObject(object obj, object context)
        {
            base.RestoreObject(obj, context);
            ((DocumentServiceConfig)obj).VisualType = VisualType;
        }
    }
}
