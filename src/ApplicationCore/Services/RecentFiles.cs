using System;

namespace ELDENIA.ADK.UI.Services
{
	public class RecentFile
	{
		public RecentFile(string fullPath) { }
		public string Name { get { throw new NotImplementedException("area G"); } }
	}

	public class RecentFilesList
	{
		public event EventHandler Changed;
		public int Count { get { throw new NotImplementedException("area G"); } }
		public RecentFile this[int index] { get { throw new NotImplementedException("area G"); } }
		public void Clear() { throw new NotImplementedException("area G"); }
		public void AddRecentFile(RecentFile file) { throw new NotImplementedException("area G"); }
	}

	public class RecentFilesProcessor
	{
		public string PackageId { get { throw new NotImplementedException("area G"); } }
		public RecentFilesList RecentFiles { get { throw new NotImplementedException("area G"); } }
	}
}
