using System;
using System.Collections;

namespace Gartaro.XUnity.Runtime
{
	/// <summary>
	/// One error reported in a build log
	/// </summary>
	[Serializable]
	public class BuildError
	{
		/// <summary>
		/// Log line that reports the error
		/// </summary>
		protected string _message;

		public BuildError(string message)
		{
			_message = message;
		}

		/// <summary>
		/// Text of the error as the log gives it
		/// </summary>
		public string Message
		{
			get { return _message; }
		}
	}

	/// <summary>
	/// Enumerator wrapper that allows enumerating build errors
	/// across application domains
	/// </summary>
	internal class BuildErrorsCollectionEnumerator : MarshalByRefObject, IEnumerator
	{
		BuildErrorsCollection _wrapped;
		int _index;

		public BuildErrorsCollectionEnumerator(BuildErrorsCollection wrapped)
		{
			_wrapped = wrapped;
			_index = -1;
		}

		public Object Current
		{
			get { return _wrapped[_index]; }
		}

		public bool MoveNext()
		{
			return ++_index < _wrapped.Count;
		}

		public void Reset()
		{
			_index = -1;
		}
	}
}
