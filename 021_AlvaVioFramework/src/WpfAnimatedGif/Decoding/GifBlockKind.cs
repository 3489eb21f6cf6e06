/*
 * Internal enum of four block kinds: Control, GraphicRendering, SpecialPurpose and Other.
 */
using System.Windows.Interop;
using WpfAnimatedGif.Decoding;

namespace WpfAnimatedGif.Decoding
{
    enum GifBlockKind { Control, GraphicRendering, SpecialPurpose, Other }
}
