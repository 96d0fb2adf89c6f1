using System;

namespace ELDENIA.ADK.UI.Editors
{
	/// <summary>
	/// Event data for changes to the editor windows collection.
	/// </summary>
	public class EditorWindowEventArgs : EventArgs
	{
		#region Variables
		private readonly EditorWindow m_editor;
		private readonly EditorWindowsCollectionChange m_change;
		#endregion //Variables

		#region Accessors
		/// <summary>
		/// Gets the IEditorWindow reference that is used in the NewEditorWindow event.
		/// </summary>
		public EditorWindow Editor
		{
			get { return m_editor; }
		}

		/// <summary>
		/// Gets the CollectionChange enumeration value used in the EditorWindows Collection events.
		/// </summary>
		public EditorWindowsCollectionChange Change
		{
			get { return m_change; }
		}
		#endregion //Accessors

		#region Constructor
		/// <summary>
		/// Initializes a new instance of the <see cref="EditorWindowEventArgs"/> class.
		/// </summary>
		/// <param name="editor">Editor.</param>
		/// <param name="change">Change.</param>
		public EditorWindowEventArgs( EditorWindow editor, EditorWindowsCollectionChange change )
		{
			m_editor = editor;
			m_change = change;
		}
		#endregion //Constructor
	}
}
