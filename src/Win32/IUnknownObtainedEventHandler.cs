namespace ELDENIA.ADK.UI.Win32
{
	/// <summary>
	/// Events for callbacks.
	/// </summary>	
	public delegate void IUnknownObtainedEventHandler(object sender, IUnknownObtainedEventArgs args);
}
