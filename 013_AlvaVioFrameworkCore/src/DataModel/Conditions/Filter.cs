/*
 * Defines a named filter built on MultiCondition that keeps itself in a process-wide registry
 * keyed by ID and reuses its results for each item. A registry entry is added when ID changes,
 * unless IsTemporary is set. Unregister or Dispose removes the entry, but only while it still
 * points at this instance. Check answers from the ProjectCacheService result table when that
 * service exists, and otherwise from MultiCondition. CheckInTree applies Check up the Parent
 * chain. Every property setter reports old and new values through OnContextChanged before raising
 * NotifyPropertyChanged.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.Item.ItemsManagement.Triggers;
using AlvaVio.Framework.Core.Services.Project.ProjectCache;
using AlvaVio.Library;
using AlvaVio.Library.Persistence;
using AlvaVio.Library.Settings;
using System.Collections.Concurrent;

namespace AlvaVio.Framework.Core.DataModel.Conditions
{
	public class Filter : MultiCondition
	{
		/// <summary>
		/// Maps each filter ID to the filter that first claimed it. OnIdChanged adds entries, and
		/// OnIdChanged or Unregister removes them, in each case only when the entry points at the
		/// same instance.
		/// </summary>
		public static Dictionary<string, Filter> AllFilters = new Dictionary<string, Filter>();
        /// <summary>
        /// Set to null by Unregister, so it is cleared once a filter is disposed.
        /// </summary>
        public ProjectType[] UseForProjects;
		
        private string _name;
		private string _description;
		private bool _isEnabled;
		private bool _isReadonly;
		private bool _isSystem;
		private bool _isNullFilter;
		private bool _notCheckParents;
		private bool _isDetailViewFilter;

        /// <summary>
        /// When true, ID changes leave AllFilters untouched: the old key is not removed and the new
        /// one is not added. Unregister does not consult this flag.
        /// </summary>
        public bool IsTemporary;

        public void Register()
        {
        }
        public void Unregister()
        {
            UseForProjects = null;
            Filter registered;
            // The identity check keeps another filter that owns the same ID registered; a filter
            // that never got its ID into the map removes nothing.
            if (ID != null && AllFilters.TryGetValue(ID, out registered) && registered == this)
                AllFilters.Remove(ID);
        }

        public Filter()
        {
            Register();
        }

		protected override void OnIdChanged(string oldval, string newval)
		{
			if (IsTemporary)
				return;

			Filter registered;
			// Drop the old key only if it maps to this filter, then claim the new one only if it
			// is free. Example: filters X and Y both get ID "a", so X is registered and Y is not.
			// Renaming Y to "b" leaves X under "a" and registers Y under "b".
			if (oldval != null && AllFilters.TryGetValue(oldval, out registered) && registered == this)
				AllFilters.Remove(oldval);

			if (newval != null && !AllFilters.ContainsKey(newval))
				AllFilters.Add(newval, this);
		}

		/// <summary>
		/// Returns a resource string that is the same for every filter and does not depend on Name.
		/// </summary>
		public override string GetName()
		{
			return Properties.Resources.Filter_GetName_Фильтр;
		}

		#region properties

		/// <summary>
		/// Every setter in this region stores the value, reports old and new values through
		/// OnContextChanged, then raises NotifyPropertyChanged. There is no equality check, so
		/// assigning the current value still notifies.
		/// </summary>
		public string Name
		{
			get { return this._name; }
			set
			{
                string oldval = this._name;
				this._name = value;
                OnContextChanged(null, "Name", oldval, value);
                NotifyPropertyChanged("Name");
			}
		}

		public string Description
		{
			get { return this._description; }
			set
			{
				string oldval = this._description;
				this._description = value;
                OnContextChanged(null, "Description", oldval, value);
                NotifyPropertyChanged("Description");
				
			}
		}
		/// <summary>
		/// XmlIgnore keeps this and the following flag properties out of XmlSerializer output,
		/// unlike Name and Description.
		/// </summary>
		[XmlIgnore]
        public bool IsNullFilter
        {
            get { return this._isNullFilter; }
            set
            {
				bool oldval = this._isNullFilter;
				this._isNullFilter = value;
                OnContextChanged(null, "IsNullFilter", oldval, value);
                NotifyPropertyChanged("IsNullFilter");
				
			}
        }

		[XmlIgnore]
        public bool NotCheckParents
        {
            get { return _notCheckParents; }
            set
            {
				bool oldval = this._notCheckParents;
				this._notCheckParents = value;
                OnContextChanged(null, "NotCheckParents", oldval, value);
                NotifyPropertyChanged("NotCheckParents");
            }
        }

		[XmlIgnore]
        public bool IsDetailViewFilter
        {
            get { return this._isDetailViewFilter; }
            set
            {
				bool oldval = this._isDetailViewFilter;
				this._isDetailViewFilter = value;
                OnContextChanged(null, "IsDetailViewFilter", oldval, value);
                NotifyPropertyChanged("IsDetailViewFilter");
            }
        }
		
		[XmlIgnore]
        public bool IsReadonly
        {
            get { return this._isReadonly; }
            set
            {
				bool oldval = this._isReadonly;
				this._isReadonly = value;
                OnContextChanged(null, "IsReadonly", oldval, value);
                NotifyPropertyChanged("IsReadonly");
            }
        }

		[XmlIgnore]
        public bool IsEnabled
        {
            get { return this._isEnabled; }
            set
            {
				bool oldval = this._isEnabled;
				this._isEnabled = value;
                OnContextChanged(null, "IsEnabled", oldval, value);
                NotifyPropertyChanged("IsEnabled");
            }
        }

		[XmlIgnore]
        public bool IsSystem
        {
            get { return this._isSystem; }
            set
            {
				bool oldval = this._isSystem;
				this._isSystem = value;
                OnContextChanged(null, "IsSystem", oldval, value);
                NotifyPropertyChanged("IsSystem");
            }
        }

		#endregion

        /// <summary>
        /// Returns Name, which may be null.
        /// </summary>
        public override string ToString()
        {
            return this.Name;
        }

        /// <summary>
        /// Results are stored in ProjectCacheService.CachedResults, keyed by contextItem.Id and
        /// then by this filter's ID. otherItem is not part of the key, so a stored answer is
        /// returned for any otherItem. Without the cache service, every call evaluates
        /// MultiCondition directly.
        /// </summary>
        protected override bool? Check(ItemInstance contextItem, ItemInstance otherItem)
        {
            ProjectCacheService cacheService = contextItem.ProjectInstance.GetService<ProjectCacheService>();
            if (cacheService != null)
            {
                var cachedResults = cacheService.CachedResults;
                Dictionary<string, bool?> contextResults;
                if (cachedResults.TryGetValue(contextItem.Id, out contextResults))
                {
                    bool? result;
                    if (contextResults.TryGetValue(ID, out result))
                    {
                        return result;
                    }
                }
                else
                {
                    // First evaluation for this item: create its table of per-filter results so
                    // the result computed below can be stored.
                    contextResults = new Dictionary<string, bool?>();
                    cachedResults.Add(contextItem.Id, contextResults);
                }
                bool? filterResult = base.Check(contextItem, otherItem);
                // Null results are stored as well, and TryGetValue finds them, so a null answer is
                // also served from the cache on later calls.
                contextResults?.Add(ID, filterResult);
                return filterResult;
            }
            return base.Check(contextItem, otherItem);
        }


		#region Miscellanous

        /// <summary>
        /// True when this item matches; unless NotCheckParents is set, a null from its ancestors
        /// is returned as null (an ancestor that does not match does not hide the item).
        /// </summary>
        public bool? CheckInTree(ItemInstance contextItem)
        {
            // A null or false result for this item ends the walk at once, so ancestors are checked
            // only for items that match.
            bool? result = Check(contextItem, null);
            if (result == null)
                return null;
            if (result == false)
                return false;
            // Saved because the ancestor checks below may replace LastMatches; restoring it leaves
            // this item's matches in place, not an ancestor's.
            string[] lastMatches = this.LastMatches;
            if (!NotCheckParents)
            {
                // At the root the walk ends with true.
                if (contextItem.Parent == null)
                {
                    return true;
                }
                // Example: the item matches and its parent returns false, so the grandparent is
                // never checked and the item still yields true. Only a null from the parent chain
                // changes the answer.
                result = CheckInTree(contextItem.Parent);
                if (result == null)
                    return null;
            }
            LastMatches = lastMatches;
            return true;

        }

        /// <summary>
        /// Exact, case-sensitive names: IsEnabled, IsSystem, IsReadonly and IsNullFilter give true;
        /// NotCheckParents, IsDetailViewFilter and any other name give false.
        /// </summary>
        public bool IsInternalProperty(string propertyName)
        {
            return (propertyName == "IsEnabled" || propertyName == "IsSystem" ||
                propertyName == "IsReadonly" || propertyName=="IsNullFilter");
        }

        /// <summary>
        /// A system filter counts as active even when disabled; the collection's order is kept.
        /// </summary>
        public static Filter[] GetActiveFilters(FilterCollection filters)
        {
            return filters.Where(c => c.IsEnabled || c.IsSystem).ToArray();
        }
        #endregion

        /// <summary>
        /// Removes the filter from AllFilters through Unregister, which also clears UseForProjects.
        /// </summary>
        public override void Dispose()
        {
            Unregister();
        }
	}
}
