namespace ELDENIA.ADK.UI.BusinessClasses
{
	/// <summary>
	/// Provides minimal capabilities for objects to participate with the properties system action.
	/// </summary>
	public interface IPropertyEditorProvider
	{
		/// <summary>
		/// The returned editor is IDisposable; this contract does not say who disposes it.
		/// </summary>
		IPropertyEditor Properties
		{
			get;
		}
	}
}
