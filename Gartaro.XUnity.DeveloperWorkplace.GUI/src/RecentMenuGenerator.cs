/*
 * Rebuilds a menu's children from the MRU list, one entry per non-empty slot, all sharing one
 * click handler, and disables the root when no entry is added.
 */
using System;
using System.Windows.Forms;

namespace Gartaro.XUnity.DeveloperWorkplace.GUI
{
	public class RecentMenuGenerator
	{
		private MRUList _MRUList;
		private EventHandler _clickHandler;

		public RecentMenuGenerator(MRUList list, EventHandler clickHandler)
		{
			_MRUList = list;
			_clickHandler = clickHandler;
		}

		public void Generate(MenuItem rootItem)
		{
			// clear existing items
			rootItem.MenuItems.Clear();

			for (int i = 0; i < MRUList.MaxMRUItems; i++)
			{
				if (_MRUList[i].FileName.Length > 0)
					rootItem.MenuItems.Add(new MenuItem(String.Format("&{0} {1}", (i+1), _MRUList[i].FileName), _clickHandler));
			}

			// enable if we have items else disbale
			if (rootItem.MenuItems.Count > 0)
				rootItem.Enabled = true;
			else
				rootItem.Enabled = false;
		}
	}
}
