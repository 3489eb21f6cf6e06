using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.Services;
using SelbeLia.Scheme.Common;
using SelbeLia.Scheme.Services.CompileService;

namespace SelbeLia.Scheme.Services
{
    /// <summary>
    /// Сервис типа POU (программы, функции, функционального блока): узлы алгоритма, параметров и
    /// деклараций, связи входов и выходов экземпляров на схеме.
    /// </summary>
    [Browsable(false)]
    [DisplayName("Сервис типа POU")]
    [ServiceDefinition(typeof(POUTypeServiceConfig))]
    public class POUTypeService : BasePOUService
    {
        private ItemInstance _algoritmInstance;
        private ItemInstance _declarationInstance;

        /// <summary>
        /// Узел алгоритма (схема или текст ST).
        /// </summary>
        public ItemInstance AlgoritmInstance
        {
            get
            {
                if (_algoritmInstance == null || _algoritmInstance.Disposed)
                    _algoritmInstance = Config.Scheme.FindOne(ItemInstance, null);
                return _algoritmInstance;
            }
        }

        /// <summary>
        /// Узел деклараций: локальные переменные и экземпляры вызываемых блоков.
        /// </summary>
        public ItemInstance DeclarationInstance
        {
            get
            {
                if (_declarationInstance == null || _declarationInstance.Disposed)
                    _declarationInstance = Config.Declarations.FindOne(ItemInstance, null);
                return _declarationInstance;
            }
        }

        private ItemInstance _connectionsInstance;

        /// <summary>
        /// Узел соединений схемы.
        /// </summary>
        public ItemInstance ConnectionsInstance
        {
            get
            {
                if (_connectionsInstance == null || _connectionsInstance.Disposed)
                    _connectionsInstance = ((POUTypeServiceConfig)Config).Connections.FindOne(ItemInstance, null);
                return _connectionsInstance;
            }
        }

        /// <summary>
        /// Декларации (экземпляры) этого типа POU: элементы, ссылающиеся на него.
        /// </summary>
        public IEnumerable<ItemInstance> PouDeclarations => ItemInstance.FollowLink(CommonLinks.Reference, LinkDirection.Backward);

        public IEnumerable<ItemInstance> Declarations
        {
            get
            {
                var declarations = DeclarationInstance;
                return declarations == null ? Enumerable.Empty<ItemInstance>() : declarations.ManagementService.GetUngroupedChilds(true);
            }
        }

        public bool IsFunction => ItemTypeChecker.IsFunction(ItemInstance);

        public bool IsFB => ItemTypeChecker.IsFB(ItemInstance);

        /// <summary>
        /// Выводы экземпляра usage, от которых идут связи (по порядку выводов).
        /// </summary>
        public static IEnumerable<ItemInstance> GetConnectedSources(ItemInstance usage)
        {
            var service = usage.GetService<BasePOUService>();
            if (service == null)
                return Enumerable.Empty<ItemInstance>();
            return service.Parameters.Where(io => io.Links.Any(l => l.LinkType == SchemeLinks.InLink && l.Source == io)).ToList();
        }

        /// <summary>
        /// Выводы экземпляра usage, к которым приходят связи (по порядку выводов).
        /// </summary>
        public static IEnumerable<ItemInstance> GetConnectedTargets(ItemInstance usage)
        {
            var service = usage.GetService<BasePOUService>();
            if (service == null)
                return Enumerable.Empty<ItemInstance>();
            return service.Parameters.Where(io => io.Links.Any(l => l.LinkType == SchemeLinks.OutLink && l.Target == io)).ToList();
        }

        /// <summary>
        /// Параметры типа POU (пусто, если у элемента нет сервиса POU).
        /// </summary>
        public static IEnumerable<ItemInstance> GetParameters(ItemInstance pou)
        {
            var service = pou.GetService<BasePOUService>();
            return service != null ? (IEnumerable<ItemInstance>)service.Parameters : Enumerable.Empty<ItemInstance>();
        }
    }
}
