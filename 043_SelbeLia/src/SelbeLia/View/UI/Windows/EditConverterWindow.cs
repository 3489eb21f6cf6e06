/*
 * A dialog window that hosts EditConverterDialog for a converter item. Init fixes the size at
 * 710x400 with no resizing, centres it and subscribes to DataContextChanged and Closed. When a
 * VisualInstance arrives as DataContext, the title is rebuilt from the parent item's name and that
 * item's context menu service is disabled. The window also suppresses its own context menu. On
 * close, a converter left in one particular unconfigured state is deleted, and both handlers are
 * detached.
 */
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.DataModel;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.Services.Project.ProjectCache;
using AlvaVio.Framework.Designer.UI.Properties;
using AlvaVio.Framework.UI.Services;
using ContextMenuService = AlvaVio.Framework.UI.Services.ContextMenuService;
using AlvaVio.Library.Windows;
using SelbeLia.View.Common;
using System;
using System.Windows;
using System.Windows.Controls;

namespace SelbeLia.View.UI.Windows
{
    public class EditConverterWindow : CustomWindow<Dialogs.EditConverterDialog>
    {
        #region Constructor

        static EditConverterWindow()
        {
            // Points the default style key at CustomWindow, so this window uses the base window's
            // style and does not look for one of its own.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(EditConverterWindow), new FrameworkPropertyMetadata(typeof(CustomWindow)));
        }

        private void Init()
        {
            // Свойства окна
            IsTransparent = true;
            Maximazable = false;
            Minimazable = false;
            // This is the initial title only; it is replaced once DataContext is set.
            Title = AlvaVio.Framework.Designer.UI.Properties.Resources.EditConverterWindow_Init_Редактирование_конвертера;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            MinHeight = 400;
            MinWidth = 710;
            Height = 400;
            Width = 710;
            ResizeMode = ResizeMode.NoResize;
            ShowInTaskbar = false;
            this.Closed += EditConverterWindow_Closed;
            DataContextChanged += EditConverterWindow_DataContextChanged;
        }
        private void EditConverterWindow_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            VisualInstance param = this.DataContext as VisualInstance;
            // A hyphen in the parent's DisplayName chooses between two resource formats; both are
            // filled with that DisplayName.
            if(param.ItemInstance.Parent.DisplayName.Contains("-"))
                Title = string.Format(AlvaVio.Framework.Designer.UI.Properties.Resources.EditConverterWindow_Init_Редактирование_конвертера, param.ItemInstance.Parent.DisplayName);
            else
                Title = string.Format(AlvaVio.Framework.Designer.UI.Properties.Resources.EditConverterWindow_Init_Конвертер_свойства, param.ItemInstance.Parent.DisplayName);
            // The context menu service of the edited item is switched off, matching the suppressed
            // window context menu below.
            ContextMenuService contextMenu = param.GetService<ContextMenuService>();
            contextMenu.Config.Disable = true;
        }

        /// <summary>
        /// Marking the event handled stops any context menu from opening over this window.
        /// </summary>
        protected override void OnContextMenuOpening(ContextMenuEventArgs e)
        {
            e.Handled = true;
        }

        private void EditConverterWindow_Closed(object sender, EventArgs e)
        {
            // The handler unsubscribes itself first, so it runs at most once per subscription.
            this.Closed -= EditConverterWindow_Closed;
            bool del = false;
            VisualInstance visInstance = this.DataContext as VisualInstance;
            if (visInstance != null && visInstance.ItemInstance != null)
            {
                bool interS = visInstance.ItemInstance.GetPropertyValue<bool>(ViewProperties.SourceInterpolated);
                bool interT = visInstance.ItemInstance.GetPropertyValue<bool>(ViewProperties.TargetInterpolated);
                string val = visInstance.ItemInstance.GetPropertyValue<string>(ViewProperties.ValueFormat);
                // The item is deleted only when SourceInterpolated is false, TargetInterpolated is
                // true and ValueFormat is null or empty. For example, false/true/"" deletes it,
                // while false/true/"0.00" keeps it.
                if (!interS && interT && string.IsNullOrEmpty(val))
                {
                    del = true;
                }

                if (del)
                {
                    visInstance.ItemInstance.ManagementService.Delete(false);
                }
            }
            // DataContextChanged is detached here so the closed window no longer reacts to context
            // changes.
            this.DataContextChanged -= EditConverterWindow_DataContextChanged;
        }
        public EditConverterWindow() : base()
        {
            Init();
        }

        public EditConverterWindow(Window win) : base(win)
        {
            Init();
        }
        #endregion
    }
}
