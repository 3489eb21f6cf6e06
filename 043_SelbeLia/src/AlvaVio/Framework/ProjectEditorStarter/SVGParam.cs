using System.Collections.ObjectModel;
using System.Windows.Media;

using AlvaVio.Library.Helpers;

namespace AlvaVio.Framework.ProjectEditorStarter
{
    /// <summary>
    /// Base type for settings objects describing how a graphic element is parameterised; it carries
    /// no data of its own.
    /// </summary>
    public class SVGParam
    {
        public SVGParam() 
        {
        }
    }

    /// <summary>
    /// Marker subtype with no members of its own; code can tell this kind of parameter apart by its
    /// type alone.
    /// </summary>
    public class SolidFillColorParam : SVGParam
    {
        public SolidFillColorParam() : base() { }
    }

    /// <summary>
    /// Параметр SVG, используемый для состояний
    /// </summary>
    public class StateSVGParam : SVGParam
    {
        /// <summary>
        /// Имя элемента, с состояниями которого будет работать графический элемент
        /// </summary>
        public string ItemId;
        
        /// <summary>
        /// Список состояний, с которыми будет работать графический элемент
        /// </summary>
        public ObservableCollection<State> States = new ObservableCollection<State>();
    }

    /// <summary>
    /// Параметр SVG, используемый для фильтров значений
    /// </summary>
    public class FilterSVGParam : StateSVGParam
    {
    }

    //---------------------------------------------------------------------
    // Класс отображения отдельного состояния графического элемента
    public class State
    {
        ///<summary>
        /// Название состояния
        ///</summary>
        public string Name;

        ///<summary>
        /// Отображаемое название состояния
        ///</summary>
        public string DisplayName;

        ///<summary>
        /// Цвет состояния
        ///</summary>
        public Color Color;
    }
}
