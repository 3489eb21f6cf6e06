/*
 * Hosts a CreateProjectDialog inside the framework's custom window shell and exposes the dialog's
 * project data and option switches as window properties. Both constructors run Init, so the window
 * is configured the same way whether or not an owner window is passed. Callers set ProjectInfo and
 * the IsSelectFolderEnabled, IsSelectTypeEnabled and IsSelectConfigEnabled switches, and read
 * IsCreated. Each property reads or writes WindowContent directly, so the window holds none of
 * this state itself.
 */
using System.Windows;
using Ribbon.Controls;
using AlvaVio.Library.Windows;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.Store;
using AlvaVio.Framework.Core.Services.System;
using AlvaVio.Framework.UI.Dialogs;
using AlvaVio.Framework.UI.Properties;
using ALVAVIOWin = AlvaVio.Library.Windows.CustomWindow;
namespace AlvaVio.Framework.UI.Windows
{
    public class CreateProjectWindow : CustomWindow<CreateProjectDialog>
    {
        static CreateProjectWindow()
        {
            // Makes this subclass use the default style defined for the ALVAVIOWin type; without
            // the override WPF would look for a style keyed on CreateProjectWindow itself.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(CreateProjectWindow), new FrameworkPropertyMetadata(typeof(ALVAVIOWin)));
        }

        public CreateProjectWindow()
        {
            Init();
        }
        public CreateProjectWindow(Window win) : base(win)
        {
            Init();
        }
        public void Init()
        {
            IsTransparent = true;
            Maximazable = false;
            Minimazable = false;
            Title = Properties.Resources.CreateProjectWindow_Init_Диалог_создания;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            Height = 185;
            Width = 600;
            ShowInTaskbar = false;
            ResizeMode = ResizeMode.NoResize;
            // Set after Height and Width, so WPF sizes the window from its content; the 600 by 185
            // values above do not fix the final size while this mode holds.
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
        public bool IsCreated
        {
            get
            {
                return WindowContent.IsCreated;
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
        public bool IsSelectTypeEnabled
        {
            get
            {
                return WindowContent.IsSelectTypeEnabled;
            }
            set
            {
                WindowContent.IsSelectTypeEnabled = value;
            }
        }
        public bool IsSelectConfigEnabled
        {
            get
            {
                return WindowContent.IsSelectConfigEnabled;
            }
            set
            {
                WindowContent.IsSelectConfigEnabled = value;
            }
        }
    }
}
