
namespace ELDENIA.ADK.UI.Logging
{
	/// <summary>
	/// A sink for log items; Clear discards what has been added.
	/// </summary>
	public interface ILogManager
	{
		void AddItem(LogItemBase item);
		void Clear();
	}
}
