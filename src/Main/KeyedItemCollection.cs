/*
 * Finds a MyItem by a modifier and main key pair through a linear search. The indexer setter
 * overwrites the first matching entry or appends a new one. Pairs stay unique only while writes go
 * through the indexer rather than the exposed Items collection.
 */
using System.Collections.ObjectModel;
using System.Windows.Forms;

namespace Zalvania.Main
{
	/// <summary>
	/// キーの組み合わせでアイテムを引ける検索クラス
	/// </summary>
	class KeyedItemCollection
	{
		public class KeyedItem
		{
			public Keys modKey;
			public Keys mainKey;
			public MyItem item;

			public KeyedItem(Keys modKey0, Keys mainKey0, MyItem item0)
			{
				modKey = modKey0;
				mainKey = mainKey0;
				item = item0;
			}
		}

		private Collection<KeyedItem> items;

		public Collection<KeyedItem> Items
		{
			get { return items; }
		}

		public KeyedItemCollection()
		{
			items = new Collection<KeyedItem>();
		}

		public MyItem this[Keys modKey, Keys mainKey]
		{
			get
			{
				foreach (KeyedItem p in items)
				{
					if (p.modKey == modKey && p.mainKey == mainKey)
						return p.item;
				}
				// Null means either that no entry has the pair or that the pair was stored with a
				// null item.
				return null;
			}
			set
			{
				foreach (KeyedItem p in items)
				{
					if (p.modKey == modKey && p.mainKey == mainKey)
					{
						p.item = value;
						return;
					}
				}
				items.Add(new KeyedItem(modKey, mainKey, value));
			}
		}
	}
}
