using System;

namespace ELDENIA.ADK.UI.Services
{
	public class ApplicationServiceProvider
	{
		public static ApplicationServiceProvider Instance { get { throw new NotImplementedException("area G"); } }
		public RecentFilesList RecentFiles { get { throw new NotImplementedException("area G"); } }
		public RecentFilesProcessor[] RecentFilesProcessors { get { throw new NotImplementedException("area G"); } }
		public IDocumentDialog[] GetDialogs() { throw new NotImplementedException("area G"); }
		public IDocumentDialog GetDialog(string menuItemFullId) { throw new NotImplementedException("area G"); }
		public void OpenRecentDocument(string path) { throw new NotImplementedException("area G"); }
		public void RefreshTitleAndRecentList() { throw new NotImplementedException("area G"); }
	}
}
