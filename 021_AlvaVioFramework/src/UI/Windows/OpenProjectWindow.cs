/*
 * Shows an OpenProjectDialog in the custom window shell as a resizable, maximisable dialog and
 * forwards the dialog's results to callers. ProjectTemplates is write-only input passed to the
 * dialog, while ProjectInfo, IsOpened, IsDeleted, TypeToChange and ChangeType are read-only and
 * come straight from WindowContent, so the window keeps none of them.
 */
using System.Windows;
using Ribbon.Controls;
using AlvaVio.Library.Windows;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.Store;
using AlvaVio.Framework.Core.Services.System;
using AlvaVio.Framework.UI.Dialogs;
using AlvaVio.Framework.UI.Properties;
using ALVAVIOWin = AlvaVio.Library.Windows.CustomWindow;
namespace AlvaVio.Framework.UI.Windows
{
    public class OpenProjectWindow : CustomWindow<OpenProjectDialog>
    {
        static OpenProjectWindow()
        {
            // Reuses the default style of ALVAVIOWin instead of one keyed on this type.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(OpenProjectWindow), new FrameworkPropertyMetadata(typeof(ALVAVIOWin)));
        }

        public OpenProjectWindow()
        {
            Init();
        }
        public OpenProjectWindow(Window win) : base(win)
        {
            Init();
        }
        public void Init()
        {
            IsTransparent = true;
            Maximazable = true;
            Minimazable = false;
            Title = Properties.Resources.OpenProjectWindow_Init_Диалог_открытия;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            Height = 600;
            Width = 700;
            // The minimum height equals the starting height of 600, so the window can grow taller
            // but not shorter, and its width can narrow from 700 down to 400.
            MinHeight = 600;
            MinWidth = 400;
            ShowInTaskbar = false;
            ResizeMode = ResizeMode.CanResize;
            WindowContent.LayoutTransform = AboutWindow.GetTransform();
        }
        public ProjectInfo ProjectInfo
        {
            get
            {
                return WindowContent.ProjectInfo;
            }
        }
        public bool IsOpened
        {
            get
            {
                return WindowContent.IsOpened;
            }
        }
        public bool IsDeleted
        {
            get
            {
                return WindowContent.IsDeleted;
            }
        }
        public ProjectType TypeToChange
        {
            get
            {
                return WindowContent.TypeToChange;
            }
        }
        /// <summary>
        /// Setter only; the templates cannot be read back through this window.
        /// </summary>
        public ProjectType[] ProjectTemplates
        {
            set
            {
                WindowContent.ProjectTemplates = value;
            }
        }
        public bool ChangeType
        {
            get
            {
                return WindowContent.ChangeType;
            }
        }
    }
}
