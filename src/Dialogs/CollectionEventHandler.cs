namespace ELDENIA.ADK.UI.Dialogs
{
	using System.Windows.Forms;

	/// <summary>
	/// Collection event handler that can be used to provide notification of changes to a collection.
	/// The event hander is passed a state system used to derive editor object to provide details on collection change detail.
	/// </summary>	
	public delegate void CollectionEventHandler(object sender, CollectionEventArgs e);
}
