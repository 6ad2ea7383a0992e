/*
 * Pairs an integer code with a display name. ToString returns the name, so a list control showing
 * the item displays that text while the code stays available through HashCode.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Gartaro.XUnity.DeveloperWorkplace.GUI
{
	public class SelectionItem
	{
		private int	_testHashCode;
		private string _displayName;

		public SelectionItem(int hashCode, string displayName)
		{
			_testHashCode = hashCode;
			_displayName = displayName;
		}

		public override string ToString()
		{
			return _displayName;
		}

		public int HashCode { get { return _testHashCode; } }

        public string DisplayName { get { return _displayName; } }
	}
}
