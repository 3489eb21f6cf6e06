/*
 * Pairs a tree item with an event filter and groups such pairs in a list whose bulk methods
 * forward one setting to every pair's filter. Clone copies each filter through Clone(true) while
 * keeping the same item reference, and Dispose only empties the list.
 */
namespace SelbeLia.Hlp.Events
{
	using System.Collections.Generic;

	public class RequestPair
    {
        public ITreeItemHlp Item { get; set; }
        public EventFilterData Filter { get; set; }
        /// <summary>
        /// Not set by the constructor; Clone carries it over explicitly.
        /// </summary>
        public int ProviderId;

		public RequestPair(ITreeItemHlp key,
                           EventFilterData filter)
        {
            this.Item = key;
            this.Filter = filter;
        }

        public override string ToString()
        {
            // A null Item gives only the filter description.
            if (this.Item != null)
                return this.Item.FullName + " - " + this.Filter.Description;
            return this.Filter.Description;
        }
    }

    public class RequestPairCollection : List<RequestPair>, System.IDisposable
	{
	    // НЕОБХОДИМО создать копию коллекции пар [объект-фильтр], чтобы можно было ее обработать  
        //   (напр., судить о пустоте) без учета изменений в запущенном потоке OPC-DA
        public RequestPairCollection Clone()
        {
            var newVal = new RequestPairCollection();

            foreach (RequestPair originalPair in this)
            {
                // The item reference is shared between the copies, while the filter is cloned.
                newVal.Add(new RequestPair(originalPair.Item, originalPair.Filter.Clone(true)) {ProviderId = originalPair.ProviderId});
            }

            return newVal;
        }

        public void SetFiltersByStartEnd(System.DateTime? start, System.DateTime? end)
        {
            foreach (var pair in this)
            {
                pair.Filter.SetFilterByStartEnd(start,end);
            }
        }

        public void SetFiltersByEventReadMethod(EventReadMethod value)
		{
			foreach (var pair in this)
			{
				pair.Filter.EventReadMethod = value;
			}
		}

	    public void SetFiltersByEventIDs(SelbeLia.Interfaces.EventID[] value)
	    {
	        foreach (var pair in this)
	        {
	            pair.Filter.SetFilterByEventIDs(value);
	        }
	    }

		public void ResetAllFilters()
		{
			foreach (var pair in this)
			{
				pair.Filter.ResetAllFilters();
			}
		}

		public void CacheComFilter()
		{
			foreach (var pair in this)
			{
				pair.Filter.CacheComFilter();
			}
		}

		public void Dispose()
	    {
			// Only clears the list; the items and filters themselves are not disposed.
			Clear();
	    }
    }
}
