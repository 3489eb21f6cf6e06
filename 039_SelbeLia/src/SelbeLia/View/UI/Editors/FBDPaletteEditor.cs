/*
 * Palette editor that uses its own theme style and starts in table view.
 */
namespace SelbeLia.View.UI.Editors;

using System.Windows;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.UI.Controls;

public class FBDPaletteEditor : BasePaletteEditor
{
    static FBDPaletteEditor() => DefaultStyleKeyProperty.OverrideMetadata(typeof(FBDPaletteEditor), new FrameworkPropertyMetadata(typeof(FBDPaletteEditor)));

    /// <summary>
    /// Table view is switched on at construction.
    /// </summary>
    public FBDPaletteEditor() => IsTableView = true;
}
