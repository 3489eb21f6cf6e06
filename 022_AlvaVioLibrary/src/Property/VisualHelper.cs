/*
 * Static helpers for walking WPF element trees: upward searches by type, by a non-null property or
 * toward a service provider, and downward enumeration of descendants. Most upward walks recurse
 * through VisualTreeHelper.GetParent; some variants use the logical tree or fall back to it.
 * Downward walks read logical children for content elements and visual children otherwise.
 * FindService chains FindWindowAncestor with IServiceProvider.GetService, and ShowNotModalMessage
 * opens a topmost window holding the text.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;

namespace AlvaVio.Library.Property
{
    public static class VisualHelper
    {
        /// <summary>
        /// Returns the nearest element, starting with par itself, whose named property reads
        /// non-null by reflection; elements without that property are skipped. An element with no
        /// visual parent returns null before its property is read, and a non-FrameworkElement ends
        /// the search with null.
        /// </summary>
        public static FrameworkElement FindAncestorNotNull(object par, string Property)

        {
            var element = par as FrameworkElement;
            if (element == null)
                return null;
            var parent = VisualTreeHelper.GetParent(element);
            if (parent == null)
                return null;


            Type type = element.GetType();

            System.Reflection.PropertyInfo property = type.GetProperty(Property);
            if (property != null)
            {
                var val = property.GetValue(element, null);
                if (val != null) return element;
            }
            return FindAncestorNotNull(parent, Property);
        }

        /// <summary>
        /// Walks visual parents only, excluding par itself, comparing by reference; true once
        /// ancestor is met, false at the root.
        /// </summary>
        public static bool HasAncestor(DependencyObject par, object ancestor)
        {
            while (par != null)
            {
                par = VisualTreeHelper.GetParent(par);
                if (par == ancestor)
                    return true;
            }

            return false;
        }
        /// <summary>
        /// Returns par itself when it is already a T, else the nearest visual ancestor of type T,
        /// or default(T) when par is not a DependencyObject or the root is reached.
        /// </summary>
        public static T FindAncestor<T>(this object par)

        {
            var element = par as DependencyObject;
            if (element == null)
                return default(T);
            if (element is T)
                return (T)par;
            var parent = VisualTreeHelper.GetParent(element);
            if (parent != null)
                return FindAncestor<T>(parent);
            return default(T);
        }

        /// <summary>
        /// Same search as FindAncestor but through logical parents.
        /// </summary>
        public static T FindLogicAncestor<T>(object par)
        {
            var element = par as DependencyObject;
            if (element == null)
                return default(T);
            if (element is T)
                return (T)par;
            var parent = LogicalTreeHelper.GetParent(element);
            if (parent != null)
                return FindLogicAncestor<T>(parent);
            return default(T);
        }

        public static T FindVisualOrLogicalAncestor<T>(object par)
        {
            var element = par as DependencyObject;
            if (element == null)
                return default(T);
            if (element is T)
                return (T)par;
            // Each step prefers the visual parent and takes the logical parent only when there is
            // none, so elements with no visual parent can still reach a T.
            var parent = VisualTreeHelper.GetParent(element);
            if (parent == null)
                parent = LogicalTreeHelper.GetParent(element);
            if (parent != null)
                return FindVisualOrLogicalAncestor<T>(parent);
            return default(T);
        }

        /// <summary>
        /// Returns default(T) when no IServiceProvider is found; the provider's result is cast
        /// directly to T.
        /// </summary>
        public static T FindService<T>(object obj)
        {
            var sp = FindWindowAncestor<IServiceProvider>(obj);
            if (sp == null)
                return default(T);
            var srv = (T)sp.GetService(typeof(T));
            return srv;
        }

        /// <summary>
        /// Climbs visual parents until par is a T. On reaching a Window that is not a T, it goes no
        /// higher and instead searches the owner window's descendants, returning the first T. It
        /// returns default(T) when there is no owner or no match.
        /// </summary>
        public static T FindWindowAncestor<T>(object par)

        {
            var element = par as DependencyObject;
            if (element == null)
                return default(T);
            if (element is T)
                return (T)par;
            if (element is Window)
            {
                var owner = ((Window)element).Owner;
                if (owner == null)
                    return default(T);
                var res = FindObjectChildren<T>(owner);
                if (res.Count() == 0)
                    return default(T);
                return res.First();
            }
            var parent = VisualTreeHelper.GetParent(element);
            if (parent != null)
                return FindWindowAncestor<T>(parent);
            return default(T);
        }

        /// <summary>
        /// Lazy, depth-first, pre-order enumeration of all descendants of type T: a matching node
        /// is yielded before its own descendants.
        /// </summary>
        public static IEnumerable<T> FindObjectChildren<T>(object source)

        {
            if (source == null)
                yield break;
            // With an object argument this binds to the object overload of GetChildObjects.
            var childs = GetChildObjects(source);
            foreach (var child in childs)
            {
                if (child == null)
                    continue;
                if (child is T)
                    yield return (T)child;
                var ph = FindObjectChildren<T>(child);
                foreach (var phElement in ph)
                    yield return phElement;
            }
        }
        /// <summary>
        /// Content elements expose children through the logical tree, and only DependencyObject
        /// entries are kept; everything else yields its visual children by index.
        /// </summary>
        public static IEnumerable GetChildObjects(object parent)
        {
            if (parent == null)
                yield break;
            ContentElement contentElement = parent as ContentElement;
            if (contentElement != null)
            {
                foreach (object obj in LogicalTreeHelper.GetChildren((DependencyObject)contentElement))
                {
                    if (!(obj is DependencyObject))
                        continue;
                    yield return obj;
                }
            }
            else
            {
                for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent as DependencyObject); i++)
                    yield return VisualTreeHelper.GetChild(parent as DependencyObject, i);
            }
        }

        /// <summary>
        /// Same pre-order traversal as FindObjectChildren but limited to DependencyObject; the call
        /// below binds to the DependencyObject overload of GetChildObjects.
        /// </summary>
        public static IEnumerable<T> FindChildren<T>(this DependencyObject source) where T : DependencyObject
        {
            if (source != null)
            {
                var childs = GetChildObjects(source);
                foreach (var child in childs)
                {
                    if (child != null && child is T)
                        yield return (T)child;

                    foreach (var descendant in FindChildren<T>(child))
                        yield return descendant;
                }
            }
        }
        /// <summary>
        /// Chosen over the object overload whenever the argument is statically a DependencyObject;
        /// it yields the same children.
        /// </summary>
        public static IEnumerable<DependencyObject> GetChildObjects(this DependencyObject parent)
        {
            if (parent == null)
                yield break;

            if (parent is ContentElement)
            {
                //use the logical tree for content elements
                foreach (object obj in LogicalTreeHelper.GetChildren(parent))
                {
                    var depObj = obj as DependencyObject;
                    if (depObj == null) continue;
                    yield return (DependencyObject)obj;
                }
            }
            else
            {
                //use the visual tree per default
                int count = VisualTreeHelper.GetChildrenCount(parent);
                for (int i = 0; i < count; i++)
                {
                    yield return VisualTreeHelper.GetChild(parent, i);
                }
            }
        }

        /// <summary>
        /// Includes element itself and matches the exact runtime type only, so subclasses of type
        /// are passed over; null once the visual root is passed.
        /// </summary>
        public static DependencyObject GetAncestorByType(DependencyObject element, Type type)
        {
            if (element == null) return null;
            if (element.GetType() == type) return element;
            return GetAncestorByType(VisualTreeHelper.GetParent(element), type);
        }
        public static bool IsDescendant(Visual reference, Visual node)
        {
            bool found = false;
            // Each step prefers FrameworkElement.Parent when it is a Visual and otherwise the
            // visual parent, so node counts as a descendant of reference along either link. A node
            // equal to reference returns true.
            for (Visual visual = node; visual != null; visual = (Visual)((visual as FrameworkElement) != null ? ((FrameworkElement)visual).Parent as Visual : (Visual)null) ?? VisualTreeHelper.GetParent((DependencyObject)visual) as Visual)
            {
                if (visual == reference)
                {
                    found = true;
                    break;
                }
            }
            return found;
        }

        public static void ShowNotModalMessage(string msg)
        {
            // The window is shown with Show, not ShowDialog, so the caller continues at once.
            var w = new Window() { Topmost = true };
            w.Content = new TextBlock() { Text = msg };
            w.Show();
        }

        #region xceed http://xceed.com/blog/wpf/2012/12/how-to-find-wpf-logical-and-visual-parents/
        /// <summary>
        /// Excludes child itself: the first parent from GetParentObject that is a T is returned,
        /// and null when the chain ends.
        /// </summary>
        public static T TryFindParent<T>(DependencyObject child) where T : DependencyObject
        {
            DependencyObject parentObject = GetParentObject(child);
            if (parentObject == null)
                return null;

            T parent = parentObject as T;
            if (parent != null)
            {
                return parent;
            }
            else
            {
                return TryFindParent<T>(parentObject);
            }
        }
        /// <summary>
        /// This method is an alternative to WPF's
        /// <see cref="VisualTreeHelper.GetParent"/> method, which also
        /// supports content elements. Keep in mind that for content element,
        /// this method falls back to the logical tree of the element!
        /// </summary>
        /// <param name="child">The item to be processed.</param>
        /// <returns>The submitted item's parent, if available. Otherwise null.</returns>
        public static DependencyObject GetParentObject(DependencyObject child)
        {
            if (child == null)
                return null;
            ContentElement childContentElement = child as ContentElement;

            if (childContentElement != null)
            {
                // The content parent is tried first, then the logical Parent of a
                // FrameworkContentElement; other content elements with no content parent give
                // null.
                DependencyObject parent = ContentOperations.GetParent(childContentElement);
                if (parent != null)
                    return parent;

                FrameworkContentElement fce = childContentElement as FrameworkContentElement;
                return fce != null ? fce.Parent : null;
            }

            // if it's not a ContentElement, rely on VisualTreeHelper
            return VisualTreeHelper.GetParent(child); ; ;
        }
        #endregion
    }
}
