
namespace ELDENIA.ADK.UI.Logging
{
	/// <summary>
	/// FileLogManager writes an item as its ToString text, one per line.
	/// </summary>
	public class LogItemBase
	{
	}
}
