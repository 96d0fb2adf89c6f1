namespace ELDENIA.ADK.UI.BusinessClasses
{
	using System;

	/// <summary>
	///  Delegate that allows clients to subscribe to the PropertyChanged event, which is raised
	/// when a property is edited by the user.
	/// </summary> 
	public delegate void PropertyChangedHandler(object sender, PropertyChangedArgs args);
}
