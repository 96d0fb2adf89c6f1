using System;
using System.IO;

namespace ELDENIA.ADK.UI.Logging
{
	/// <summary>
	/// Appends the items that pass its filter to a text file, one per line.
	/// </summary>
	public class FileLogManager : Logging.ILogManager
	{
		private readonly string m_filePath;
		private readonly IFilter m_filter;

		public FileLogManager(string filePath, IFilter filter)
		{
			m_filePath = filePath;
			m_filter = filter;
		}

		public void AddItem(LogItemBase item)
		{
			// Each item is filtered on its own. The file is opened, appended and closed per item,
			// and it is created if absent.
			foreach (LogItemBase logged in m_filter.FilterItemRange(new LogItemBase[] { item }))
				File.AppendAllText(m_filePath, logged + Environment.NewLine);
		}

		/// <summary>
		/// Empties the log file.
		/// </summary>
		public void Clear()
		{
			// Truncates the file to zero length, creating it if absent.
			File.WriteAllText(m_filePath, "");
		}
	}
}
