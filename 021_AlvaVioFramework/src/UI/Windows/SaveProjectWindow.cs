/*
 * Hosts a SaveProjectDialog in the custom window shell as a fixed, non-resizable dialog, passing
 * ProjectInfo and the folder-selection switch in both directions and reporting IsSaved from the
 * dialog. Both constructors call Init, so the window is set up alike with or without an owner.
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
    public class SaveProjectWindow : CustomWindow<SaveProjectDialog>
    {
        static SaveProjectWindow()
        {
            // Shares the ALVAVIOWin default style rather than needing a style keyed on
            // SaveProjectWindow.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SaveProjectWindow), new FrameworkPropertyMetadata(typeof(ALVAVIOWin)));
        }
        public SaveProjectWindow()
        {
            Init();
        }

        public SaveProjectWindow(Window win) : base(win)
        {
            Init();
        }
        public void Init()
        {
            IsTransparent = true;
            Maximazable = false;
            Minimazable = false;
            Title = Properties.Resources.SaveProjectWindow_Init_Диалог_сохранения;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            Height = 155;
            Width = 500;
            ShowInTaskbar = false;
            ResizeMode = ResizeMode.NoResize;
            // Applied after the 500 by 155 size, so WPF sizes the window to its content while this
            // mode holds.
            SizeToContent = SizeToContent.WidthAndHeight;
            WindowContent.LayoutTransform = AboutWindow.GetTransform();
        }
        public ProjectInfo ProjectInfo
        {
            get
            {
                return WindowContent.ProjectInfo;
            }
            set
            {
                WindowContent.ProjectInfo = value;
            }
        }
        /// <summary>
        /// Read-only: the outcome comes from the dialog and cannot be set through the window.
        /// </summary>
        public bool IsSaved
        {
            get
            {
                return WindowContent.IsSaved;
            }
        }
        public bool IsSelectFolderEnabled
        {
            get
            {
                return WindowContent.IsSelectFolderEnabled;
            }
            set
            {
                WindowContent.IsSelectFolderEnabled = value;
            }
        }

    }
}
