/*
 * Keeps a fixed list of four recently used file names in the registry, one subkey per slot named
 * MRUItem0 to MRUItem3, each holding its path in the key's default value. The MRUList constructor
 * opens or creates the root key and every slot subkey and loads each slot into an MRUItem. AddItem
 * reorders slots only in memory, and nothing reaches the registry until Save writes every slot
 * back.
 */
using System;
using Microsoft.Win32;

namespace Gartaro.XUnity.DeveloperWorkplace.GUI
{
	public class MRUItem
	{
		String _fileName;

		public  MRUItem()				{ _fileName = ""; }
		public	MRUItem(string fileName){ _fileName = fileName; }
		/// <summary>
		/// GetValue("") reads the default value; when none exists the cast yields null, which
		/// FileName reports as an empty string.
		/// </summary>
		public 	MRUItem(RegistryKey key){ _fileName = (string)key.GetValue(""); }

		public string FileName
		{ 
			get { if (_fileName==null) return String.Empty; else return _fileName; }
			set { _fileName = value; }
		}

		public void Import(RegistryKey key)	
		{ 
			_fileName = (string)key.GetValue("");
		}

		public void Export(RegistryKey key)
		{ 
			// A null name is skipped, so the slot's stored value stays as it was.
			if (_fileName!=null)
				key.SetValue("", _fileName);
		}
	}


	public class MRUList
	{
		public const int MaxMRUItems = 4;
		private MRUItem[] _items;
		private RegistryKey _MRUroot;

		public MRUList(RegistryKey hive, String keyPath)
		{
			_items = new MRUItem[MaxMRUItems];
			
            // CreateSubKey opens the key if it exists and creates it otherwise, leaving it
            // writable for Save.
            _MRUroot = hive.CreateSubKey(keyPath);
			if (_MRUroot==null)
                throw new InvalidOperationException(String.Format("Unable to open registry key {0}\\{1}", hive.Name, keyPath));

			for (int i=0; i<MaxMRUItems; i++)
			{
				String	itemName = String.Format("MRUItem{0}",i);
				RegistryKey itemKey = _MRUroot.CreateSubKey(itemName);
				if (itemKey!=null)
				{
					_items[i] = new MRUItem(itemKey);
					itemKey.Close();
				}
				else
					throw new InvalidOperationException("Failed to create/open subkey "+ itemName);
			}
		}

        public void Save()
        {
            for (int i = 0; i < MaxMRUItems; i++)
            {
                String itemName = String.Format("MRUItem{0}", i);
                RegistryKey itemKey = _MRUroot.CreateSubKey(itemName);
                if (itemKey != null)
                {
                    _items[i].Export(itemKey);
                    itemKey.Close();
                }
                else
                    throw new InvalidOperationException("Failed to store subkey " + itemName);
            }
        }
        
		/// <summary>
		/// Example: with A,B,C,D stored, adding E gives E,A,B,C and D is dropped. Only slot 0 is
		/// compared, so a name found in a lower slot is not removed and can appear twice.
		/// </summary>
		public void AddItem(MRUItem item)
		{
			// if item already at top of list - dont add
			if (_items[0].FileName == item.FileName)
				return;

			for (int i=MaxMRUItems-1; i>0; i--)
				_items[i] = _items[i-1];

			_items[0] = item;
		}

		public MRUItem this[int index]
		{
			get 
			{ 
				if (index<0 || index >= MaxMRUItems)
					throw new ArgumentOutOfRangeException();

				return _items[index];
			}
		}
	}
}
