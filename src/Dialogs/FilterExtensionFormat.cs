namespace ELDENIA.ADK.UI.Dialogs
{
	/// <summary>
	/// Data type enumeration for FilterItem
	/// </summary>
	public enum FilterExtensionFormat
	{
		Short	= 0,//describes short form of a filter {*.ext1; *.ext2;)*.ext3} 
		/// <summary>
		/// Full matches the description|pattern layout that Windows Forms FileDialog.Filter
		/// expects.
		/// </summary>
		Full	= 1	//describes long form of a filter [description (*.ext1;*.ext2;*.ext3)|*.ext1;*.ext2;*.ext3]
	}
}
