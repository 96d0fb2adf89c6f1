namespace ELDENIA.ADK.UI.Services
{
	using ELDENIA.ADK.UI.States;

	/// <summary>
	/// Event handler for state events.
	/// </summary>
	public delegate void StateEventHandler(object sender, StateEventArgs e);	
}
