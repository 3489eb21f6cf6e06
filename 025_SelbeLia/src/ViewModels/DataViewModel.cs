/*
 * Base view model bound to one tree object: Initialize stores the host before calling
 * InitializeInternal, and Dispose calls DisposeInternal before clearing it, so overrides of both
 * hooks can still use HostObject.
 */
using AlvaVio.Library.MVVM.ViewModels;
using SelbeLia.Hlp;
using SelbeLia.Interfaces;
using System;

namespace SelbeLia.ViewModels
{
    public abstract class DataViewModel : BaseViewModel, IHostObject, IDisposable
    {
        public ITreeObjectHlp HostObject { get; private set; }

        protected virtual void InitializeInternal() { }

        protected virtual void DisposeInternal() { }

        public virtual void Initialize(ITreeObjectHlp hostObject)
        {
            HostObject = hostObject;
            InitializeInternal();
        }

        public virtual void Dispose()
        {
            DisposeInternal();
            HostObject = null;
        }
    }
}
