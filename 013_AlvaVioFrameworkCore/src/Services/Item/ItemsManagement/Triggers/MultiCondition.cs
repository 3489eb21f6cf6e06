/*
 * Combines child conditions held in an observable collection into one result that can be true,
 * false or null. Check evaluates the children against the item returned by GetItem, grouping them
 * by their combine logic, records their matches in LastMatch and LastMatches, and inverts the
 * result for NotEqual. The collection-changed handler, Subsribe and UnSubsribeConditions keep each
 * child's ContextChanged and TypeChanged hooked once, and removed children are disposed. A child's
 * TypeChanged event swaps it for a new condition of the chosen type at the same position.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace AlvaVio.Framework.Core.Services.Item.ItemsManagement.Triggers
{
    public class MultiCondition : ConditionBase
    {
        #region Поля

        /// <summary>
        /// Названия для сравнения условий
        /// </summary>
        public string[] LastMatches;

        /// <summary>
        /// The getter creates this lazily; Dispose clears it to null after unhooking and disposing
        /// every child.
        /// </summary>
        private ObservableCollection<ConditionBase> _conditions;

        #endregion

        #region Конструкторы 

        /// <summary>
        /// Создает новое мульти-условие без условий
        /// </summary>
        public MultiCondition()
        {
        }

        #endregion

        /// <summary>
        /// Возвращает наименование мульти-условия
        /// </summary>
        public override string GetName()
        {
            return Properties.Resources.MultiCondition_GetName_Мульти_условие;
        }

        /// <summary>
        /// Условия
        /// </summary>
        public ObservableCollection<ConditionBase> Conditions
        {
            get
            {
                if (_conditions == null)
                {
                    // The handler is attached when the collection is created, so children added
                    // later get their events hooked.
                    _conditions = new ObservableCollection<ConditionBase>();

                    _conditions.CollectionChanged += _conditions_CollectionChanged;
                }

                return _conditions;
            }
            set
            {
                var oldValue = _conditions;

                // The old children are unhooked and disposed before the new collection is taken
                // over. As a result, the old collection passed to OnContextChanged below already
                // holds disposed children.
                if (_conditions != null)
                    UnSubsribeConditions(this);

                _conditions = value;

                Subsribe(this);

                NotifyPropertyChanged("Conditions");
                OnContextChanged(null, "Conditions", oldValue, _conditions);
            }
        }

        /// <summary>
        /// Removed children are unhooked and disposed, and added ones are hooked. The change is
        /// then forwarded as a context change with the old and new items.
        /// </summary>
        private void _conditions_CollectionChanged(object sender, global::System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
            {
                foreach (var oldItem in e.OldItems.OfType<ConditionBase>())
                {
                    oldItem.ContextChanged -= v_ContextChanged;
                    oldItem.TypeChanged -= v_TypeChanged;

                    oldItem.Dispose();
                }
            }

            if (e.NewItems != null)
            {
                foreach (var newItem in e.NewItems.OfType<ConditionBase>())
                {
                    newItem.ContextChanged += v_ContextChanged;
                    newItem.TypeChanged += v_TypeChanged;
                }
            }

            OnContextChanged(null, "Conditions", e.OldItems, e.NewItems);
        }

        private void v_TypeChanged(ConditionBase oldValue, DataModel.Filters.ConditionType newValue)
        {
            // Removing the handler before adding it leaves exactly one subscription. That handler
            // then unhooks and disposes the removed child and hooks the inserted one.
            Conditions.CollectionChanged -= _conditions_CollectionChanged;
            Conditions.CollectionChanged += _conditions_CollectionChanged;
            var index = 0;
            // With a null old value, the new condition goes in at index 0. An old value missing
            // from the collection raises an exception.
            if (oldValue != null)
            {
                if (Conditions.Contains(oldValue))
                {
                    index = Conditions.IndexOf(oldValue);
                    oldValue.ContextChanged -= v_ContextChanged;
                    Conditions.Remove(oldValue);
                }
                else
                    throw new Exception(Properties.Resources.MultiCondition_v_TypeChanged_Условие_не_найдено);
            }
            
            var condition = newValue.CreateObject();
            if(oldValue != null)
            {
                // The replacement keeps the old child's compare logic, combine logic, parent level
                // and _registrMatch, so only the condition type changes.
                condition._compareLogic = oldValue._compareLogic;
                condition._combineLogic = oldValue._combineLogic;
                condition._parentLevel = oldValue._parentLevel;
                condition._registrMatch = oldValue._registrMatch;
            }
            Conditions.Insert(index, condition);
        }

        /// <summary>
        /// Проверяет условие
        /// </summary>
        public override bool? CheckItem(DataModel.Instances.ItemInstance contextItem, DataModel.Instances.ItemInstance otherItem)
        {
            return Check(contextItem, otherItem);
        }

        private bool? InternalCheck(DataModel.Instances.ItemInstance contextItem, DataModel.Instances.ItemInstance otherItem)
        {
            // Match records are cleared first, so a false or null result does not leave earlier
            // matches behind.
            LastMatch = null;
            LastMatches = null;

            var matches = new List<string>();

            var andConditions = new List<ConditionBase>();
            var orConditions = new List<ConditionBase>();
            var andNotConditions = new List<ConditionBase>();

            // Or and OrNot children share one group. A child whose combine value matches none of
            // these four cases is skipped.
            foreach (var condition in Conditions)
            {
                switch (condition._combineLogic)
                {
                    case CombineLogic.And:
                        andConditions.Add(condition);
                        break;
                    case CombineLogic.Or:
                    case CombineLogic.OrNot:
                        orConditions.Add(condition);
                        break;
                    case CombineLogic.AndNot:
                        andNotConditions.Add(condition);
                        break;
                }
            }
            
            // When no child falls into any group, the result is false, not null.
            if (orConditions.Count == 0 && andConditions.Count == 0 && andNotConditions.Count == 0)
                return false;

            // В любом случае условия проверяем по контекстному объекту, а не по тому, что пришло.
            var contextItemInternal = GetItem(contextItem);
            if (contextItemInternal == null)
                return false;

            // A matching AndNot child makes the whole result false.
            foreach (var orCondition in andNotConditions)
            {
                // AndNot children must all be false. A true one gives false, a null one gives
                // null, and each false one adds its LastMatch.
                var res = orCondition.CheckItem(contextItemInternal, otherItem);
                if (!res.HasValue)
                    return null;
                if (res.Value)
                    return false;

                matches.Add(orCondition.LastMatch);
            }
            foreach (var andCondition in andConditions)
            {
                // And children must all be true. A false one gives false and a null one gives
                // null.
                var res = andCondition.CheckItem(contextItemInternal, otherItem);
                if (!res.HasValue)
                    return null;
                if (!res.Value)
                    return false;

                matches.Add(andCondition.LastMatch);
            }

            // With no Or group, passing the AndNot and And checks is enough. Matches are joined
            // with "; ", added only once the joined text is non-empty, so "a" and "b" give "a; b".
            if (orConditions.Count == 0)
            {
                LastMatches = matches.ToArray();
                var lastMatch = "";
                foreach (var match in LastMatches)
                {
                    if (!string.IsNullOrEmpty(lastMatch))
                        lastMatch += "; ";
                    lastMatch += match;
                }
                LastMatch = lastMatch;
                return true;
            }

            var isMatch = false;
            var isEmptyRes = true;

            foreach (var orCondition in orConditions)
            {
                // An OrNot result is inverted, null results are ignored, and any true result makes
                // the check true. For example, an Or child returning false and an OrNot child
                // returning false give true, with only the OrNot child's match recorded.
                var res = orCondition.CheckItem(contextItemInternal, otherItem);

                if (res.HasValue)
                {
                    isEmptyRes = false;

                    if (orCondition._combineLogic == CombineLogic.OrNot)
                        res = res != null ? !res : null;
                    
                    if (res.Value)
                    {
                        matches.Add(orCondition.LastMatch);
                        isMatch = true;
                    }
                }
            }
            
            if (isMatch)
            {
                LastMatches = matches.ToArray();
                var lastMatch = "";
                foreach (var match in LastMatches)
                {
                    if (!string.IsNullOrEmpty(lastMatch))
                        lastMatch += "; ";
                    lastMatch += match;
                }
                LastMatch = lastMatch;
                return true;
            }

            // Reached when no Or child matched: the result is null if every Or child returned
            // null, and false otherwise.
            if (isEmptyRes)
                return null;

            return false;
        }

        /// <summary>
        /// Проверяет условие
        /// </summary>
        protected override bool? Check(DataModel.Instances.ItemInstance contextItem, DataModel.Instances.ItemInstance otherItem)
        {
            var res = InternalCheck(contextItem, otherItem);

            // NotEqual turns true into false and false into true, and leaves null as null.
            if (_compareLogic == CompareLogic.NotEqual)
            {
                return res != null ? !res : null;
            }
            return res;
        }

        protected override CompareLogic[] GetAvailableCompares()
        {
            // Requesting the available compares also resets a current compare other than NotEqual to Equal.
            if (CompareLogic != CompareLogic.NotEqual)
                CompareLogic = CompareLogic.Equal;
            return new[] { CompareLogic.Equal, CompareLogic.NotEqual };
        }

        /// <summary>
        /// Устанавливает контекст условия
        /// </summary>
        private void v_ContextChanged(object sender, ContextChangedArgs args)
        {
            OnContextChanged(args.Source, args.Property, args.OldValue, args.NewValue);
        }

        /// <summary>
        /// Возвращает копию условия
        /// </summary>
        public override ConditionBase Clone()
        {
            // Each child is cloned into a new collection, which is then hooked to the clone's
            // handlers.
            var clone = (MultiCondition)BaseClone();
            if (_conditions != null)
            {
                var conds = new ObservableCollection<ConditionBase>();
                foreach (var condition in _conditions) 
                    conds.Add(condition.Clone());
                clone._conditions = conds;
                Subsribe(clone);
            }
            return clone;
        }

        public override void Dispose()
        {
            // After the base disposal, the children are unhooked and disposed and the collection
            // reference is dropped.
            base.Dispose();
            if (_conditions != null)
                UnSubsribeConditions(this);
        }

        private static void UnSubsribeConditions(MultiCondition cond)
        {
            cond._conditions.CollectionChanged -= cond._conditions_CollectionChanged;
            foreach (var condition in cond._conditions)
            {
                condition.ContextChanged -= cond.v_ContextChanged;
                condition.TypeChanged -= cond.v_TypeChanged;

                condition.Dispose();
            }
            cond._conditions = null;
        }

        private static void Subsribe(MultiCondition cond)
        {
            // Each handler is removed before it is added, so calling this again does not subscribe
            // twice.
            cond._conditions.CollectionChanged -= cond._conditions_CollectionChanged;
            cond._conditions.CollectionChanged += cond._conditions_CollectionChanged;
            foreach (var condition in cond.Conditions)
            {
                condition.ContextChanged -= cond.v_ContextChanged;
                condition.ContextChanged += cond.v_ContextChanged;
                condition.TypeChanged -= cond.v_TypeChanged;
                condition.TypeChanged += cond.v_TypeChanged;
            }
        }
    }
}
