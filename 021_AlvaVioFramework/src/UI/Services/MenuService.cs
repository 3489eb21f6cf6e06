/*
 * Declares the MenuHandler delegate, which takes a MenuArgs, and the four-valued MenuSource enum,
 * where VisualAndData is zero.
 */
using System.Windows;
using System.Windows.Media;
using AlvaVio.Framework.Core.DataModel.Instances;
using System.Windows.Controls;
using AlvaVio.Framework.Core.DataModel;

namespace AlvaVio.Framework.UI.Services
{
    public delegate void MenuHandler(MenuArgs args);

    public enum MenuSource
    {
        VisualAndData,
        Data,
        Visual,
        None
    }
}
