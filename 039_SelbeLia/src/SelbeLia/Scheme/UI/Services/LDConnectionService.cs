/*
 * Connection service for LD schemes that treats POU usage elements as the elements connections are
 * computed against. It refreshes the layout when a POU usage is linked to a power line or when an
 * element's expansion changes. GetCoords reports no rectangle for a POU inside a collapsed power
 * line. Otherwise it converts the base rectangle into the coordinate space of ElementsInstance's
 * visual element by walking the visual tree. The link handler is subscribed on attach and removed
 * in Dispose, both times on ElementsInstance.
 */
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services;
using AlvaVio.Framework.Designer.Common;
using DesignerProperties = AlvaVio.Framework.Designer.Common.DesignerProperties;
using AlvaVio.Framework.UI.Helpers;
using SelbeLia.Scheme.Common;
using SelbeLia.Scheme.Services;
using System.ComponentModel;
using System.Linq;
using System.Windows;

namespace SelbeLia.Scheme.UI.Services
{
    [ServiceDefinition(typeof(LDConnectionServiceConfig))]
    [DisplayName("Сервис расчета соединений в схеме LD")]
    public class LDConnectionService : SchemeConnectionService
    {
        /// <summary>
        /// Returns null until an elements instance is present; otherwise only its POU usage
        /// children are returned.
        /// </summary>
        protected override ItemInstance[] GetIntersectElements()
        {
            var elementsInstance = ElementsInstance;
            if (elementsInstance is null)
            {
                return null;
            }
            return elementsInstance.GetChildElements(SchemeTypes.POUUsage).ToArray();
        }

        protected override void OnInstanceAttached()
        {
            base.OnInstanceAttached();
            var elementsInstance = ElementsInstance;
            if (elementsInstance != null)
            {
                elementsInstance.ChildItemLinkChanged += ItemInstance_ChildItemLinkChanged;
            }
        }

        private void ItemInstance_ChildItemLinkChanged(ItemInstance sender, NotifyItemLinkChangedEventEventArgs e)
        {
            // A link made to a node or to a line comes in as AddLink.
            if (e.Action == NotifyItemLinkChangedAction.AddLink)
            {
                // Only a link between a POU usage and a power line triggers a refresh; other added
                // links are ignored.
                if (e.OtherItem.ItemType.Is(SchemeTypes.PowerLine)
                    && e.Item.ItemType.Is(SchemeTypes.POUUsage))
                {
                    RefreshOnLayoutUpdated();
                }
            }
        }

        protected override void ItemInstance_ChildItemPropertyChanged(ItemInstance sender, NotifyItemPropertyChangedEventEventArgs e)
        {
            base.ItemInstance_ChildItemPropertyChanged(sender, e);
            // Expanding or collapsing changes which POUs have coordinates at all, so the layout is
            // recalculated.
            if (e.PropertyType == DesignerProperties.IsExpanded)
            {
                RefreshOnLayoutUpdated();
            }
        }

        protected override Rect? GetCoords(ItemInstance POU)
        {
            var powerLine = POU.FindParent(SchemeTypes.PowerLine);
            if (powerLine != null && !powerLine.GetPropertyValue<bool>(DesignerProperties.IsExpanded))
            {
                return null;
            }

            var coords = base.GetCoords(POU);
            if (!coords.HasValue)
            {
                return coords;
            }

            // Only the size is kept. The origin is reset to zero, so the translation below maps
            // the element's own top-left corner.
            coords = new Rect(0, 0, coords.Value.Width, coords.Value.Height);

            var cont = VisualInstance.VisualCreator.VisualElement as FrameworkElement;

            // Climbs from the POU to the first ancestor that is a direct child of the root visual
            // container, stacking each step. If the top of the tree is reached first, the editor
            // helper's coordinates are returned instead.
            var stack = new System.Collections.Generic.Stack<ItemInstance>();
            var item = POU;
            stack.Push(item);
            while (!VisualInstance.VisualContainer.Childs.ContainsKey(item.Id.ToString()))
            {
                if (item.Parent is null)
                {
                    return EditorHelper.GetCoords(POU);
                }
                item = item.Parent;
                stack.Push(item);
            }

            var vi = VisualInstance;
            var el = ElementsInstance;
            // Stack enumeration starts with the last item pushed, the outermost ancestor. The loop
            // therefore descends one visual container for each non-group item present there.
            // Reaching ElementsInstance records its visual element as the target coordinate space.
            foreach (var i in stack)
            {
                if (!i.ItemType.Is(CommonItems.GroupItem) && vi.VisualContainer.Childs.ContainsKey(i.Id.ToString()))
                {
                    vi = vi.VisualContainer[i];
                    if (i == el)
                    {
                        cont = vi.VisualCreator.VisualElement as FrameworkElement;
                    }
                }
            }

            var fe = vi.VisualCreator.VisualElement as FrameworkElement;
            // If ElementsInstance was never passed, cont remains the root visual element and the
            // point is expressed relative to it.
            var p = fe.TranslatePoint(new Point(coords.Value.X, coords.Value.Y), cont);
            
            return new Rect(p.X, p.Y, coords.Value.Width, coords.Value.Height);
        }
                
        public override void Dispose()
        {
            var elementsInstance = ElementsInstance;
            if (elementsInstance != null)
            {
                // The handler is removed from whatever ElementsInstance holds now, so this matches
                // the subscription only if it is the same instance as at attach time.
                elementsInstance.ChildItemLinkChanged -= ItemInstance_ChildItemLinkChanged;
            }
            base.Dispose();
        }
    }
}
