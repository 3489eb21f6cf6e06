/*
 * Links one visual instance to the project-level FocusService. A mouse press on the instance's WPF
 * element makes it the focused element, and IsFocused reads or changes that shared state.
 * OnInstanceAttached hooks the element if it already exists and follows later re-creation. Dispose
 * undoes both hooks and clears project focus if this item holds it. The FocusService is looked up
 * lazily and cached.
 */
using System.Windows;
using System.Windows.Input;
using JetBrains.Annotations;
using System.ComponentModel;
using AlvaVio.Framework.Core.DataModel;
using AlvaVio.Framework.Core.Services;
using System;
using AlvaVio.Framework.Core.Services.Visual;
using AlvaVio.Framework.Designer.UI.Services;
using AlvaVio.Framework.Core.DataModel.Instances;

namespace AlvaVio.Framework.UI.Services
{
    /// <summary>
    /// Сервис фокусировки для сущностей визуализации
    /// </summary>
    [DisplayName("Сервис фокусировки")]
    [ServiceDefinition(typeof(ItemFocusServiceConfig))]
    public class ItemFocusService : SingletonVisualService<ItemFocusService>, INotifyPropertyChanged, IDisposable
    {
        private FocusService _focusService;

        private FocusService FocusService
        {
            get
            {
                // FindService is called on every access until it returns a non-null service; after
                // that the cached reference is reused, including by Dispose.
                return _focusService ??
                       (_focusService = VisualInstance.FindService<FocusService>(true));
            }
        }

        public bool IsFocused
        {
            get
            {
                var service = FocusService;
                if (service == null)
                    return false;

                // Derived rather than stored: if item A is focused and item B's element is
                // pressed, FocusedElement becomes B and A reports false from then on.
                return service.FocusedElement == VisualInstance;
            }
            set
            {
                if (FocusService != null)
                {
                    // Only a real transition acts and notifies; setting true on an already focused
                    // item, or false on an unfocused one, does nothing.
                    if (!IsFocused && value)
                    {
                        FocusService.FocusedElement = VisualInstance;
                        NotifyPropertyChanged("IsFocused");
                    }
                    else if (IsFocused && !value)
                    {
                        FocusService.FocusedElement = null;
                        NotifyPropertyChanged("IsFocused");
                    }
                }
            }
        }

        public void Dispose()
        {
            VisualInstance.VisualCreator.VisualElementCreated -= VisualCreator_VisualElementCreated;
            if (VisualElement != null)
                VisualElement.PreviewMouseDown -= VisualElementPreviewMouseDown;

            // Only the backing field is checked, so disposal does not start a fresh lookup through
            // the lazy property.
            if (_focusService != null)
            {
                _focusService.PropertyChanged -= FocusService_PropertyChanged;
                // Clears project-wide focus only when this item currently holds it.
                if (_focusService.FocusedElement == VisualInstance)
                    _focusService.ClearFocus();
            }

            _focusService = null;
        }

        protected override void OnInstanceAttached()
        {
            // With null arguments the handler falls back to the current VisualElement, which
            // covers an element created before this service was attached.
            if (VisualInstance.VisualCreator.IsElementCreated)
            {
                VisualCreator_VisualElementCreated(null, null);
            }

            VisualInstance.VisualCreator.VisualElementCreated += VisualCreator_VisualElementCreated;

            if (FocusService != null)
                FocusService.PropertyChanged += FocusService_PropertyChanged;
        }

        #region Работа с фокусом

        private void FocusService_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        private void VisualCreator_VisualElementCreated(object sender, VisualEventArgs e)
        {
            // On re-creation the handler moves from the old element to the new one, so a replaced
            // element no longer claims focus.
            var oldel = e != null ? e.OldValue as FrameworkElement : null;

            if (oldel != null)
                oldel.PreviewMouseDown -= VisualElementPreviewMouseDown;

            var el = e != null ? e.NewValue as FrameworkElement : VisualElement as FrameworkElement;

            if (el != null)
                el.PreviewMouseDown += VisualElementPreviewMouseDown;
        }

        private void VisualElementPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // PreviewMouseDown tunnels down from ancestors before child elements handle the press,
            // so clicks anywhere inside the element still focus this instance.
            if (FocusService != null)
                FocusService.FocusedElement = VisualInstance;
        }
        #endregion

        #region INotifyPropertyChanges implementation

        public event PropertyChangedEventHandler PropertyChanged;

        protected void NotifyPropertyChanged([NotNull] string name)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(name));
        }
        #endregion
    }
}
