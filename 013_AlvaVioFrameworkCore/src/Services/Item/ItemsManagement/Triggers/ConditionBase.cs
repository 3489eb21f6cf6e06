/*
 * Holds the shared state and plumbing for trigger conditions that test item instances: compare and
 * combine settings, a stored value, case flag, check direction and a parent level. Subclasses
 * supply the actual test in Check and the list of allowed compares, and CheckItem chooses which
 * items they receive based on CheckDirection. Each settable property raises ContextChanged with
 * its old and new values, then PropertyChanged so bindings refresh. The Type setter announces a
 * type swap through TypeChanged, and BaseClone and Dispose detach every subscriber from the three
 * events.
 */
#region

using System;
using System.ComponentModel;
using System.Linq;
using System.Xml.Serialization;
using AlvaVio.Framework.Core.DataModel.Conditions;
using AlvaVio.Framework.Core.DataModel.Filters;
using AlvaVio.Framework.Core.DataModel.Instances;

#endregion

namespace AlvaVio.Framework.Core.Services.Item.ItemsManagement.Triggers
{
    public abstract class ConditionBase : INotifyPropertyChanged, IDisposable
    {
        public string LastMatch;
        private string _id;
        /// <summary>
        /// Backing store for ValueSave and the default storage behind Value when GetValue and
        /// SetValue are not overridden.
        /// </summary>
        protected object _valueSave;

        /// <summary>
        /// Internal fields let same-assembly code set state without raising ContextChanged or
        /// PropertyChanged.
        /// </summary>
        internal CompareLogic _compareLogic;
        internal CombineLogic _combineLogic;
        internal bool _registrMatch;
        internal CheckDirection _checkDirection;
        internal int _parentLevel;

        protected abstract bool? Check(ItemInstance contextItem, ItemInstance otherItem);
        protected abstract CompareLogic[] GetAvailableCompares();
        public abstract string GetName();
        public abstract ConditionBase Clone();

        /// <summary>
        /// With ContextItem or OtherItem, only one item is passed as the first argument and the
        /// second is null, so Check never sees both items. An enum value outside the three cases
        /// throws ArgumentException.
        /// </summary>
        public virtual bool? CheckItem(ItemInstance contextItem, ItemInstance otherItem)
        {
            switch (_checkDirection)
            {
                case CheckDirection.Both:
                    return Check(contextItem, otherItem);
                case CheckDirection.ContextItem:
                    return Check(contextItem, null);
                case CheckDirection.OtherItem:
                    return Check(otherItem, null);
            }
            throw new ArgumentException();
        }

        public virtual string PropertyNameToNotify()
        {
            return null;
        }

        /// <summary>
        /// The lock serializes single-item checks on the same instance; the two-argument overload
        /// is not locked.
        /// </summary>
        public bool? CheckItem(ItemInstance contextItem)
        {
            lock (this)
            {             
                return CheckItem(contextItem, null);
            }               
        }

        /// <summary>
        /// Never returns null: the first read assigns a new GUID through the setter, which fires
        /// OnIdChanged(null, guid). Setting null also produces a fresh GUID.
        /// </summary>
        public string ID
        {
            get
            {
                if (_id == null)
                    ID = Guid.NewGuid().ToString();
                return _id;
            }
            set
            {
                var oldvalue = _id;
                _id = value;
                if (_id == null)
                    _id = Guid.NewGuid().ToString();
                OnIdChanged(oldvalue, _id);
            }
        }

        protected virtual void OnIdChanged(string oldval, string newval)
        {
        }


        public string DisplayName
        {
            get { return GetName(); }
        }

        public CompareLogic[] AvailableCompares
        {
            get { return GetAvailableCompares(); }
        }

        public event ContextChangeHandler ContextChanged;
        public void OnContextChanged(ItemInstance inst, string prop, object oldValue, object newValue)
        {
            ContextChanged?.Invoke(this, new ContextChangedArgs(inst, prop, oldValue, newValue));
        }

        public event TypeChangeHandler TypeChanged;
        protected void OnTypeChanged(ConditionBase oldvalue, ConditionType newvalue)
        {
            TypeChanged?.Invoke(oldvalue, newvalue);
        }

        /// <summary>
        /// Raises "Value" as well, because Value reads from this store by default.
        /// </summary>
        public object ValueSave
        {
            get { return _valueSave; }
            set
            {
                _valueSave = value;
                NotifyPropertyChanged("ValueSave");
                NotifyPropertyChanged("Value");
            }
        }

        [XmlIgnore]
        public object Value
        {
            get { return GetValue(); }
            // The old value is read through GetValue before SetValue runs, so listeners get a real
            // before/after pair. The default SetValue goes through ValueSave, so PropertyChanged
            // fires before ContextChanged, and the instance argument is null.
            set
            {
                var old = Value;
                SetValue(value);
                OnContextChanged(null, "Value", old, value);
            }
        }

        protected virtual object GetValue()
        {
            return _valueSave;
        }

        protected virtual void SetValue(object value)
        {
            ValueSave = value;
        }

        public CompareLogic CompareLogic
        {
            get { return _compareLogic; }
            set
            {
                CompareLogic oldvalue = _compareLogic;
                _compareLogic = value;
                OnContextChanged(null, "CompareLogic", oldvalue, value);
                NotifyPropertyChanged("CompareLogic");
            }
        }

        public CombineLogic CombineLogic
        {
            get { return _combineLogic; }
            set
            {
                CombineLogic oldvalue = _combineLogic;
                _combineLogic = value;
                OnContextChanged(null, "CombineLogic", oldvalue, value);
                NotifyPropertyChanged("CombineLogic");
            }
        }

        public bool RegistrMatch
        {
            get { return _registrMatch; }
            set
            {
                bool oldvalue = _registrMatch;
                _registrMatch = value;
                OnContextChanged(null, "RegistrMatch", oldvalue, value);
                NotifyPropertyChanged("RegistrMatch");
            }
        }

        /// <summary>
        /// Virtual so subclasses can restrict or react to the direction; CheckItem reads the
        /// backing field directly.
        /// </summary>
        public virtual CheckDirection CheckDirection
        {
            get { return _checkDirection; }
            set
            {
                CheckDirection oldValue = _checkDirection;
                _checkDirection = value;
                OnContextChanged(null, "CheckDirection", oldValue, value);
                NotifyPropertyChanged("CheckDirection");
            }
        }

        public int ParentLevel
        {
            get { return _parentLevel; }
            set
            {
                int oldValue = _parentLevel;
                _parentLevel = value;
                OnContextChanged(null, "ParentLevel", oldValue, value);
                NotifyPropertyChanged("ParentLevel");
            }
        }

        [XmlIgnore]
        public ConditionType Type
        {
            get
            {
                // Matches the runtime type's assembly-qualified name against the registered
                // conditions, so it returns null for a type that is not in
                // ConditionList.Conditions.
                return
                    ConditionList.Conditions.Where(c => c.TypeName == GetType().AssemblyQualifiedName).FirstOrDefault();
            }
            // The value is not stored here. Subscribers to TypeChanged receive this instance and
            // the requested type and must perform the replacement.
            set
            {
                OnTypeChanged(this, value);
                Value = null; //Это странно, но крах был когда Value без изменений, так что выкиватем его
                NotifyPropertyChanged("Type");
            }
        }

        /// <summary>
        /// Walks up Parent ParentLevel times, for example ParentLevel 2 returns item.Parent.Parent.
        /// If the chain runs out early, the result is null.
        /// </summary>
        protected ItemInstance GetItem(ItemInstance item)
        {
            if (_parentLevel == 0)
            {
                return item;
            }
            var buf = ParentLevel;
            while (buf != 0)
            {
                if (item == null)
                    return null;
                item = item.Parent;
                buf--;
            }
            return item;
        }

        /// <summary>
        /// MemberwiseClone is shallow, so reference fields such as _valueSave and an already
        /// generated _id are shared with the original. Clearing the events keeps the copy from
        /// notifying the original's listeners.
        /// </summary>
        public ConditionBase BaseClone()
        {
            var result = (ConditionBase)MemberwiseClone();
            result.TypeChanged = null;
            result.ContextChanged = null;
            result.PropertyChanged = null;
            return result;
        }

        public string GetFullConditionDescription()
        {
            // The compare logic and Value are joined with no separator, followed by the
            // RegistrMatch flag and the parent level.
            return $"{_compareLogic}{Value} Регистр={_registrMatch} Уровень={_parentLevel}";
        }
        public override string ToString()
        {
            return DisplayName;
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raised only for subscribers present at call time; the event is null after Dispose or in
        /// a BaseClone copy until someone subscribes again.
        /// </summary>
        protected void NotifyPropertyChanged(String name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Only detaches event subscribers; subclasses override this to release their own
        /// resources.
        /// </summary>
        public virtual void Dispose()
        {
            PropertyChanged = null;
            ContextChanged = null;
            TypeChanged = null;
        }

        #endregion
    }

}
