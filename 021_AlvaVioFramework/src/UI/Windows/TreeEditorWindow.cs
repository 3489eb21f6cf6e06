/*
 * Hosts a TreeEditor in the custom window shell and titles the window after the item set as its
 * Root. Unlike the project dialogs, Init keeps the minimise button and sets no start location or
 * taskbar option.
 */
using System.Windows;
using Ribbon.Controls;
using AlvaVio.Library.Windows;
using AlvaVio.Framework.UI.Controls;
using AlvaVio.Framework.Core.DataModel.Instances;

namespace AlvaVio.Framework.UI.Windows
{
    public class TreeEditorWindow : CustomWindow<TreeEditor>
    {
        static TreeEditorWindow()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(TreeEditorWindow), new FrameworkPropertyMetadata(typeof(CustomWindow)));
        }
        public TreeEditorWindow()
        {
            Init();
        }

        void Init()
        {
            Width = 300;
            Height = 400;
            Minimazable = true;
            Maximazable = false;
            WindowContent.LayoutTransform = AboutWindow.GetTransform();
        }

        public TreeEditorWindow(Window win)
            : base(win)
        {
            Init();
        }

        /// <summary>
        /// Declared without override, so it hides the inherited Tag: code holding a Window or
        /// FrameworkElement reference reads the window's own Tag, not the editor's.
        /// </summary>
        public object Tag
        {
            get { return WindowContent.Tag; }
            set { WindowContent.Tag = value; }
        }

        public ItemInstance Root
        {
            get
            {
                return WindowContent.Root;
            }
            set
            {
                WindowContent.Root = value;
                // Example: an item with display name Pump under a parent with display name Plant
                // gets the title Plant.Pump, while an item with no parent shows its FullName; a
                // null Root leaves Title and ToolTip as they were.
                if (value != null)
                {
                    if (value.Parent == null)
                    {
                        Title = value.FullName;
                    }
                    else
                    {
                        Title = value.Parent.DisplayName + "." + value.DisplayName;
                    }
                    ToolTip = value.FullName;
                }
            }
        }
    }
}
