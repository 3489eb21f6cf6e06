/*
 * Turns a project Root into lookup tables for HTML5 generation. The constructor merges Types with
 * Mnemoschemes and flattens every element tree into a static dictionary shared by all instances.
 * It then rebuilds the mnemoscheme trees from that dictionary, so the flattening must run first.
 * Links and events are adapted only for merged types whose Role contains "Window". Resources are
 * collected from the flat list and from SVG-role types, and the results are exposed through
 * read-only properties.
 */
using System.Collections.Generic;
using System.Linq;
using SelbeLia.View.Model.DataModel;

namespace SelbeLia.View.Generators.Html5.Adapter
{
    internal class AdaptedRoot
    {
        /// <summary>
        /// Static, so it is shared by every instance and by GetElementById; each constructor clears
        /// it before refilling, so a new AdaptedRoot replaces the lookups of the previous one.
        /// </summary>
        private static Dictionary<string, AdaptedElement> _flatList = new Dictionary<string, AdaptedElement>();

        private Dictionary<string, EventsContainer> _eventsDictionary;

        private bool? _pageAdaptation;
        private Dictionary<string, string> _rolesId = new Dictionary<string, string>();
        private Dictionary<string, AdaptedElement> _typesDict = new Dictionary<string, AdaptedElement>();
        private Dictionary<string, AdaptedElement> _typedWindows = new Dictionary<string, AdaptedElement>();
        private Dictionary<string, AdaptedElement> _adaptedMergedTypes = new Dictionary<string, AdaptedElement>();
        private Dictionary<string, AdaptedConnection[]> _optimizeConHol = new Dictionary<string, AdaptedConnection[]>();

        private Dictionary<string, Resource> projectResources = new Dictionary<string, Resource>();

        private Dictionary<string, Resource> typedSvgResources = new Dictionary<string, Resource>();

        private List<AdaptedElement> _schemes = new List<AdaptedElement>();

        public AdaptedRoot(Root root)
        {
            _typesDict = root.Types.ToDictionary(x => x.Tag.ToString(), x => new AdaptedElement(x));

            // Union with TypeComparer matches by Tag text, so a mnemoscheme whose Tag equals a
            // type's Tag is dropped and the type is kept.
            var totalTypes = root.Types.Union(root.Mnemoschemes, new TypeComparer()).ToList();
            var typedWindows = totalTypes.Where(x => x.Role?.Contains("Window") ?? false).ToList();

            _adaptedMergedTypes = totalTypes.ToDictionary(x => x.Tag.ToString(), x => new AdaptedElement(x));
            _rolesId = root.Types.ToDictionary(x => x.Tag.ToString(), x => x.Role);

            _flatList.Clear();
            // Must run before AdaptMnemoshemes, which finds every node through _flatList.
            totalTypes.ToList().ForEach(x => DefineParentalList(x, _flatList));

            AdaptMnemoshemes(root);
            _optimizeConHol = new AdaptedLinks().AdaptLinks(typedWindows);
            _eventsDictionary = new AdaptedEvents().AdaptEvents(typedWindows);
            projectResources = ProcessResources(_flatList, projectResources);
            // Only types whose Role is exactly "SVG" feed this dictionary.
            typedSvgResources = ProcessResources(_typesDict.Where(x => x.Value.Role == "SVG").ToDictionary(x => x.Key,
                x => x.Value), typedSvgResources);
            _pageAdaptation = root.PageAdaptation;
        }

        public Dictionary<string, string> RolesId => _rolesId;

        public Dictionary<string, AdaptedElement> ParentalList => _flatList;

        public Dictionary<string, AdaptedElement> AdaptedTypes => _typesDict;

        public Dictionary<string, AdaptedElement> AdaptedMergedTypes => _adaptedMergedTypes;

        public Dictionary<string, AdaptedConnection[]> OptimizedConHol => _optimizeConHol;

        public Dictionary<string, EventsContainer> AdaptedEventsContainer => _eventsDictionary;

        public Dictionary<string, Resource> Resources => projectResources;

        public Dictionary<string, Resource> TypedSvgResources => typedSvgResources;

        public bool? PageAdaptation => _pageAdaptation;

        public List<AdaptedElement> Windows => _schemes;

        /// <summary>
        /// Walks the tree depth first: children with their own non-empty Elements recurse, leaf
        /// children are keyed by ID.ItemID, and the element itself is keyed by Tag after its
        /// children. Dictionary.Add throws on a key already present, so a repeated ID or Tag
        /// anywhere in the project stops construction.
        /// </summary>
        private void DefineParentalList(Element element, Dictionary<string, AdaptedElement> flatList)
        {
            if (element.Elements != null)
                foreach (var childElement in element.Elements)
                    if (childElement.Elements != null && childElement.Elements.Length > 0)
                        DefineParentalList(childElement, flatList);
                    else
                        flatList.Add(childElement.ID?.ItemID.ToString(), new AdaptedElement(childElement));

            flatList.Add(element.Tag.ToString(), new AdaptedElement(element));
        }

        private void AdaptMnemoshemes(Root root)
        {
            foreach (var treeElement in root.Mnemoschemes) _schemes.Add(AdaptElement(treeElement));
        }

        /// <summary>
        /// Rebuilds a tree from flat-list entries: looks up the node by its ID and its parent by
        /// Parent.ItemID (a null Parent gives a null parent), links them, then recurses into the
        /// children and attaches each result.
        /// </summary>
        private static AdaptedElement AdaptElement(Element element)
        {
            var adaptedElement = GetElementById(element.ID.ItemID.ToString());
            var adaptedParent = GetElementById(element.Parent?.ItemID.ToString());

            adaptedElement.Parent = adaptedParent;

            if (element.Elements != null)
                foreach (var childElement in element.Elements)
                    adaptedElement.AddChild(AdaptElement(childElement));

            return adaptedElement;
        }

        /// <summary>
        /// Returns null for a null or empty id and for an id absent from the shared flat list.
        /// </summary>
        public static AdaptedElement GetElementById(string id)
        {
            AdaptedElement element = null;
            if (!string.IsNullOrEmpty(id)) _flatList.TryGetValue(id, out element);

            return element;
        }

        /// <summary>
        /// Collects resources keyed by Tag text; when two nodes carry the same tag, the first one
        /// met wins. Fills and returns the dictionary passed in.
        /// </summary>
        private Dictionary<string, Resource> ProcessResources(Dictionary<string, AdaptedElement> flatList,
            Dictionary<string, Resource> dictToFill)
        {
            foreach (var treeNode in flatList.Values)
                if (treeNode.Resources != null && treeNode.Resources.Length > 0)
                    foreach (var treeNodeResource in treeNode.Resources)
                    {
                        var resourceName = treeNodeResource.Tag.ToString();
                        if (!dictToFill.ContainsKey(resourceName))
                            dictToFill.Add(resourceName, treeNodeResource);
                    }

            return dictToFill;
        }

        private class TypeComparer : IEqualityComparer<Element>
        {
            public bool Equals(Element x, Element y)
            {
                return x?.Tag.ToString() == y?.Tag.ToString();
            }

            public int GetHashCode(Element element)
            {
                return element.Tag.GetHashCode();
            }
        }
    }
}
