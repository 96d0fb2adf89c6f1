/*
 * Keeps ToolWrapper objects in a SortedList keyed by their ID, so integer indexing and enumeration
 * both follow the sorted ID order. The custom enumerator yields the wrappers themselves instead of
 * key/value entries.
 */
using System.Collections;

using ELDENIA.ADK.UI.ToolWindows;

namespace ELDENIA.ADK.UI.Services
{
	public class ToolWrappersDictionaryEnumerator:IEnumerator
	{
		protected IDictionaryEnumerator m_enumerator ;
		
		internal ToolWrappersDictionaryEnumerator(IDictionaryEnumerator de)
		{
			m_enumerator = de ;
		}

        #region IEnumerator Members
	    public bool MoveNext()
		{
			return m_enumerator.MoveNext();
		}

		public void Reset()
		{
			m_enumerator.Reset() ;
		}

		public object Current
		{
			get
			{
				// Returns the stored wrapper, not a DictionaryEntry, so foreach can use
				// ToolWrapper directly.
				return m_enumerator.Value;
			}
		}

        #endregion
	}

	public class ToolWrappersDictionary:IEnumerable
	{
		#region Private Fields
		protected SortedList m_list;
		#endregion

		#region Constructors
		public ToolWrappersDictionary()
		{
			m_list = new SortedList();
		}
		#endregion
        
		#region IEnumerable Members
	    IEnumerator IEnumerable.GetEnumerator()
		{
			return new ToolWrappersDictionaryEnumerator(m_list.GetEnumerator());
		}
        #endregion

		#region Properties
        public ToolWrapper this[int index]
	    {
		    get
		    {
		        // The index is the position in sorted ID order, not the insertion order.
		        return (ToolWrapper)m_list.GetByIndex(index);
		    }
	    }
        public ToolWrapper this[string toolId]
		{
			get
			{
				// An unknown ID yields null rather than throwing.
				return (ToolWrapper)m_list[toolId];
			}
		}
		#endregion
		
		#region Methods
        public void Add(ToolWrapper tool)
		{
			// A second wrapper with the same ID makes SortedList.Add throw ArgumentException.
			m_list.Add(tool.ID, tool);
		}
        public void AddRange(ToolWrapper[] tools)
		{
            // Stops at the first duplicate; wrappers added before it stay in the list.
            foreach (ToolWrapper tool in tools)
                Add(tool);
		}
        public void Remove(ToolWrapper tool)
		{
			m_list.Remove(tool.ID);
		}
		public void RemoveAt(int index)
		{
			m_list.RemoveAt(index);
		}
		public void Clear()
		{
			m_list.Clear();
		}
        /// <summary>
        /// Matches by ID only, so a different wrapper object with the same ID counts as contained.
        /// </summary>
        public bool Contains(ToolWrapper tool)
		{
			return m_list.ContainsKey(tool.ID);
		}
		public int Count
		{
			get
			{
				return m_list.Count;
			}
		}
        #endregion
    }
}
