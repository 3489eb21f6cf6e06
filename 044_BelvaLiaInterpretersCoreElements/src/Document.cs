/*
 * Document is a ShapeElement with a recursive search that collects descendants whose runtime type
 * exactly equals a given Type. It never includes the root itself.
 */
using System;
using System.Collections.Generic;


namespace BelvaLia.Interpreters.Core.Elements
{
    public class Document : ShapeElement
    {
        public Document() : base()
        { }

        /// <summary>
        /// Results come back in depth-first pre-order: each child is placed before its own matches.
        /// </summary>
        public IList<IElement> FindElementsWithType(Type elementType, IElement root) {
            IList<IElement> descendants = new List<IElement>();
            foreach (var child in root.Children)
            {
                // Recursion continues below every child, so matches under non-matching children
                // are found too.
                if (child.GetType() == elementType)
                {
                    // The check uses exact type equality, so subclasses are skipped. A search for
                    // PanelElement does not return a StackPanelElement, though matching children
                    // beneath it are still found.
                    descendants.Add(child);
                }
                foreach (var descendant in FindElementsWithType(elementType, child))
                    descendants.Add(descendant);

            }
            return descendants;
        }
    }
}
