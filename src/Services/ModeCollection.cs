/*
 * Keeps modes in an ArrayList in insertion order. The id lookup and GetDefaultMode scan that order
 * and return the first match, or null when nothing matches.
 */
using System.Collections;

namespace ELDENIA.ADK.UI.Services
{
	/// <summary>
	/// Collection of package modes.
	/// </summary>
	public class ModeCollection : IEnumerable
	{
		protected ArrayList m_list;

		public ModeCollection()
		{
			m_list = new ArrayList();
		}

		public IEnumerator GetEnumerator()
		{
			return m_list.GetEnumerator();
		}

		public Mode this[string id]
		{
			get
			{
				foreach (Mode mode in m_list)
				{
					// Ids compare by ordinal string equality, so the match is case-sensitive, and
					// with duplicate ids the first one added wins.
					if (mode.Id == id)
						return mode;
				}
				return null;
			}
		}

		public Mode this[int index]
		{
			get
			{
				// The as cast gives null for a non-Mode entry, but an index out of range still
				// throws.
				return m_list[index] as Mode;
			}
		}

		public int Count
		{
			get
			{
				return m_list.Count;
			}
		}

		public Mode GetDefaultMode()
		{
			foreach (Mode mode in m_list)
			{
				if (mode.Default)
					return mode;
			}
			return null;
		}

		public bool Contains(Mode mode)
		{
			return m_list.Contains(mode);
		}

		public bool Contains(string modeId)
		{
			if (this[modeId] == null)
				return false;
			return true;
		}

		public int Add(Mode mode)
		{
			return m_list.Add(mode);
		}

		public void AddRange(Mode[] modes)
		{
			m_list.AddRange(modes);
		}

		public void Remove(Mode mode)
		{
			m_list.Remove(mode);
		}

		public void Clear()
		{
			m_list.Clear();
		}
	}
}
