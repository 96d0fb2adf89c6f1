using System;
using System.Collections;
using System.Collections.Generic;
using ELDENIA.ADK.UI;
using ELDENIA.ADK.UI.Editors;
using ELDENIA.ADK.UI.BusinessClasses;

namespace ELDENIA.ADK.UI.Services
{
    #region EditorWindowsCollection
    /// <summary>
    /// Collection of open editor windows.
    /// </summary>
    public class EditorWindowsCollection : IEnumerable
	{
		#region Variables

		protected List<EditorWindow> m_list;

		#endregion //Variables

		#region Constructors
		public EditorWindowsCollection()
		{
			m_list = new List<EditorWindow>();
		}
		#endregion //Constructors

		#region EventHandling

		#region Adding
		public event Change Adding;

		/// <summary>
		/// Fires the OnAdding event.
		/// </summary>
		/// <param name="editor">The editor doc.</param>
		protected virtual void OnAdding(EditorWindow editor)
		{
			if(Adding!=null)
			{
				Adding(editor);
			}
		}
		#endregion

		#region Added
		public event Change Added;

		/// <summary>
		/// Fires the OnAdded event.
		/// </summary>
		/// <param name="editor">The editor doc.</param>
		protected virtual void OnAdded(EditorWindow editor)
		{
			if(Added!=null)
			{
				Added(editor);
			}
		}
		#endregion

		#region Removing
		public event Change Removing;

		/// <summary>
		/// Fires the OnRemoving event.
		/// </summary>
		/// <param name="editor">The editor doc.</param>
		protected virtual void OnRemoving(EditorWindow editor)
		{
			if(Removing!=null)
			{
				Removing(editor);
			}
		}
		#endregion

		#region Removed
		public event Change Removed;
		
		/// <summary>
		/// Fires the OnRemoved event.
		/// </summary>
		/// <param name="editor">The editor doc.</param>
		protected virtual void OnRemoved(EditorWindow editor)
		{
			if(Removed!=null)
			{
				Removed(editor);
			}
		}
		#endregion

		#region Clearing
		public event Clear Clearing;

		/// <summary>
		/// Fires the OnClearing event.
		/// </summary>
		protected virtual void OnClearing()
		{
			if(Clearing!=null)
			{
				Clearing();
			}
		}
		#endregion

		#region Cleared
		public event Clear Cleared;
		
		/// <summary>
		/// Fires the OnCleared event.
		/// </summary>
		protected virtual void OnCleared()
		{
			if(Cleared!=null)
			{
				Cleared();
			}
		}
		#endregion
		#endregion //EventHandling

		#region IEnumerable Members

		/// <summary>
		/// Enumerates the live list. Adding or removing during a foreach throws
		/// InvalidOperationException, which is why callers close editors by index from the end.
		/// </summary>
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return m_list.GetEnumerator();
		}

		#endregion //IEnumerable Members

		#region Properties
		/// <summary>
		/// Gets the EditorWindow item at the specified index.
		/// </summary>
		public EditorWindow this[int index]
		{
			// Throws ArgumentOutOfRangeException for an index outside 0..Count-1.
			get { return m_list[index]; }
		}

		public EditorWindow this[BCObjectBase dataObject]
		{
			get { return GetEditor(dataObject); }
		}

        /// <summary>
        /// Matches by data class name, not object ID, so it returns the first shared editor of that
        /// type whatever object it shows. dataObject must not be null.
        /// </summary>
        public EditorWindow GetSharedEditor(BCObjectBase dataObject)
        {
            foreach(EditorWindow window in this)
            {
                if( window.Editor.Shared && 
                    window.Editor.DataClass == dataObject.Data.GetType().FullName )
                {
                    return window;
                }
            }
            return null;
        }

        public EditorWindow[] GetEditorsByID( string ID )
        {
            List<EditorWindow> list = new List<EditorWindow>();

            foreach( EditorWindow window in this )
            {
                if( window.Editor.ID == ID )
                {
                    list.Add( window );
                }
            }

            return list.ToArray();
        }

		public EditorWindow[] GetEditorsByDataObject(BCObjectBase dataObject)
		{
            List<EditorWindow> list = new List<EditorWindow>();

			foreach(EditorWindow window in this)
			{
				// Matches by ID, not by reference, so separate business-class instances for the
				// same object find the same windows.
				if(window.DataObject.ID == dataObject.ID)
				{
                    list.Add( window );
				}
			}

            return list.ToArray();
		}

		public EditorWindow GetEditor(BCObjectBase dataObject)
		{
            // Only a window marked Default counts. Null is returned even when other editors show
            // the object.
            EditorWindow[] list = GetEditorsByDataObject(dataObject);
            foreach( EditorWindow window in list )
            {
                if( window.Editor.Default )
                {
                    return window;
                }
            }
            return null;
		}

		public EditorWindow GetEditor( string id, BCObjectBase dataObject )
		{
            EditorWindow[] list = GetEditorsByDataObject( dataObject );
            foreach( EditorWindow window in list )
            {
                if( window.Editor.ID == id )
                {
                    return window;
                }
            }
            return null;
		}

		public void Add(EditorWindow editor)
		{
			// Adding fires before insertion and Added after. Nothing prevents adding the same
			// window twice.
			this.OnAdding(editor);
			
			m_list.Add(editor);

			this.OnAdded(editor);
		}

		/// <summary>
		/// Removes the specified editor doc from the collection.
		/// </summary>
		/// <param name="editor">The editor doc to remove.</param>
		public void Remove(EditorWindow editor)
		{
			this.OnRemoving(editor);
		
			// Removes the first occurrence only. Removing and Removed fire even when the window is
			// not in the list.
			m_list.Remove(editor);

			this.OnRemoved(editor);
		}

		/// <summary>
		/// Clears the collection of editor window references.
		/// </summary>
		public void Clear()
		{
			this.OnClearing();

			m_list.Clear();

			this.OnCleared();
		}
		#endregion

        #region Methods

		public bool Contains(EditorWindow ew)
		{
			return m_list.Contains(ew);
		}
        #endregion
        
		/// <summary>
		/// Gets count of items in the collection.
		/// </summary>
        public int Count
        {
            get { return m_list.Count; }
        }
    }
    #endregion //EditorWindowsCollection
}
