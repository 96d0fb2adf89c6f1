using System.IO;
using System.Windows.Forms;
using ELDENIA.ADK.UI.Registration;
using ELDENIA.ADK.UI.Services;

namespace ELDENIA.ADK.UI.Dialogs
{
	/// <summary>
	/// The Open document dialog (File/Open and the Start Page): picks a document of a registered type and opens it.
	/// </summary>
	public class OpenDocumentDialog : IDocumentDialog, IStartUpScreenDialog
	{
		private const string DIALOG_ID = "SolutionOpenDocument";
		private string m_FilePath;

		public DialogType DialogType
		{
			get { return DialogType.OpenDocument; }
		}

		public string DialogLabel
		{
			get { return CServiceManager.Instance.ApplicationResourceReader.GetString("", "OpenDocumentDialog.DialogLabel"); }
		}

		public string IconKey
		{
			get { return "Open"; }
		}

		public void SetFilePath(string filePath)
		{
			m_FilePath = filePath;
		}

		/// <summary>
		/// Shows the Open file dialog with the filter of the native and integration documents; on OK opens the document.
		/// </summary>
		public DialogResult ShowDocumentDialog(object[] args)
		{
			// The instance is cached by ID, so Title, FileName and other settings carry over
			// between calls.
			OpenFileDialogEx dialog = OpenFileDialogEx.GetInstance(DIALOG_ID);
			// On OK the chosen folder is saved under this key.
			dialog.InitialDirectoryUserPreferencesKey = "Environment/Settings/DefaultDocumentsLocation";
			FileFilter filter = CommonDialogEx.GenerateFilter(DocumentExtensionCategory.Native, DocumentExtensionCategory.Integration);
			filter.AddAllFilesFilterLine();
			// Sorting after adding All files puts it last (priority -1), behind the combined and
			// single-type lines.
			filter.Lines.Sort();
			dialog.FileFilter = filter;
			// A path once set stays in effect for every later show.
			if (m_FilePath != null)
				dialog.FileName = m_FilePath;
			DialogResult result = dialog.ShowDialog();
			if (result == DialogResult.OK)
				CDataAccessServiceProvider.Instance.OpenDocument(new FileInfo(dialog.FileName), args, true);
			return result;
		}
	}
}
