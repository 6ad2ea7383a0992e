using System;
using System.Collections;

namespace Gartaro.XUnity.DeveloperWorkplace.GUI
{
	/// <summary>
	/// The hash codes of the checked tests, kept while the assembly is reloaded.
	/// </summary>
	public class CurrentTestSelection
	{
		private Hashtable _testHashCodes = new Hashtable();

		public void Clear()
		{
			_testHashCodes.Clear();
		}

		public void AddTestCase(int hashCode)
		{
			_testHashCodes[hashCode] = null;
		}

		public bool Contains(int hashCode)
		{
			return _testHashCodes.ContainsKey(hashCode);
		}
	}
}
