/*
 * Carries the index and item passed with collection events; MyCollectionBase sends index -1 before
 * an add and around a clear, where the item is null.
 */
namespace ELDENIA.ADK.UI.Macros
{
	using System;

	public class CollectionEventArgs : EventArgs
	{
		private readonly int m_index;
		private readonly object m_item;

		public CollectionEventArgs(int index, object item)
		{
			this.m_index = index;
			this.m_item = item;
		}

		/// <summary> 
		/// List of added (inserted at) index
		/// </summary>
		public int Index
		{
			get { return m_index; }
		}

		public object Item
		{
			get { return m_item; }
		}
	}
}
