/*
 * Adapts an existing IEnumerator so it can be used where an IEnumerable is expected. GetEnumerator
 * returns that same instance on every call without resetting it, so a second walk continues from
 * where the first stopped.
 */
namespace SelbeLia.Hlp
{
		public class IEnumerableFromEnumerator : System.Collections.IEnumerable
		{
			#region Fields =========================================================

			private System.Collections.IEnumerator _enumerator;

			#endregion

			#region Constructors & destructor ======================================

			public IEnumerableFromEnumerator(System.Collections.IEnumerator enumerator)
			{
				_enumerator = enumerator;
			}

			#endregion

			#region IEnumerable members ============================================

			public System.Collections.IEnumerator GetEnumerator()
			{
				return _enumerator;
			}

			#endregion
		}
	
}
