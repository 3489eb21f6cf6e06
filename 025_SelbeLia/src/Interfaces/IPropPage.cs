using System;

namespace SelbeLia.Interfaces
{
    public interface IPropPage : IHostObject, IDisposable
    {
        /// <summary>
        /// Raised through RaiseDataChanged when page data changes, before ApplyChanges commits it.
        /// </summary>
        event Action DataChanged;
        void RaiseDataChanged();

        /// <summary>
        /// Apply changes to objects
        /// </summary>
        void ApplyChanges();
    }
}
