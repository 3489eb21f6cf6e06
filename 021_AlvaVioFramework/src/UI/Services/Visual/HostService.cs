using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.Services;
using AlvaVio.Framework.Core.Services.Visual;
using AlvaVio.Framework.UI.Services.Visual.Document;
using AlvaVio.Library.Persistence;
using SelbeLia.Scheme.Services;

namespace AlvaVio.Framework.UI.Services.Visual
{
    /// <summary>
    /// Сервис окна редактора: открытые документы элементов, активный документ и активная панель легенды
    /// </summary>
    [DisplayName("Сервис хоста")]
    [Description("Открывает документы элементов и хранит активный документ и активную панель легенды")]
    [ServiceDefinition(typeof(HostServiceConfig))]
    public class HostService : VisualService, INotifyPropertyChanged
    {
        private VisualInstance _activeDocument;
        private string _activeLegendPanel;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Открытые документы
        /// </summary>
        public ObservableCollection<VisualInstance> Documents { get; } = new ObservableCollection<VisualInstance>();

        /// <summary>
        /// Состояние панелей окна
        /// </summary>
        public PanelSettings PanelSettings { get; } = new PanelSettings();

        /// <summary>
        /// Активный документ
        /// </summary>
        public VisualInstance ActiveDocument
        {
            get { return _activeDocument; }
            set
            {
                if (_activeDocument == value) return;
                _activeDocument = value;
                NotifyPropertyChanged(this, nameof(ActiveDocument), PropertyChanged);
            }
        }

        /// <summary>
        /// Тип активной панели легенды
        /// </summary>
        public string ActiveLegendPanel
        {
            get { return _activeLegendPanel; }
            private set
            {
                if (_activeLegendPanel == value) return;
                _activeLegendPanel = value;
                NotifyPropertyChanged(this, nameof(ActiveLegendPanel), PropertyChanged);
            }
        }

        /// <summary>
        /// Активировать панель легенды указанного типа
        /// </summary>
        public void SetActiveLegendPanel(string type)
        {
            ActiveLegendPanel = type;
        }

        /// <summary>
        /// Открывает документ элемента: уже открытый документ элемента (с тем же контекстом, если он задан)
        /// активируется, если не требуется новое окно; иначе создаётся визуальное представление, указанное
        /// в DocumentService элемента или его родителя (тогда открывается документ родителя), а без него -
        /// сопоставленное элементу или заданное его адаптером редактора (SelbeLia.InstanceTypeName), и его контекстом
        /// становится contextItem.
        /// Возвращает null, если у элемента нет документа (элемент со своим диалогом открывает диалог, ProjectEditorControl.OpenDoc).
        /// </summary>
        public VisualInstance OpenDocument(ItemInstance inst, bool activate = true, bool newWindow = false,
            string context = null, ItemInstance contextItem = null)
        {
            if (inst == null) return null;
            var documentService = inst.FindService<DocumentService>(true);
            // Элемент внутри документа (элемент экрана, узел Elements, блок схемы) открывается документом элемента,
            // которому принадлежит DocumentService; элемент со своим диалогом (переменная) документа не имеет
            if (documentService?.VisualType != null && documentService.ItemInstance != inst && inst.GetService<DialogService>() != null) return null;
            if (documentService?.VisualType != null) inst = documentService.ItemInstance;
            var document = newWindow ? null : Documents.FirstOrDefault(d => d.ItemInstance == inst &&
                (string.IsNullOrEmpty(context) || d.GetService<DocumentContextService>()?.ContextFullPath == context));
            if (document == null)
            {
                IEditorAdapter editorAdapter = null;
                var visualType = documentService?.VisualType ?? VisualContainerService.GetVisualType(inst, VisualInstance.VisualType, out editorAdapter);
                if (visualType == null) return null;
                document = visualType.CreateInstance(VisualInstance, inst);
                if (editorAdapter != null)
                {
                    // Редактор элемента с адаптером (отчёт, узел, протокол) создаёт сам адаптер, как в VisualContainerService
                    document.VisualCreator.SetVisualElement(editorAdapter.GetEditor(document));
                }
                var contextService = document.GetService<DocumentContextService>();
                if (contextService != null && contextItem != null)
                {
                    contextService.Item = contextItem;
                }
                Documents.Add(document);
            }
            if (activate)
            {
                ActiveDocument = document;
            }
            return document;
        }

        /// <summary>
        /// Ветви (дополнительные деревья) редактора
        /// </summary>
        public ObservableCollection<Branch> Branches { get; } = new ObservableCollection<Branch>();

        private VisualInstance _mainTreeInstance;

        /// <summary>
        /// Визуальный экземпляр главного дерева редактора: при первом чтении - дерево проекта (AlvaVio.Tree.Editor)
        /// над элементом редактора (корнем проекта), которое показывает шаблон HostControl
        /// </summary>
        public VisualInstance MainTreeInstance
        {
            get
            {
                return _mainTreeInstance ?? (_mainTreeInstance = VisualInstance.CreateVisualInstanceByType(null, "AlvaVio.Tree.Editor",
                    VisualInstance, VisualInstance.ItemInstance, false, false, null));
            }
            set { _mainTreeInstance = value; }
        }

        /// <summary>
        /// Открывает ветвь: новое представление того же визуального типа для элемента visualInstance
        /// </summary>
        public Branch OpenBranch(VisualInstance visualInstance)
        {
            var branchInstance = VisualInstance.CreateVisualInstanceByType(null, visualInstance.VisualType, VisualInstance,
                visualInstance.ItemInstance, false, true, null);
            var branch = new Branch(branchInstance, Branches);
            Branches.Add(branch);
            return branch;
        }

        /// <summary>
        /// Закрывает документ
        /// </summary>
        public void CloseDocument(VisualInstance document)
        {
            if (!Documents.Remove(document)) return;
            if (ActiveDocument == document)
            {
                ActiveDocument = Documents.LastOrDefault();
            }
            document.Dispose();
        }
    }

    [SerializationType(SerializationType.Xml, typeof(Persistance.PersistHostServiceConfig))]
    public class HostServiceConfig : VisualServiceConfig
    {
    }
}
