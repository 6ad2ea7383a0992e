/*
 * Keeps an ordered list of BuildError items and fires the parameterless CollectionChanged event
 * after every Add or Clear, so listeners must re-read Count or the indexer to see what changed.
 */
namespace Gartaro.XUnity.Runtime
{
	using System.Collections;

	/// <summary>
	/// Summary description for BuildErrorsCollection.
	/// </summary>
	public class BuildErrorsCollection : IEnumerable
	{
		#region Events and delegates declarations
		public event CollectionChangedDelegate CollectionChanged; 
		public delegate void CollectionChangedDelegate ();
		#endregion

		public BuildErrorsCollection()
		{
			_storage = new ArrayList ();
		}

		#region Event helper methods
		protected void OnCollectionChanged ()
		{
			// An event with no subscribers is null, so invoking it without this check would throw
			// NullReferenceException.
			if (CollectionChanged != null)
				CollectionChanged ();
		}
		#endregion

		#region Methods related to the data store maintenance
		/// <summary>
		/// Only code in the same assembly can add errors, while any caller can clear them or read
		/// them.
		/// </summary>
		internal void Add (BuildError error)
		{
			this._storage.Add (error);
			OnCollectionChanged ();
		}
		
		public void Clear ()
		{
			_storage.Clear ();
			// The event fires even when the list was already empty.
			OnCollectionChanged ();
		}
		#endregion

		#region Properties accessing the data store
		public int Count
		{
			get { return _storage.Count; }
		}

		/// <summary>
		/// The stored object is cast back to BuildError, and an index outside 0 to Count - 1 throws
		/// ArgumentOutOfRangeException.
		/// </summary>
		public BuildError this [int index]
		{
			get { return (BuildError)_storage [index]; }
		}
		#endregion

		#region Implementation of IEnumerable
		public IEnumerator GetEnumerator ()
		{
			return new BuildErrorsCollectionEnumerator (this);
		}
		#endregion

		protected ArrayList _storage;
	}
}
