using System.Collections.ObjectModel;
using AlvaVio.Framework.Core.DataModel.Instances;

namespace AlvaVio.Framework.UI.Services.Visual
{
    /// <summary>
    /// Сервис слоёв редактора: элемент, дочерние элементы которого - слои, и редактируемые (активные) слои
    /// </summary>
    public class LayerService : Core.Services.Visual.VisualService
    {
        private readonly ObservableCollection<VisualInstance> _activeLayers = new ObservableCollection<VisualInstance>();

        /// <summary>
        /// Элемент слоёв (слои - его дочерние элементы)
        /// </summary>
        public ItemInstance LayersInstance
        {
            get { return VisualInstance.ItemInstance; }
        }

        /// <summary>
        /// Визуальные экземпляры активных слоёв
        /// </summary>
        public ObservableCollection<VisualInstance> ActiveLayers
        {
            get { return _activeLayers; }
        }
    }
}
