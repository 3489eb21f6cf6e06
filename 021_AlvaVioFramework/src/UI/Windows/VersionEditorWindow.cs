/*
 * Hosts a VersionEditor in the custom window shell as a closable, centred 1024 by 500 dialog that
 * can be shrunk to 50 by 50; both constructors call Init so owned and unowned windows match.
 */
using System.Windows;
using Ribbon.Controls;
using AlvaVio.Library.Windows;
using AlvaVio.Framework.UI.Controls;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.Project;
using AlvaVio.Framework.Core.Services.System;
using AlvaVio.Framework.UI.Properties;
using AlvaVio.Framework.Core.Services;
using ALVAVIOWin = AlvaVio.Library.Windows.CustomWindow;

namespace AlvaVio.Framework.UI.Windows
{
    public class VersionEditorWindow : CustomWindow<VersionEditor>
    {
        static VersionEditorWindow()
        {
            // Uses the ALVAVIOWin default style instead of a style keyed on this type.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(VersionEditorWindow), new FrameworkPropertyMetadata(typeof(ALVAVIOWin)));
        }
        public VersionEditorWindow()
        {
            Init();
        }

        public VersionEditorWindow(Window win)
            : base(win)
        {
            Init();
        }
        public void Init()
        {

            // Unlike the other windows here, Init leaves IsTransparent unset, so whatever the base
            // class sets applies.
            Maximazable = false;
            Minimazable = false;
            Closable = true;
            Title = Properties.Resources.VersionEditorWindow_Init_История_версий;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            Height = 500;
            Width = 1024;
            MinWidth = 50;
            MinHeight = 50;
            ShowInTaskbar = false;
            WindowContent.LayoutTransform = AboutWindow.GetTransform();
        }
    }
}
