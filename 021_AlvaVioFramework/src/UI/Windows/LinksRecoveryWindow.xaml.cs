/*
 * Shows a LinksRecoveryDialogView for a list of recovery links, backed by a
 * LinksRecoveryViewModel. The window starts non-closable. The view model's result callback turns
 * closing back on and sets DialogResult, and its CloseDialog event closes the window.
 */
using System.Collections.Generic;
using System.Windows;
using AlvaVio.Framework.Core.Services.Project.LinksRecovery;
using AlvaVio.Framework.UI.Dialogs;
using AlvaVio.Framework.UI.Dialogs.LinksRecovery.Mvvm;
using AlvaVio.Library.Windows;

namespace AlvaVio.Framework.UI.Windows
{
    /// <summary>
    /// Окно для восстановления связей.
    /// </summary>
    public class LinksRecoveryWindow : CustomWindow<LinksRecoveryDialogView>
    {
        static LinksRecoveryWindow()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(LinksRecoveryWindow), new FrameworkPropertyMetadata(typeof(CustomWindow)));
        }

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="recoveryLinks"></param>
        public LinksRecoveryWindow(List<RecoveryLinkBase> recoveryLinks)
            : base()
        {
            Closable = false;
            // The window stays non-closable until the view model calls this callback with its
            // result x, so Closable must be reset here before the view model raises CloseDialog.
            var model = new LinksRecoveryViewModel(recoveryLinks, x => { Closable = true; DialogResult = x; });
            model.CloseDialog += Close;
            var control = new LinksRecoveryDialogView();
            control.DataContext = model;
            SetWindowContent(control);
        }
    }
}
