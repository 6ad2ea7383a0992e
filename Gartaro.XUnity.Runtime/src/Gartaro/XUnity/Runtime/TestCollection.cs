using System;
using System.Collections;

namespace Gartaro.XUnity.Runtime
{
	/// <summary>
	/// Enumerator wrapper that allows enumerating collections
	/// across application domains
	/// </summary>
	internal class TestCollectionEnumerator : MarshalByRefObject, IEnumerator
	{

		/// <summary>
		/// Wrapped enumerator
		/// </summary>
		IEnumerator _wrapped;

		/// <summary>
		/// Creates wrapped testcollection
		/// </summary>
		/// <param name="wrapped">Wrapped collection</param>
		public TestCollectionEnumerator(IEnumerator wrapped) {
			// Being MarshalByRefObject, this wrapper stays in its own domain and the caller gets a
			// proxy, since the Hashtable enumerator itself cannot be marshalled.
			_wrapped = wrapped;
		}

		/// <summary>
		/// Current element in wrapped enumerator
		/// </summary>
		public Object Current {
			get {
				return _wrapped.Current;
			}
		}

		/// <summary>
		/// Returns true if there are any elements available in
		/// wrapped enumerator
		/// </summary>
		/// <returns>True if more elements are available</returns>
		public bool MoveNext() {
			return _wrapped.MoveNext();
		}

		/// <summary>
		/// Resets wrapped collection
		/// </summary>
		public void Reset() {
			_wrapped.Reset();
		}
	}

	/// <summary>
	/// Test class collection that can be enumerated
	/// </summary>
	public class TestCollection : MarshalByRefObject
	{
		/// <summary>
		/// Delegate for CollectionChanged event
		/// </summary>
		public delegate void CollectionChangedDelegate();

		/// <summary>
		/// Delegate for collection changed
		/// </summary>
		public event CollectionChangedDelegate CollectionChanged;

		/// <summary>
		/// Test class tree
		/// </summary>
		protected Hashtable _storage;

		/// <summary>
		/// Default constructor
		/// </summary>
		public TestCollection() {
			_storage = new Hashtable();
		}

		/// <summary>
		/// Default event for collection changed
		/// </summary>
		protected void OnCollectionChanged() {
			if (CollectionChanged != null) {
				CollectionChanged();
			}
		}

		/// <summary>
		/// Adds new test to collection
		/// </summary>
		/// <param name="test">New test instance</param>
		internal void Add(TestInstance test) {
			// Keyed by GetHashCode, so adding an equal test, or any test with a colliding hash,
			// throws ArgumentException and raises no change event.
			_storage.Add(test.GetHashCode(), test);
			OnCollectionChanged();
		}

		/// <summary>
		/// Clears all tests from collection
		/// </summary>
		internal void Clear() {
			_storage.Clear();
			// Raised even when the collection was already empty.
			OnCollectionChanged();
		}

		/// <summary>
		/// Gets test count from collection
		/// </summary>
		public int Count {
			get {
				return _storage.Count;
			}
		}

		/// <summary>
		/// Gets single test by hash
		/// </summary>
		public TestInstance this[int hashCode] {
			get {
				// Returns null when no test has this hash.
				return (TestInstance)_storage[hashCode];
			}
		}

		/// <summary>
		/// Checks if class is already in collection
		/// </summary>
		/// <param name="hashCode">Hash code of test to check</param>
		/// <returns>True, if collection already has test</returns>
		public bool Contains(int hashCode)
		{
			return _storage.Contains(hashCode);
		}

		/// <summary>
		/// Gets enumerator for collection
		/// </summary>
		/// <returns>IEnumerator for class collection</returns>
		public IEnumerator GetEnumerator() {
			// Order follows the Hashtable and is not the order of Add; changing the collection
			// during enumeration makes the wrapped enumerator throw.
			return new TestCollectionEnumerator(_storage.Values.GetEnumerator());
		}
	}
}
