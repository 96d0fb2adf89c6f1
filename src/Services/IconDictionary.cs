/*
 * Keeps IconItems in a SortedList keyed by icon key, so the int indexer gives a position in key
 * order, not an image-list index; GetByIconIndex finds an image index by linear scan instead. Add
 * throws on a duplicate key.
 */
using System;
using System.Collections;

namespace ELDENIA.ADK.UI.Services
{
	/// <summary>
	/// This class maps icon picture strings to Picture List c_nIndex for the 
	/// containing Picture List.
	/// </summary>
	public class IconDictionary : IEnumerable
	{
		protected SortedList m_list;

		public IconDictionary()
		{
			m_list = new SortedList();
		}

		/// <summary>
		/// Yields the SortedList's DictionaryEntry pairs, not IconItems.
		/// </summary>
		IEnumerator IEnumerable.GetEnumerator()
		{
			return m_list.GetEnumerator();
		}

		public IconItem this[string key]
		{
			get 
			{
				return (IconItem)m_list[key]; 
			}
		}

		public IconItem this[int index]
		{
			get 
			{
				return (IconItem)m_list.GetByIndex(index); 
			}
		}

		public int Count
		{
			get
			{
				return m_list.Count;
			}
		}

		public IconItem GetByIconIndex(int index)
		{
			foreach(IconItem item in m_list.Values)
			{
				if(item.Value == index)
					return item;
			}
			return null;
		}

		public bool Contains(string IconItemKey)
		{
			return IconItemKey != null && m_list.Contains(IconItemKey);
		}

		public bool Contains(IconItem item)
		{
			return m_list.Contains(item.Key);
		}

		internal void Add(IconItem item)
		{
			m_list.Add(item.Key, item);
		}

		internal void Remove(IconItem item)
		{
			m_list.Remove(item.Key);
		}

		internal void Remove(string IconItemKey)
		{
			m_list.Remove(IconItemKey);
		}
	}
}
