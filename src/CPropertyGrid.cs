namespace ELDENIA.ADK.UI
{
	using System;
	using System.Windows.Forms;

	/// <summary>
	/// Specifies whether the get value, the set value or both are shown for a property.
	/// </summary>
	public enum Property
	{
		Get = 0,
		Set = 1,
		/// <summary>
		/// GetSet is its own value, not Get | Set; because Get is 0, Get | Set equals Set.
		/// </summary>
		GetSet = 2
	}

	// keys for settings saved from file to file.
	// i.e. filepath to document id to pdm context key associations
	public enum PropertyName
	{
		/// <summary>
		/// Members take implicit values from 0 in this order, so reordering or inserting one
		/// changes the number of every later key.
		/// </summary>
		PDMKey		//PDM key that points to a database specific unique id (document id)
		, FilePath	//File path of current document
		, DocumentID//ID assigned by the connected PDM
		, Category	//Category of the document (used with classification for PDM based identification)
		, Tag		//When set the document is regarded as a composite document, requiring unique names for each tagged part/assembly in the composite document.
		, IsLink	//Document is a link to another document (not the actual document)
		, Alias		//Optional alias for the document
	};

	/// <summary>
	/// 	Delegate method that can be used to asynchronously receive notification when the context menu is invoked from the ELDENIA Property Grid control.
	/// </summary>
	public delegate void PropertyGridViewContextMenuInvokedHandler(object sender, PropertyGridViewContextMenuArgs args);

}
