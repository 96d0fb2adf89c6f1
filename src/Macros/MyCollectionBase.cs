namespace ELDENIA.ADK.UI.Macros
{
	using System;
	using System.Collections;

	/// <summary>
	/// Base for typed collections. Subclasses change m_list and raise the paired events around each
	/// change; writing to m_list directly raises no events.
	/// </summary>
	public class MyCollectionBase : IEnumerable
	{
		/// <summary> 
		/// This is a reference to the implementation array. 
		/// Typed collections use the ArrayList (m_list) to contain the items in the collection.
		/// </summary>
		protected ArrayList m_list;

		/// <summary> 
		/// Raised just before an object is added to the collection.
		/// </summary>
		public event CollectionEventHandler Adding;

		/// <summary> 
		/// Raised just before an object is removed from the collection.
		/// </summary>
		public event CollectionEventHandler Removing;

		/// <summary> 
		/// Raised just before the entire collection is cleared.
		/// </summary>
		public event CollectionEventHandler Clearing;

		/// <summary> 
		/// Raised just after an object is added to the collection.
		/// </summary>
		public event CollectionEventHandler Added;

		/// <summary> 
		/// Raised just after an object is removed from the collection.
		/// </summary>
		public event CollectionEventHandler Removed;

		/// <summary> 
		/// Raised just after the entire collection is cleared.
		/// </summary>
		public event CollectionEventHandler Cleared;

		/// <summary> 
		/// Instance constructor. This is protected since this is a base class and should not
		/// be constructed directly.
		/// </summary>
		protected MyCollectionBase()
		{
			Construct(null);
		}

		/// <summary> 
		/// Instance constructor. This is protected since this is a base class and should not
		/// be constructed directly.
		/// </summary>
		protected MyCollectionBase(ICollection items)
		{
			Construct(items);
		}

		/// <summary> 
		/// Common constructor. Called by other constructors.
		/// </summary>
		protected void Construct(ICollection items)
		{
			// Null yields an empty list. Otherwise the items are copied, so later changes to the
			// source do not show here.
			if (items != null)
			{
				this.m_list = new ArrayList(items);
			}
			else
			{
				this.m_list = new ArrayList();
			}
		}

		/// <summary> 
		/// Implementation of IEnumerable.
		/// </summary>
		public IEnumerator GetEnumerator()
		{
			// Changing the list while enumerating it makes the ArrayList enumerator throw.
			return m_list.GetEnumerator();
		}

		/// <summary> 
		/// Returns the number of objects in the collection.
		/// </summary>
		public int Count
		{
			get { return m_list.Count; }
		}

		/// <summary> 
		/// Removes all objects from the collection.
		/// </summary>
		public void Clear()
		{
			// Clearing fires while the items are still present and Cleared fires after they are
			// gone.
			OnClearing();
			m_list.Clear();
			OnCleared();
		}

		/// <summary> 
		/// Returns the collection as a type-safe array.
		/// </summary>
		public virtual Array ToArray()
		{
			// Returns object[]. Subclasses override this to give a typed array.
			return m_list.ToArray();
		}

		/// <summary> 
		/// Called just before an object is added to the collection.
		/// </summary>
		protected virtual void OnAdding(object item)
		{
			// Index is -1 because the position is not known yet. A handler that throws stops the
			// add before the list changes.
			if (Adding != null)
			{
				Adding(this, new CollectionEventArgs(-1, item));
			}
		}

		/// <summary> 
		/// Called just before an object is removed from the collection.
		/// </summary>
		protected virtual void OnRemoving(int index, object item)
		{
			// Index is -1 when the item is not in the list.
			if (Removing != null)
			{
				Removing(this, new CollectionEventArgs(index, item));
			}
		}

		/// <summary> 
		/// Called just before the collection is cleared.
		/// </summary>
		protected virtual void OnClearing()
		{
			if (Clearing != null)
			{
				Clearing(this, new CollectionEventArgs(-1, null));
			}
		}

		/// <summary> 
		/// Called just after an object is added to the collection.
		/// </summary>
		protected virtual void OnAdded(int index, object item)
		{
			// Carries the actual position returned by ArrayList.Add.
			if (Added != null)
			{
				Added(this, new CollectionEventArgs(index, item));
			}
		}

		/// <summary> 
		/// Called just after an object is removed from the collection.
		/// </summary>
		protected virtual void OnRemoved(int index, object item)
		{
			if (Removed != null)
			{
				Removed(this, new CollectionEventArgs(index, item));
			}
		}

		/// <summary> 
		/// Called just after the collection is cleared.
		/// </summary>
		protected virtual void OnCleared()
		{
			if (Cleared != null)
			{
				Cleared(this, new CollectionEventArgs(-1, null));
			}
		}
	}
}
