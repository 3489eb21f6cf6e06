/*
 * Resolves a service of type T from the DataContext of this service's visual element.
 * VisualElement gives the created element, or null if the instance is missing, disposed or not yet
 * built; RedirectService asks the VisualInstance found in that element's DataContext for T.
 */
using System.Windows;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.Services.Base;
using AlvaVio.Framework.Core.Services.Visual;

namespace AlvaVio.Framework.UI.Services
{
    public class SingletonVisualService<T>
        : VisualService
        where T : ServiceBase
    {
        protected FrameworkElement VisualElement
        {
            get
            {
                if (VisualInstance == null || VisualInstance.Disposed)
                    return null;
                if (VisualInstance.VisualCreator.IsElementCreated)
                    return VisualInstance.VisualCreator.VisualElement as FrameworkElement;
                return null;
            }
        }

        protected T RedirectService
        {
            get
            {
                // This yields null when there is no element or its DataContext is not a
                // VisualInstance.
                var contextedvisual = VisualElement?.DataContext as VisualInstance;
                return contextedvisual?.GetService<T>();
            }
        }
    } 
}
