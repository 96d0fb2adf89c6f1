namespace ELDENIA.ADK.UI.Macros
{
	using ELDENIA.ADK.UI.Diagnostics;
	using ELDENIA.ADK.UI.Logging;

	/// <summary>
	/// Collection event handler that can be used to provide notification of changes to a macro collection.
	/// </summary>
	public delegate void CollectionEventHandler(object sender, CollectionEventArgs e);
}
