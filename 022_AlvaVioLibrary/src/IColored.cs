/*
 * Contract for objects that expose a WPF Color and a Brush.
 */
using System.Windows.Media;

namespace AlvaVio.Library
{
    public interface IColored
    {
        Color GetColor();
        Brush GetBrush();
    }
}
