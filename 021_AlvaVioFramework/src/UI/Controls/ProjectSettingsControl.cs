/*
 * Content control with its own default style that, when disposed, also disposes its content if
 * that content is disposable.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace AlvaVio.Framework.UI.Controls
{
    public class ProjectSettingsControl: ContentControl, IDisposable
    {
        #region constructors

        static ProjectSettingsControl()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ProjectSettingsControl), new FrameworkPropertyMetadata(typeof(ProjectSettingsControl)));
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            // The control takes part in disposing its content. Null content, or content that is
            // not IDisposable, is skipped silently.
            IDisposable disposable = Content as IDisposable;

            if (disposable != null)
                disposable.Dispose();
         }

        #endregion
    }
}
