/*
 * Inherits every editing and painting step from SolidColorUIEditor unchanged.
 */
namespace SelbeLia.View.UI.Editors
{
    public class MatrixColorUIEditor : SolidColorUIEditor
    {
    }
}
