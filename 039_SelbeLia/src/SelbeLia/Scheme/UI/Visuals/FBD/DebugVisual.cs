using System;
using System.Windows;
using System.Windows.Media;
using AlvaVio.Framework.UI.Controls;
using AlvaVio.Framework.Core.DataModel.Instances;
using SelbeLia.Scheme.Common;
using System.ComponentModel;
using Microsoft.CSharp.RuntimeBinder;

namespace SelbeLia.Scheme.UI.Visuals.FBD
{
    public partial class DebugVisual : TextVisual, IDisposable
    {
        /// <summary>
        /// Service whose property changes drive the displayed text. It must implement
        /// INotifyPropertyChanged, because the setter casts to that interface without a check.
        /// </summary>
        private object _currentService;
        protected Type CurrentServiceType;
        /// <summary>
        /// Size captured on the first service assignment. Zero means not yet captured, so a Size of
        /// zero is captured again on the next assignment.
        /// </summary>
        private int _originalSize;
        protected bool ChangeDebugText;
        public Brush OriginalForeground;

        public object CurrentService
        {
            get
            {
                return _currentService;
            }
            set
            {
                // The old service is unsubscribed before it is replaced, so it stops updating this
                // visual. Assigning null only unsubscribes and clears CurrentServiceType.
                if (_currentService != null)
                {
                    ((INotifyPropertyChanged)_currentService).PropertyChanged -= value_PropertyChanged;
                }
                _currentService = value;

                if (_currentService != null)
                {
                    CurrentServiceType = _currentService.GetType();
                    if (OriginalForeground == null)
                        OriginalForeground = Foreground;
                    if (_originalSize == 0)
                        _originalSize = Size;

                    ((INotifyPropertyChanged)_currentService).PropertyChanged += value_PropertyChanged;
                    UpdateText();
                }
                else
                    CurrentServiceType = null;
            }
        }

        protected virtual Brush GetUnblockedForeground()
        {
            return Brushes.Black;
        }

        /// <summary>
        /// Disposing goes through the setter, which detaches the PropertyChanged handler.
        /// </summary>
        public void Dispose()
        {
            CurrentService = null;
        }

    }
}
