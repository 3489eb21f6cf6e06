/*
 * Lists the links between items under the first selected element and items under the other
 * selected elements, filtered by link type. Setting Elements builds the link-type list from every
 * link found, preselects some types, and then rebuilds the list using only the selected types.
 * UpdateAllItems gathers the first element, plus its descendants when ShowChildLinks is on.
 * UpdateList walks their links and keeps a link only when its other end lies under another
 * element. The checkbox handlers toggle ShowChildLinks, which triggers a filtered rebuild.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using Ribbon.Controls;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.Project;
using AlvaVio.Framework.Core.Services.System;
using AlvaVio.Framework.UI.Properties;
using AlvaVio.Library.Gui;
using AlvaVio.Library.Windows;
using AlvaVio.Framework.Core.Common;

namespace AlvaVio.Framework.UI.Windows
{
    public partial class LinksWindow : CustomWindow
    {
        /// <summary>
        /// Items whose links get scanned: the first element's descendants, when child links are
        /// shown, followed by the element itself. UpdateAllItems refills it.
        /// </summary>
        readonly ItemInstanceCollection _allItems = new ItemInstanceCollection();
        /// <summary>
        /// Rows bound to List; every UpdateList call clears and refills them.
        /// </summary>
        readonly ObservableCollection<LinkInfo> _links = new ObservableCollection<LinkInfo>();
        /// <summary>
        /// Distinct link types bound to Combo; an entry's IsSelected decides whether
        /// UpdateList(true) keeps links of that type.
        /// </summary>
        readonly ObservableCollection<LinkTypeInfo> _linkTypes = new ObservableCollection<LinkTypeInfo>();
        private bool _showChildLinks = true;

        public LinksWindow()
        {
            InitializeComponent();
            (Content as FrameworkElement).LayoutTransform = AboutWindow.GetTransform();
            List.ItemsSource = _links;
            Combo.ItemsSource = _linkTypes;
        }

        public bool ShowChildLinks
        {
            get { return _showChildLinks; }
            set
            {
                _showChildLinks = value;
                // Rebuilds with the type filter on; before Elements is set, UpdateList returns at
                // once.
                UpdateList(true);
            }
        }

        private ItemInstance[] _elements;
        public ItemInstance[] Elements
        {
            get { return _elements; } 
            set
            {
                _elements = value;

                // The first pass ignores the type filter, so every link found can contribute its
                // type to the combo list below.
                UpdateList(false);

                _linkTypes.Clear();
                LinkTypeInfo lt;
                // Each link type is added once, in the order its first link was found.
                foreach (LinkInfo link in _links)
                {
                    lt = _linkTypes.Where(c => c.LinkType == link.LinkType).FirstOrDefault();
                    if (lt == null)
                        _linkTypes.Add(new LinkTypeInfo(link.LinkType) { Win = this });
                }
                var oRead = TypesManager.Instance.GetLinkType("SelbeLia.ReadValue");
                var wWrite = TypesManager.Instance.GetLinkType("SelbeLia.WriteValue");

                // Preselects the read-value, write-value and reference link types when they are
                // present. The first listed type is then selected too, so whenever any link
                // exists, at least one type is on.
                lt = _linkTypes.Where(c => c.LinkType == oRead).FirstOrDefault();
                if (lt != null) lt.IsSelected = true;
                lt = _linkTypes.Where(c => c.LinkType == wWrite).FirstOrDefault();
                if (lt != null) lt.IsSelected = true;
                lt = _linkTypes.Where(c => c.LinkType == CommonLinks.Reference).FirstOrDefault();
                if (lt != null) lt.IsSelected = true;

                if (_linkTypes.Count > 0)
                    _linkTypes.First().IsSelected = true;

                // Second pass: only links of selected types remain.
                UpdateList(true);
            }
        }
        
        private void UpdateAllItems()
        {
            // Only the first element is expanded; the other elements serve only as possible
            // targets in UpdateList.
            if (Elements == null) return;
            using (new CursorChanger())
            {
                _allItems.Clear();
                var ii = Elements.FirstOrDefault();
                if (ii == null) return;
                if (_showChildLinks)
                {

                    // Descendants are added before the element, so the element's own links are
                    // listed last.
                    ItemInstanceCollection chls = ii.ManagementService.GetLinearChilds(true, CommonItems.Item, false);
                    _allItems.AddRange(chls);
                }

                _allItems.Add(ii);

            }
        }

        internal void UpdateList(bool checkLinkType)
        {
            if (Elements == null) return;
            using (new CursorChanger())
            {
                // The list is cleared before the early returns, so a null first element leaves it
                // empty.
                _links.Clear();
                
                UpdateAllItems();

                var elem = Elements.FirstOrDefault();
                if (elem == null) return;            
                
                foreach (ItemInstance ii in _allItems)
                {
                    var links = ii.Links.ToArray();
                    for (int k = 0; k < links.Length; k++)
                    {
                        var link = links[k];
                        // With checkLinkType false every link passes; otherwise the link's type
                        // must be a selected entry in _linkTypes.
                        var _active = (_linkTypes.Where(c => c.IsSelected && c.LinkType == link.LinkType)).FirstOrDefault();
                        if (!checkLinkType || _active != null)
                        {
                            // The direction is seen from the scanned item: "=>" when it is the
                            // link's source, "<=" when it is the target. In both cases, other is
                            // the opposite end.
                            string dir = "<=";
                            ItemInstance other = link.Source;
                            // есть ссылка
                            if (link.Source == ii)
                            {
                                other = link.Target;
                                dir = "=>";
                            }

                            // Example: elements A and B, an item under A linked to a child of B
                            // gives one row with dotted paths from A and from B. The break stops
                            // at the first matching element, so a link is added at most once per
                            // scan.
                            foreach (ItemInstance elem2 in Elements)
                            {
                                if (elem != elem2 && other.HasParent(elem2, true))                                
                                {
                                    _links.Add(new LinkInfo(ii,other, link.LinkType, dir,GetName(elem,ii), GetName(elem2, other)));
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds a dotted path of display names from parent down to child by walking child's
        /// Parent chain. Example: child C, whose parent M has parent P, gives "P.M.C" for parent P.
        /// When child equals parent, the result is just the parent's name.
        /// </summary>
        private string GetName(ItemInstance parent, ItemInstance child)
        {
            string path = "";
            while (parent != child)
            {
                if (path != "")
                    path = "." + path;
                path = child.DisplayName + path;
                child = child.Parent;
            }
            if (path != "")
                path = "." + path;
            path = child.DisplayName + path;

            return path;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            ShowChildLinks = true;
        }

        private void CheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            ShowChildLinks = false;
        }

    }

    /// <summary>
    /// One row of the links list. Source is the scanned item and Target the opposite end, whichever
    /// end the link itself names as source; Direction tells which. The paths are the dotted names
    /// built by GetName.
    /// </summary>
    public struct LinkInfo
    {
        public ItemInstance _source;
        public ItemInstance _target;
        public string _sourcePath;
        public string _targetPath;
        public string _direction;
        public LinkType _linkType;

        public ItemInstance Source { get { return _source; } }
        public ItemInstance Target { get { return _target; } }
        public string SourcePath { get { return _sourcePath; } }
        public string TargetPath { get { return _targetPath; } }
        public string Direction { get { return _direction; } }
        public LinkType LinkType { get { return _linkType; } }
        public LinkInfo(ItemInstance source, ItemInstance target, LinkType type, string dir, string sourcePath, string targetPath)
        {
            _source = source;
            _target = target;
            _direction = dir;
            _linkType = type;
            _sourcePath = sourcePath;
            _targetPath = targetPath;
        }
    }
}
