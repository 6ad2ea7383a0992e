/*
 * Checks that MRUList stores recent files in the registry, moves a re-added file to the front and
 * keeps MaxMRUItems entries. It also checks that RecentMenuGenerator numbers menu items by slot.
 */
using System.Linq;
using System.Windows.Forms;
using Gartaro.XUnity.DeveloperWorkplace.GUI;
using Microsoft.Win32;
using Xunit;

namespace XUnity.Tests
{
	public class RecentFilesTests
	{
		[Fact]
		public void KeepsNewestFirstAndListsThemNumberedBySlot()
		{
			const string key = @"Software\X-Unity tests\MRU";
			Registry.CurrentUser.DeleteSubKeyTree(key, false);
			var list = new MRUList(Registry.CurrentUser, key);
			// Adding a, b, b, a, c, d moves repeats to the front instead of listing them twice,
			// giving d, c, a, b across the four slots.
			foreach (string file in new[] { "a.dll", "b.dll", "b.dll", "a.dll", "c.dll", "d.dll" })
				list.AddItem(new MRUItem(file));
			list.Save();

			var reread = new MRUList(Registry.CurrentUser, key);
			Assert.Equal(new[] { "d.dll", "c.dll", "a.dll", "b.dll" }, Enumerable.Range(0, MRUList.MaxMRUItems).Select(i => reread[i].FileName));

			// Blanking slot 2 drops that entry from the menu but keeps the other numbers, so 2 is
			// skipped.
			reread[1].FileName = "";
			var menu = new MenuItem();
			new RecentMenuGenerator(reread, null).Generate(menu);
			Assert.Equal(new[] { "&1 d.dll", "&3 a.dll", "&4 b.dll" }, menu.MenuItems.Cast<MenuItem>().Select(m => m.Text));
			Assert.True(menu.Enabled);
			Registry.CurrentUser.DeleteSubKeyTree(key, false);
		}
	}
}
