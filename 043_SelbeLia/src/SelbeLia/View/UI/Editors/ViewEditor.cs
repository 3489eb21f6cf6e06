/*
 * Gives ViewEditor its own default style key. ToString prints a fixed caption followed by the
 * DataContext's string form, or just the caption when DataContext is null.
 */
using AlvaVio.Framework.UI.Controls;
using AlvaVio.Framework.UI.Editors;
using System.Windows;
using Instance = AlvaVio.Framework.Core.DataModel.Instances;

namespace SelbeLia.View.UI.Editors
{
    public class ViewEditor : BaseEditor
    {
        static ViewEditor()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ViewEditor), new FrameworkPropertyMetadata(typeof(ViewEditor)));
        }

        public override string ToString()
        {
            return "Редактор изображений: " + DataContext;
        }
    }
}
