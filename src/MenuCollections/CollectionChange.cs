namespace ELDENIA.ADK.UI.MenuCollections
{
	using ELDENIA.ADK.UI.Macros;

	/// <summary>
	/// This event handler will be executed when an operation sends notification of a collection being cleared.
	/// </summary>
	public delegate void CollectionClear();

	/// <summary>
	/// This event handler will be executed when an item changes in the collection.  It passes the index
	/// and object reference that have changed as a result of being added or removed.
	/// </summary>
	public delegate void CollectionChange(int index, object value);
}
