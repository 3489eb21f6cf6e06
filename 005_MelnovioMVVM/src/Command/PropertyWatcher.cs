/*
 * Runs one callback when a watched property on an INotifyPropertyChanged object changes and that
 * property's optional condition holds. AddToWatchingList stores each target/property pair in a map
 * keyed by WatchingDescriptor and subscribes ConditionalHandler once per target. The handler looks
 * up the sender and property name in that map to decide whether to call the callback.
 */
namespace Melnovio.MVVM.Command {
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Linq.Expressions;

    internal class PropertyWatcher {

        /// <summary>
        /// Keys pair an object with a property name, and the value is that pair's condition; a null
        /// value means no condition.
        /// </summary>
        private readonly Dictionary<WatchingDescriptor, Func<bool>> _WatchingMap;
        private readonly Action DoWhenPropertyChanged;

        public PropertyWatcher(Action doWhenPropertyChanged) {

            if (doWhenPropertyChanged == null) {
                throw new ArgumentNullException("doWhenNotify");
            }
            this._WatchingMap = new Dictionary<WatchingDescriptor, Func<bool>>();
            this.DoWhenPropertyChanged = doWhenPropertyChanged;
        }

        public void AddToWatchingList<T1, T2>(T1 target, Expression<Func<T1, T2>> propertyExpression, Func<bool> condition = null) where T1 : class, INotifyPropertyChanged {
            if (target == null) {
                throw new ArgumentNullException("target");
            }
            if (propertyExpression == null) {
                throw new ArgumentNullException("propertyExpression");
            }

            var PropertyName = PropertyChangedHelper.GetPropertyName(propertyExpression);
            var MyDescriptor = new WatchingDescriptor(target, PropertyName);
            // Checked before the add, so a target with several watched properties gets only one
            // subscription.
            bool NotContains = !this._WatchingMap.Keys.Any(x => x.Target == target);

            // Dictionary.Add throws ArgumentException if the same target and property are
            // registered twice.
            this._WatchingMap.Add(MyDescriptor, condition);
            if (NotContains) {
                target.PropertyChanged += this.ConditionalHandler;
            }
        }

        [Obsolete("现在使用条件化处理程序，效率更高", false)]
        private void DirectHandler(object sender, PropertyChangedEventArgs args) { }

        private void ConditionalHandler(object sender, PropertyChangedEventArgs args) {
            if (this._WatchingMap.Count == 0) {
                return;
            }

            // The lookup relies on the default value-type Equals, which compares both Target and
            // PropertyName, together with the GetHashCode override below.
            var TestPair = new WatchingDescriptor(sender, args.PropertyName);
            Func<bool> TestFunction = null;

            if (this._WatchingMap.TryGetValue(TestPair, out TestFunction)) {
                // A null condition counts as satisfied, while a notification for an unregistered
                // property does nothing.
                if (TestFunction == null || TestFunction()) {
                    this.DoWhenPropertyChanged();
                }
            }
        }
    }

    internal struct WatchingDescriptor {

        public readonly Object Target;
        public readonly String PropertyName;

        public WatchingDescriptor(object target, string propertyName) {
            this.Target = target;
            this.PropertyName = propertyName;
        }

        public override int GetHashCode() {
            // Null fields hash as zero, so a descriptor can still be hashed when a field is unset.
            int i1 = this.Target == null ? 0 : this.Target.GetHashCode();
            int i2 = this.PropertyName == null ? 0 : this.PropertyName.GetHashCode();
            return CombineHashCodes(i1, i2);
        }

        /// <summary>
        /// Example: h1 = 3 and h2 = 1 give (96 + 3) ^ 1 = 98.
        /// </summary>
        internal static int CombineHashCodes(int h1, int h2) {
            return ((h1 << 5) + h1) ^ h2;
        }
    }
}
