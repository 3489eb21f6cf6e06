/*
 * Holds a queue of view factories and runs them in order as one modal startup dialog. Views are
 * registered before Run. Run shows a StartupSequenceContainer, which dequeues and shows each view
 * in turn, and returns true only when the dialog ends with a true result.
 */
using System;
using System.Collections.Generic;
using System.Windows;

namespace Melnovio.Controls
{
    public class StartupSequence
    {
        public string Title { get; protected set; }

        internal Queue<Func<FrameworkElement>> _viewFabric = new Queue<Func<FrameworkElement>>();

        public StartupSequence()
            : this(string.Empty)
        {

        }

        public StartupSequence(string title)
        {
            Title = title;
        }

        public void RegisterView(Func<FrameworkElement> view)
        {
            _viewFabric.Enqueue(view);
        }

        public void RegisterView<T>() where T : FrameworkElement, new()
        {
            _viewFabric.Enqueue(() => Activator.CreateInstance<T>());
        }

        public bool Run(bool shutdownIfFaild = true)
        {
            ShutdownMode oldMode = Application.Current.ShutdownMode;
            // Switching to explicit shutdown keeps the application alive when this dialog, which
            // may be its only window, closes.
            Application.Current.ShutdownMode = ShutdownMode.OnExplicitShutdown;
            StartupSequenceContainer container = new StartupSequenceContainer(this);

            bool result = container.ShowDialog() == true;

            // On failure with the default flag the application is shut down and the old mode is
            // not restored.
            if (shutdownIfFaild == true && result == false)
            {
                Application.Current.Shutdown();
            }
            else
            {
                Application.Current.ShutdownMode = oldMode;
            }

            return result;
        }
    }
}
