
namespace ELDENIA.ADK.UI.Logging
{
	public interface IFilter
	{
		/// <summary>
		/// Returns the items to keep; FileLogManager writes each one returned.
		/// </summary>
		LogItemBase[] FilterItemRange(LogItemBase[] items);
	}
}
