using System;
using System.Collections;

namespace ELDENIA.ADK.UI.MenuCollections
{
	/// <summary>
	/// A subclassable CollectionBase that provides events.
	/// </summary>
    public class CollectionWithEvents : CollectionBase
	{
		/// <summary>
		/// Handlers live in explicit fields so the protected overrides can raise them. Removing a
		/// handler that was never added leaves the field unchanged.
		/// </summary>
		private CollectionClear OnClearingEventHandler = null;
		private CollectionClear OnClearedEventHandler = null;
		private CollectionChange OnInsertingEventHandler = null;
        private CollectionChange OnInsertedEventHandler = null;
		private CollectionChange OnRemovingEventHandler = null;
		private CollectionChange OnRemovedEventHandler = null;

		public event CollectionClear Clearing
		{
			add
			{ OnClearingEventHandler = 
				(CollectionClear)System.Delegate.Combine(OnClearingEventHandler, value);}
			remove{ OnClearingEventHandler = 
				(CollectionClear)System.Delegate.Remove(OnClearingEventHandler, value);}
		}

		public event CollectionClear Cleared
		{
			add{ OnClearedEventHandler = 
				(CollectionClear)System.Delegate.Combine(OnClearedEventHandler, value);}
			remove{ OnClearedEventHandler = 
				(CollectionClear)System.Delegate.Remove(OnClearedEventHandler, value);}
		}

		public event CollectionChange Inserting
		{
			add{ OnInsertingEventHandler = 
				(CollectionChange)System.Delegate.Combine(OnInsertingEventHandler, value);}
			remove{ OnInsertingEventHandler = 
				(CollectionChange)System.Delegate.Remove(OnInsertingEventHandler, value);}
		}

		public event CollectionChange Inserted
		{
			add{ OnInsertedEventHandler = 
				(CollectionChange)System.Delegate.Combine(OnInsertedEventHandler, value);}
			remove{ OnInsertedEventHandler = 
				(CollectionChange)System.Delegate.Remove(OnInsertedEventHandler, value);}
		}

		public event CollectionChange Removing
		{
			add{ OnRemovingEventHandler = 
				(CollectionChange)System.Delegate.Combine(OnRemovingEventHandler, value);}
			remove{ OnRemovingEventHandler = 
				(CollectionChange)System.Delegate.Remove(OnRemovingEventHandler, value);}
		}

		public event CollectionChange Removed
		{
			add{ OnRemovedEventHandler = 
				(CollectionChange)System.Delegate.Combine(OnRemovedEventHandler, value);}
			remove
			{ OnRemovedEventHandler = 
				  (CollectionChange)System.Delegate.Remove(OnRemovedEventHandler, value);}
		}

		//Occurs before clearing of CollectionClearing runs.
		protected override void OnClear()
		{
			// CollectionBase calls this before clearing. A throwing Clearing handler aborts Clear
			// and leaves the items in place. Clear raises no per-item Removing or Removed events.
			if(OnClearingEventHandler != null)
				OnClearingEventHandler();
		}

		//Occurs after clearing of Collection runs.
		protected override void OnClearComplete()
		{
			if(OnClearedEventHandler != null)
				OnClearedEventHandler();
		}

		//Occurs before the insert operation on the Collection.
		protected override void OnInsert(int index, object value)
		{
			// Raised before the item enters the list, with index equal to Count for Add. A
			// throwing handler cancels the insert. Replacing an item through the indexer raises
			// none of these events.
			if(OnInsertingEventHandler != null)
				OnInsertingEventHandler(index, value);
		}

		//Occurs after the insert operation on the Collection.
		protected override void OnInsertComplete(int index, object value)
		{
			// If an Inserted handler throws, CollectionBase takes the item out again and rethrows.
			if(OnInsertedEventHandler != null)
				OnInsertedEventHandler(index, value);
		}

		//Occurs before the remove operation on the Collection.
		protected override void OnRemove(int index, object value)
		{
			// Raised before the item leaves the list. A throwing handler cancels the removal.
			if(OnRemovingEventHandler != null)
				OnRemovingEventHandler(index, value);
		}

		//Occurs after the remove operation on the Collection
		protected override void OnRemoveComplete(int index, object value)
		{
			// If a Removed handler throws, CollectionBase puts the item back at its index and
			// rethrows.
			if(OnRemovedEventHandler != null)
				OnRemovedEventHandler(index, value);
		}
		/// <summary>
		/// Matches with Equals and returns -1 when the value is absent.
		/// </summary>
		protected int IndexOf(object value)
		{
			// Find the 0 based index of the Collection shape with a particular Value.
			return List.IndexOf(value);
		}
	} // public class
} // namespace ELDENIA.ADK.UI.MenuCollections
