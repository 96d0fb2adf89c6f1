namespace ELDENIA.ADK.UI.Editors
{
	using ELDENIA.ADK.UI.States;

	/// <summary>
	/// Indicates the change to the EditorWindows
	/// </summary>
	public enum EditorWindowsCollectionChange
	{
		/// <summary>
		/// Add is 0, so an unset change reads as Add. There is no Clear value, unlike ToolChange.
		/// </summary>
		Add,
		Remove
	}

	/// <summary>
	/// Event handler for changes concerning editor windows.
	/// </summary>
	public delegate void EditorWindowEventHandler(object sender, EditorWindowEventArgs e);
}
