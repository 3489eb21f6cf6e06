/*
 * On double-click, opens the palette subcategory that matches this folder. The templated parent's
 * cache item supplies a slash-separated RefName. Its last segment is looked up among the children
 * of the enclosing container's selected category, which is expanded and then replaced as the
 * selection.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Automation.Peers;
using System.Windows.Input;
using System.Linq;
using AlvaVio.Library.Property;
using AlvaVio.Framework.UI.Editors.BasePaletteContainer;

namespace AlvaVio.Framework.UI.Controls
{
    public class PaletteFolder : ContentControl
    {
        protected override void OnMouseDoubleClick(MouseButtonEventArgs e)
        {
            var dataContext = ((FrameworkElement)TemplatedParent).DataContext as global::AlvaVio.Framework.Core.Services.Project.ProjectCacheService.PaletteCacheItem;
            if (dataContext == null)
                return;

            var container = VisualHelper.FindAncestor<BasePaletteContainer>(this);

            // For RefName "a/b/c" the match is a child whose RefName is "c". If none matches,
            // SelectedCategory becomes null.
            var selected1 = container.SelectedCategory.Childs.
                FirstOrDefault(c => c.RefName == dataContext.RefName.Split('/').LastOrDefault());
            container.SelectedCategory.IsExpanded = true;
            container.SelectedCategory = selected1;

            base.OnMouseDoubleClick(e);
        }
    }
}
