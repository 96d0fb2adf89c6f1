using System;

namespace ELDENIA.ADK.UI.Logging
{
	public class FileLogManager : Logging.ILogManager
	{
		public FileLogManager(string filePath, IFilter filter) { }
		public void AddItem(LogItemBase item) { throw new NotImplementedException("area D"); }
		public void Clear() { throw new NotImplementedException("area D"); }
	}
}
