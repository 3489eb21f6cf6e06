/*
 * Base for property-page view models that track whether the page's data has been edited and which
 * right covers the edit. Initialize sets IsCanChange from the settings service and the page's
 * RightGuid. Derived pages report edits through OnDataChanged, which records an ActionData and
 * raises DataChanged; ApplyChanges then calls ApplyChangesInternal and clears that state.
 * CheckPermission checks the recorded action's right through the host object.
 */
using AlvaVio.Library.MVVM.ViewModels;
using SelbeLia.Hlp;
using SelbeLia.Interfaces;
using SelbeLia.Services;
using System;

namespace SelbeLia.ViewModels
{
    /// <summary>
    /// Вью модель страниц свойств объектов.
    /// </summary>
    public abstract class PropPageViewModel : DataViewModel, IPropPage
    {
        private bool _isCanChange;
        /// <summary>
        /// Copy of the settings service's IsCanChange, taken at each Initialize;
        /// TestPermissionAndMasterMode also requires it.
        /// </summary>
        private bool _isCanChangeSettings;
        private ActionData _actionData;
        public bool IsDataChanged { get; private set; }

        public bool IsCanChange
        {
            get { return _isCanChange; }
            set
            {
                if (_isCanChange == value)
                    return;

                _isCanChange = value;
                NotifyPropertyChanged(nameof(IsCanChange));
            }
        }

        public override void Initialize(ITreeObjectHlp hostObject)
        {
            // Read from the passed hostObject because HostObject is set only by base.Initialize on
            // the next line.
            _isCanChangeSettings = hostObject.Project.GetService<ISettingsService>().IsCanChange;
            base.Initialize(hostObject);

            // Example: with settings that allow changes and RightGuid left at Guid.Empty,
            // TestPermission returns true without asking the host, so IsCanChange becomes true.
            IsCanChange = _isCanChangeSettings && TestPermission(RightGuid);
            OnInitialized();
        }

        public override void Dispose()
        {
            base.Dispose();
            // Clears any pending action and the changed flag, so a disposed page reports no
            // unsaved data.
            ResetActionData();
        }

        /// <summary>
        /// Marks the data as changed without recording an action, so a later CheckPermission passes
        /// unless an earlier OnDataChanged left one.
        /// </summary>
        public void RaiseDataChanged()
        {
            IsDataChanged = true;
            DataChanged?.Invoke();
        }

        public void ResetActionData()
        {
            _actionData = null;
            IsDataChanged = false;
        }

        public void RefreshData()
        {
            // The host is saved first because Dispose sets HostObject to null.
            var hostObject = HostObject;
            Dispose();
            Initialize(hostObject);
        }

        protected virtual void OnInitialized()
        { }

        protected virtual void ApplyChangesInternal() { }

        protected void OnDataChanged()
        {
            OnDataChanged(string.Empty, null);
        }

        protected void OnDataChanged(string action, string description = null)
        {
            OnDataChanged(RightGuid, action, description);
        }

        protected void OnDataChanged(Guid rightGuid, string action, string description = null)
        {
            IsDataChanged = true;
            SetAction(rightGuid, action, description);
            DataChanged?.Invoke();
        }

        protected void SetAction(Guid rightGuid, string action, string description)
        {
            // Example: action "Rename" with description "Pump 1" is stored as "Rename\nPump 1"; a
            // null or empty description leaves the action unchanged.
            if (!string.IsNullOrEmpty(description))
                action += ("\n" + description);

            _actionData = new ActionData(action, rightGuid);
        }

        /// <summary>
        /// Проверка разрешений.
        /// </summary>
        /// <param name="rightGuid">Идентификатор проверяемого разрешения.</param>
        /// <param name="param">Проверяемый контекст.</param>
        protected bool TestPermission(Guid rightGuid, object param = null)
        {
            return rightGuid == Guid.Empty || HostObject.TestPermission(rightGuid, param);
        }

        protected bool TestPermissionAndMasterMode(Guid rightGuid, object param = null)
        {
            return TestPermission(rightGuid, param) && _isCanChangeSettings;
        }

        protected bool CheckPermission(object param = null)
        {
            // Passes when no action was recorded or its right is Guid.Empty; otherwise the host
            // checks the right and receives the recorded message.
            return _actionData == null || _actionData.RightGuid == Guid.Empty || HostObject.CheckPermission(_actionData.RightGuid, param, _actionData.Message);
        }

        public event Action DataChanged;

        /// <summary>
        /// Сохранить изменения.
        /// </summary>
        public void ApplyChanges()
        {
            // Nothing is written unless a change was reported since the last reset.
            if (!IsDataChanged)
                return;

            ApplyChangesInternal();
            ResetActionData();
        }

        /// <summary>
        /// Право ответственное за редактируемые свойства объекта, может быть переопределен в производном классе.
        /// </summary>
        protected virtual Guid RightGuid { get; } = Guid.Empty;

        public class ActionData
        {
            public ActionData(string message, Guid rightGuid)
            {
                Message = message;
                RightGuid = rightGuid;
            }

            public string Message { get; }
            public Guid RightGuid { get; }
        }
    }
}
