/*
 * An editor control for user types that keys its default style to its own type and prefixes its
 * data context with a fixed label.
 */
using AlvaVio.Framework.UI.Editors;
using System.Windows;

namespace SelbeLia.Scheme.UI.Editors
{
    public class UserTypeEditor : BaseEditor
    {
        static UserTypeEditor()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(UserTypeEditor), new FrameworkPropertyMetadata(typeof(UserTypeEditor)));
        }

        public override string ToString()
        {
            return "Редактор пользовательских типов: " + DataContext;
        }

    }
}
