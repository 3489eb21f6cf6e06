/*
 * Adds nothing to BitmapElement; the constructor only chains to the base constructor.
 */
using AlvaVio.Framework.UI.Services;
using System.Windows.Interop;
using System.Windows;

namespace SelbeLia.Scheme.UI.Controls
{
    public class BitmapViewPaletteElement : BitmapElement
    {
        public BitmapViewPaletteElement()
            : base()
        {
        }
   }
}
