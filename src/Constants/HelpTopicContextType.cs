
namespace ELDENIA.ADK.UI.Constants
{
	public enum HelpTopicContextType
	{
		/// <summary>
		/// Set explicitly to zero, so this is also the default value.
		/// </summary>
		TOOL = 0,
	}
}
