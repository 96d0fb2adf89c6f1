/*
 * Holds editor wrappers in a SortedList keyed by each wrapper's ID, so enumeration and the int
 * indexer follow key order rather than insertion order. Add, Remove and Clear raise a before-event
 * and an after-event around the list change, through virtual On methods a subclass can override.
 * Lookups by data class scan every entry linearly.
 */
using System;
using System.Collections;


namespace ELDENIA.ADK.UI.Services
{
	public class EditorWrappersDictionary : IEnumerable
	{
		public EditorWrappersDictionary()
		{
			m_list = new SortedList();
		}
		
		#region Events
		public event Change Adding;
		public event Change Added;
		public event Change Removing;
		public event Change Removed;
		public event Clear Clearing;
		public event Clear Cleared;
		#endregion
		
		#region Overridables
		protected virtual void OnAdded( EditorWrapper editor )
		{
			if( Added != null )
				Added( editor );
		}

		protected virtual void OnAdding( EditorWrapper editor )
		{
			if( Adding != null )
				Adding( editor );
		}

		protected virtual void OnRemoved( EditorWrapper editor )
		{
			if( Removed != null )
				Removed( editor );
		}

		protected virtual void OnRemoving( EditorWrapper editor )
		{
			if( Removing != null )
				Removing( editor );
		}

		protected virtual void OnCleared()
		{
			if( Cleared != null )
				Cleared();
		}

		protected virtual void OnClearing()
		{
			if( Clearing != null )
				Clearing();
		}
		#endregion
		
		#region IEnumerable members
		IEnumerator IEnumerable.GetEnumerator()
		{
			return (m_list.GetEnumerator());
		}
		#endregion
		
		#region Properties
		/// <summary>
		/// Position is in key order: after adding IDs "b" then "a", index 0 returns the "a"
		/// wrapper.
		/// </summary>
		public EditorWrapper this[int index] 
		{
			get{return((EditorWrapper)m_list.GetByIndex(index));}
		}
		/// <summary>
		/// A missing ID yields null rather than an exception.
		/// </summary>
		public EditorWrapper this[string editorId]
		{
			get{return((EditorWrapper)m_list[editorId]);}
		}
		#endregion
		
		#region Methods
		public EditorWrapper GetByDataClass( string dataClass )
		{
			return GetByDataClass( dataClass, ModeServiceProvider.Instance.CurrentMode );
		}
		
		/// <summary>
		/// Returns the first match in ID order, or null when no wrapper of that data class passes
		/// the test.
		/// </summary>
		public EditorWrapper GetByDataClass( string dataClass, Mode mode )
		{
			foreach( EditorWrapper item in GetEditorsByDataClass( dataClass ) )
			{
				if( ( item.Default &&
					  ( item.ModeRestrictions == null  || 
					    item.ModeRestrictions.Length == 0 || 
					    SH.IsEmpty( item.ModeRestrictions[ 0 ] ) ) ) ||
					  SH.IsInArray( item.ModeRestrictions, mode.Id ) )
				{
					return item;
				}
			}
			return null;
		}
		public EditorWrapper[] GetEditorsByDataClass( string dataClass )
		{
			EditorWrapper editor;
			ArrayList tempList = new ArrayList();
			
			foreach ( DictionaryEntry entry in this ) 
			{
				// Enumeration yields DictionaryEntry items, so the wrapper is the Value and the ID
				// is the key.
				editor = entry.Value as EditorWrapper;
				if( editor.DataClass == dataClass )
				{
					tempList.Add( editor );
				}
			}
			
			return( ( EditorWrapper[] ) tempList.ToArray( typeof( EditorWrapper ) ) );
		}
		/// <summary>
		/// A duplicate or null ID makes SortedList.Add throw after Adding has fired, so Added is
		/// skipped.
		/// </summary>
		public void Add( EditorWrapper editor )
		{
			OnAdding( editor );
			m_list.Add( editor.ID, editor );
			OnAdded( editor );
		}
		/// <summary>
		/// A throw partway through leaves the earlier editors in the list.
		/// </summary>
		public void AddRange( EditorWrapper[] editors )
		{
			foreach(EditorWrapper editor in editors)
				Add(editor);
		}
		public void Remove( EditorWrapper editor )
		{
			OnRemoving( editor );
			// An ID that is not present is ignored, yet both remove events still fire.
			m_list.Remove( editor.ID );
			OnRemoved( editor );
		}
		public void Clear()
		{
			OnClearing();
			m_list.Clear();
			OnCleared();
		}
		public bool Contains(EditorWrapper editor)
		{
			return( m_list.ContainsKey( editor.ID ) );
		}
		#endregion
		
		#region Property accessors
		public int Count
		{
			get{return(m_list.Count);}
		}
		#endregion

		#region Data members
		protected SortedList m_list;
		#endregion
	}
}
