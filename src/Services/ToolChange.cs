namespace ELDENIA.ADK.UI.Services
{
	/// <summary>
	/// Indicates the change to the tool windows.
	/// </summary> 
	public enum ToolChange
	{
		/// <summary>
		/// Add and Remove have the same values as in EditorWindowsCollectionChange.
		/// </summary>
		Add,
		Remove,
		Clear
	}

	/// <summary>
	/// Event handler for changes concerning tool windows.
	/// </summary>
	public delegate void ToolWindowEventHandler(object sender, ToolWindowChangeEventArgs tc);
}
