using AlvaVio.Framework.Core.DataModel.Types;

namespace AlvaVio.Framework.UI.Services
{
    /// <summary>
    /// Визуальные типы интерфейса, получаемые по имени из реестра типов (при первом обращении)
    /// </summary>
    public class UITypes
    {
        private static VisualType _editorPanel;
        public static VisualType EditorPanel
        {
            get { return _editorPanel ?? (_editorPanel = TypesManager.Instance.GetVisualType("AlvaVio.EditorPanel")); }
        }

        private static VisualType _itemsListType;
        public static VisualType ItemsListType
        {
            get { return _itemsListType ?? (_itemsListType = TypesManager.Instance.GetVisualType("AlvaVio.ItemsList")); }
        }
    }
}
