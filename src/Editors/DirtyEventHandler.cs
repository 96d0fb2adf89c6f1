namespace ELDENIA.ADK.UI.Editors
{
	/// <summary>
	/// DirtyEventArgs conveys a property of protocol "Dirty" when a change event occurs.
	/// </summary>
	public delegate void DirtyEventHandler(object sender, DirtyEventArgs args);
}
