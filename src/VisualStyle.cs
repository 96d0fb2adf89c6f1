namespace ELDENIA.ADK.UI
{
	/// <summary>
	/// VisualStyle specifies the general visual characteristics for an item.
	///		A visual style describes a general appearance and interaction model.
	///		The visual style does not specifically identify icons, colors or UI
	///		elements to use in constructing the UI and providing interaction.
	/// </summary>
	public enum VisualStyle
	{
		/// <summary>
		/// ModalForm is 0, so an unset style reads as a modal form.
		/// </summary>
		ModalForm = 0,			// Indicates a modal style pop-up window, i.e. window is modal and does not return a value on completion
		NonModalForm = 1,		// Indicates a non modal pop-up window, i.e. allows interaction with other windows
		ModalCallback = 2,		// Indicates a modal style window that returns a value
		/// <summary>
		/// A separate value, not a flag on ModalCallback, so a test for modal callbacks must check
		/// both values.
		/// </summary>
		ModalCallbackCancel = 3,// Indicates a cancel button should be displayed as with ModalCallback
		ModalLabel = 4,			// Indicates the name appears in similar style to a Modal, ModalCallback, etc. but function is different.  Adds "..." to string
		NonModalLabel = 5		// Indicates the name appears in similar style to NonModal but function is different.  Adds "..." to string
	}
}
