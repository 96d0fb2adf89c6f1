namespace ELDENIA.ADK.UI.States
{
	using ELDENIA.ADK.UI.Layouts;

	/// <summary>
	/// Identifies the action performed on an editor.
	/// </summary>
	public enum EditorChangeAction
	{
		/// <summary>
		/// Open is 0, so an unset action reads as Open.
		/// </summary>
		Open,
		Select,
		Close,
		DataContext,
		Dirty
	}
}
