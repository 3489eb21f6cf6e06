/*
 * Base user control that keeps a host tree object between Initialize and Dispose, and lets
 * subclasses hook both steps through InitializeInternal and DisposeInternal.
 */
using System;
using System.Windows.Controls;
using SelbeLia.Hlp;
using AlvaVio.Library;
using SelbeLia.Interfaces;
using SelbeLia.ViewModels;

namespace SelbeLia.Controls
{
    public class DataControl : UserControl, IHostObject, IDisposable
    {
        private ITreeObjectHlp _hostObject;
        public ITreeObjectHlp HostObject
        {
            get { return _hostObject; }
        }

        protected virtual void InitializeInternal()
        {
        }

        protected virtual void DisposeInternal()
        {
        }

        public virtual void Initialize(ITreeObjectHlp hostObject)
        {
            _hostObject = hostObject;
            InitializeInternal();
        }

        public virtual void Dispose()
        {
            // DisposeInternal runs before the host is cleared, so overrides can still use
            // HostObject.
            DisposeInternal();
            _hostObject = null;
        }
    }
}
