using System.ComponentModel;
using System.Linq;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.Services;
using AlvaVio.Framework.Core.Services.Project;
using AlvaVio.Framework.Core.Services.Visual;

namespace SelbeLia.View.UI.Services
{
    /// <summary>
    /// Сервис редактирования линий окна: правка точек выделенной линии (элемента с подтипом Line).
    /// Edit включает правку выделенной линии (EditedLine) или выключает ее, если эта линия уже правится.
    /// </summary>
    [DisplayName("Сервис редактирования линий")]
    [ServiceDefinition(typeof(VisualServiceConfig))]
    public class LineEditorService : VisualService, INotifyPropertyChanged
    {
        private const string LineSubTypeName = "Line";

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Линия, точки которой правятся; null - правки нет
        /// </summary>
        public ItemInstance EditedLine { get; private set; }

        /// <summary>
        /// Единственный выделенный элемент, если это линия
        /// </summary>
        private ItemInstance SelectedLine
        {
            get
            {
                var selection = VisualInstance?.ProjectInstance?.GetService<SelectionService>()?.CurrentSelection;
                if (selection == null || selection.Count != 1)
                    return null;
                var item = selection.First;
                return item.SubTypeName == LineSubTypeName ? item : null;
            }
        }

        public bool CanEdit()
        {
            return SelectedLine != null;
        }

        public void Edit()
        {
            var line = SelectedLine;
            EditedLine = line == EditedLine ? null : line;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(EditedLine)));
        }
    }
}
