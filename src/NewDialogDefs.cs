namespace ELDENIA.ADK.UI 
{
	/// <summary>
	/// Defines document values
	/// </summary>
	public class Defs_Doc 
	{
		/// <summary>
		/// Includes the leading dot, the form Path.GetExtension returns.
		/// </summary>
		public const string DOCUMENT_EXTENSION_NEW	= ".a23";
	}

}
