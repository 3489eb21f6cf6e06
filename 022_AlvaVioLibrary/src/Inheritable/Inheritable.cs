/*
 * Pairs an own value with a parent value and an inherited flag (`_inherited`, declared in the base
 * class). Writing `ObjectValue` with null switches to inheriting. Writing any other object stops
 * inheriting and stores the converted object. While the flag is set, `ParentValue` writes pass
 * through to `Value`. `CopyFrom` overwrites all three fields and raises change notifications only
 * for those that actually differed.
 */
using System;

namespace AlvaVio.Library.Inheritable
{
    public class Inheritable<T> : Inheritable
    {
        private T _value;
        private T _parentValue;

        /// <summary>
        /// Copies the fields directly, so no change notifications are raised.
        /// </summary>
        public Inheritable(Inheritable<T> source)
        {
            _value = source._value;
            _parentValue = source._parentValue;
            _inherited = source._inherited;
        }

        public Inheritable()
        {
        }

        /// <summary>
        /// Starts in the inheriting state with both values equal to the given parent value.
        /// </summary>
        public Inheritable(T parentValue)
        {
            _parentValue = _value = parentValue;
            _inherited = true;
        }

        /// <summary>
        /// Starts with its own value, not inheriting, while still remembering the parent value.
        /// </summary>
        public Inheritable(T value, T parentValue)
        {
            _parentValue = parentValue;
            _value = value;
            _inherited = false;
        }

        public T Value
        {
            get
            {
                return _value;
            }
            // There is no equality check, so every assignment notifies. `ObjectValue` is notified
            // too because its getter returns `Value`.
            set
            {
                _value = value;
                NotifyPropertyChanged("ObjectValue");
                NotifyPropertyChanged("Value");
            }
        }

        public override Type Type
        {
            get
            {
                return typeof (T);
            }
        }

        public override object ObjectValue
        {
            get
            {
                return Value;
            }
            // A null write only sets `Inherited`; this setter leaves `Value` untouched. A non-null
            // write clears `Inherited` before converting, so if the conversion throws, the flag is
            // already false.
            set
            {
                if (value == null)
                {
                    Inherited = true;
                    return;
                }
                Inherited = false;
                Value = ConversionUtils.Convert<T>(value);
            }
        }

        public T ParentValue
        {
            get
            {
                return _parentValue;
            }
            // The parent value is always stored, but `Value` follows it only while `Inherited` is
            // true.
            set
            {
                _parentValue = value;
                if (Inherited)
                {
                    Value = value;
                }
            }
        }

        /// <summary>
        /// Runs the base reset first, then sets `Value` to the parent value through the notifying
        /// setter.
        /// </summary>
        public override void RestoreDefaults()
        {
            base.RestoreDefaults();
            Value = _parentValue;
        }

        #region Equals

        public bool Equals(Inheritable<T> other)
        {
            if (ReferenceEquals(null, other)) return false;
            if (ReferenceEquals(this, other)) return true;
            // All three fields must match, including the inherited flag.
            return Equals(other._value, _value) && Equals(other._parentValue, _parentValue) && other._inherited.Equals(_inherited);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // Requires the exact type, so an instance of a derived class never equals an
            // `Inheritable<T>`.
            if (obj.GetType() != typeof (Inheritable<T>)) return false;
            return Equals((Inheritable<T>) obj);
        }
        public override int GetHashCode()
        {
            // Leaves `_inherited` out of the hash. Objects that differ only in the flag share a
            // hash, which is allowed because equal objects still hash alike.
            return (_value != null ? _value.GetHashCode() : 0) * 397 ^ (_parentValue != null ? _parentValue.GetHashCode() : 0);
        }
        #endregion 
        public void CopyFrom(Inheritable<T> source)
        {
            // The comparisons must run before the assignments below, because they need the old
            // values.
            bool valueChanged = !Equals(_value, source._value);
            bool parentValueChanged = !Equals(_parentValue, source._parentValue);
            bool inheritedChanged = _inherited != source._inherited;
            _value = source._value;
            _parentValue = source._parentValue;
            _inherited = source._inherited;
            if (valueChanged)
            {
                NotifyPropertyChanged("ObjectValue");
                NotifyPropertyChanged("Value");
            }
            if (parentValueChanged)
            {
                NotifyPropertyChanged("ParentValue");
            }
            if (inheritedChanged)
            {
                NotifyPropertyChanged("Inherited");
            }
        }
    }
}
