/*
 * A dialog window that hosts EditJournalDialog. It opens centred at 1200x500 with a minimum of
 * 300x200 and no maximize or minimize buttons. Its title is the base journal-editing text plus the
 * full name of the edited item. PageName passes straight through to the hosted dialog.
 */
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.DataModel;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Library.Windows;
using SelbeLia.View.Common;
using SelbeLia.View.UI.Properties;
using System.Windows;

namespace SelbeLia.View.UI.Windows
{
    public class EditJournalWindow : CustomWindow<Dialogs.EditJournalDialog>
    {
        #region Constructor

        static EditJournalWindow()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(EditJournalWindow), new FrameworkPropertyMetadata(typeof(CustomWindow)));
        }

        private void Init()
        {
            // Свойства окна
            IsTransparent = true;
            Maximazable = false;
            Minimazable = false;
            Title = Properties.Resources.EditJournalWindow_Init_Редактирование_журнала;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            MinHeight = 200;
            MinWidth = 300;
            Height = 500;
            Width = 1200;
            ShowInTaskbar = false;

            DataContextChanged += EditJournalWindow_DataContextChanged;
        }

        /// <summary>
        /// A VisualInstance supplies its ItemInstance's FullName, and a bare ItemInstance supplies
        /// its own. Any other DataContext, including null, leaves the current title as it is.
        /// </summary>
        private void EditJournalWindow_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (DataContext is VisualInstance)
            {
                Title = Properties.Resources.EditJournalWindow_Init_Редактирование_журнала + " " + (DataContext as VisualInstance).ItemInstance.FullName;
            }  
            else if (DataContext is ItemInstance)
            {
                Title = Properties.Resources.EditJournalWindow_Init_Редактирование_журнала + " " + (DataContext as ItemInstance).FullName;
            }
        }

        public EditJournalWindow() : base()
        {
            Init();
        }

        public EditJournalWindow(Window win) : base(win)
        {
            Init();
        }
        #endregion

        /// <summary>
        /// Nothing is stored on the window; both get and set go straight to WindowContent.PageName.
        /// </summary>
        public string PageName
        {
            get { return WindowContent.PageName; }
            set { WindowContent.PageName = value; }
        }
    }
}
