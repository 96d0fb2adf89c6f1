namespace ELDENIA.ADK.UI.Services
{
	using System;
	using ELDENIA.ADK.UI.States;

	/// <summary>
	/// Sets the Visual State for any windows controlled by the service
	/// </summary>
	public enum PortState
	{
		/// <summary>
		/// NewDocument is 0, the default. Members have implicit values, so inserting one shifts the
		/// number of every later member.
		/// </summary>
		NewDocument,
		OpenDocument,
		SaveDocument,
		CloseDocument
	}

	/// <summary>
	/// Sets the PortState event handler signature.
	/// </summary>
	/// <param name="sender" type="System.Object">
	///     <para>
	///         sender is the information of the item that raised the event callback</para>
	/// </param>
	/// <param name="e" type="ELDENIA.ADK.UI.Services.PortStateEventArgs">
	///     <para>
	///         arguments passed to the handler</para>
	/// </param>
	public delegate void PortStateEventHandler(object sender, PortStateEventArgs e);
}
