/*
 * A DragThumb subclass whose static constructor re-keys its default style to this type, so it
 * keeps the base thumb behaviour but uses its own theme template.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace AlvaVio.Framework.UI.Decorators
{
    public class DeclarationDecorator : AlvaVio.Framework.Designer.UI.Thumbs.DragThumb
    {
        static DeclarationDecorator()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(DeclarationDecorator), new FrameworkPropertyMetadata(typeof(DeclarationDecorator)));
        }
    }
}
