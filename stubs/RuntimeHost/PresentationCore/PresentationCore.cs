// Stand-in for WPF's PresentationCore (System.Windows.Media.Imaging, System.Windows.Input), which Mono
// does not have. The native runtime's process is a Windows desktop program that always has WPF; here
// only the types that the runtime support layer names on the host's start and run paths exist, so that
// its classes load: the image cache of IProjectHlp (a dictionary of BitmapSource) and the input hook
// that SelbeLiaCommon35Initializer adds. There is no input device behind it: PreProcessInput never fires.
using System.Reflection;

[assembly: AssemblyVersion("4.0.0.0")]
[assembly: AssemblyTitle("PresentationCore stand-in for the runtime host under Mono")]

namespace System.Windows.Media.Imaging
{
    public abstract class BitmapSource
    {
    }
}

namespace System.Windows.Input
{
    public delegate void PreProcessInputEventHandler(object sender, PreProcessInputEventArgs e);

    public class PreProcessInputEventArgs : EventArgs
    {
    }

    public sealed class InputManager
    {
        private static readonly InputManager _current = new InputManager();

        public static InputManager Current => _current;

        public event PreProcessInputEventHandler PreProcessInput;
    }
}

namespace System.Windows
{
    // 013's IUIService.ShowDialog takes a text alignment; classes that name it load only where the type exists
    public enum TextAlignment
    {
        Left,
        Right,
        Center,
        Justify,
    }
}
