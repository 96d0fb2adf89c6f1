/*
 * Typed list of macro command attributes over MyCollectionBase that raises the before and after
 * events around each add and remove.
 */
namespace ELDENIA.ADK.UI.Macros
{
	using System.Collections;

	public class MacroCommandAttrCollection : MyCollectionBase
	{
		public MacroCommandAttrCollection() {}

		public MacroCommandAttrCollection(ICollection items) : base(items) {}

		public MacroCommandAttr this[int index]
		{
			get { return m_list[index] as MacroCommandAttr; }
		}

		public MacroCommandAttr this[string name]
		{
			get { return FindAttribute(name); }
		}

		/// <summary>
		/// Linear search by exact name: duplicates are allowed, the first one added wins, and an
		/// unknown name gives null.
		/// </summary>
		public MacroCommandAttr FindAttribute(string name)
		{
			foreach (MacroCommandAttr attr in this)
			{
				if (attr.Name == name)
				{
					return attr;
				}
			}
			return null;
		}

		public int Add(MacroCommandAttr attr)
		{
			OnAdding(attr);
			int index = m_list.Add(attr);
			OnAdded(index, attr);
			return index;
		}

		public void AddRange(MacroCommandAttr[] attrs)
		{
			foreach (MacroCommandAttr attr in attrs)
			{
				Add(attr);
			}
		}

		public void Remove(MacroCommandAttr attr)
		{
			// If attr is absent, the events still fire with index -1 and the list is left
			// unchanged.
			int index = m_list.IndexOf(attr);
			OnRemoving(index, attr);
			m_list.Remove(attr);
			OnRemoved(index, attr);
		}

		public int  IndexOf(MacroCommandAttr attr)
		{
			return m_list.IndexOf(attr);
		}

		public bool Contains(MacroCommandAttr attr)
		{
			return m_list.Contains(attr);
		}
	}
}
