namespace ELDENIA.ADK.UI.Services
{
	using System;

	/// <summary>
	/// StateChange event requires a callback prototype to capture the active state. This enables the callback and provides the wiring to the delegate.
	/// </summary> 
	public delegate void StateChangeHandler(States.StateBase oState);

	/// <summary>
	/// Change event handler captures the current index into the collection.
	/// </summary>
	public delegate void Change(object value);

	/// <summary>
	/// CollectionClear event handler indicates a clear type index into the collection.
	/// </summary>
	public delegate void Clear();

	/// <summary>
	/// Event handler for changes of a boolean state.
	/// </summary>
	public delegate void BoolStateChangeEventHandler(object sender, BoolStateChangeEventArgs args);

	/// <summary>
	/// Event handler for changes of the dirty state.
	/// </summary>
	public delegate void DirtyHandler(object sender, EventArgs args);
}
