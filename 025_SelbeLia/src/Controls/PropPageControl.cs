/*
 * Property page control that tracks whether its data changed and applies changes only when it did;
 * the flag is reset on apply and on dispose.
 */
using System;
using SelbeLia.Hlp;

namespace SelbeLia.Controls
{
    public class PropPageControl : DataControl, SelbeLia.Interfaces.IPropPage
    {
        #region Vars

        private bool _isDataChanged;

        #endregion

        #region Properties

        public bool IsDataChanged
        {
            get { return _isDataChanged; }
        }

        #endregion

        #region Events

        public void RaiseDataChanged()
        {
            _isDataChanged = true;
            if (DataChanged != null)
                DataChanged();
        }

        public void RefreshData()
        {
            var hostObject = HostObject;
            // Dispose clears HostObject, so it is saved first and passed back; the reload also
            // resets IsDataChanged, so unapplied edits are no longer applied.
            Dispose();
            Initialize(hostObject);
        }

        public event Action DataChanged;

        #endregion

        #region Public mthods

        protected virtual void ApplyChangesInternal()
        {
        }

        public void ApplyChanges()
        {
            // Without a RaiseDataChanged call since the last apply or dispose,
            // ApplyChangesInternal is skipped.
            if (!_isDataChanged)
                return;
            
            ApplyChangesInternal();
            _isDataChanged = false;
        }

        #endregion

        #region Lifecycles

        public override void Dispose()
        {
            base.Dispose();
            _isDataChanged = false;
        }
        #endregion
    }
}
