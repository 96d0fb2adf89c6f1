using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ELDENIA.ADK.UI.Services;

namespace ELDENIA.ADK.UI.Dialogs
{
	/// <summary>
	/// Base of the Open and Save file dialogs: wraps a <see cref="FileDialog"/>, validates the chosen files
	/// on OK and keeps the chosen folder in the user preference InitialDirectoryUserPreferencesKey.
	/// </summary>
	public abstract class FileDialogEx : Dialogs.CommonDialogEx
	{
		protected FileDialog m_dialog;
		private FileFilter m_FileFilter;

		protected FileDialogEx(string dialogID) : base(dialogID)
		{
			// Called from the base constructor, so an override runs before the subclass's own
			// constructor body and must not rely on that subclass's fields.
			m_dialog = GetDialogInstance();
			// OnFileOk checks the existence and asks about overwriting, with the program's messages
			m_dialog.CheckFileExists = false;
			if (m_dialog is SaveFileDialog)
				((SaveFileDialog)m_dialog).OverwritePrompt = false;
			m_dialog.FileOk += delegate(object sender, CancelEventArgs e) { OnFileOk(e); };
		}

		protected abstract FileDialog GetDialogInstance();

		/// <summary>
		/// Called before the dialog shows; false cancels it.
		/// </summary>
		protected virtual bool BeforeShowDialog()
		{
			return true;
		}

		/// <summary>
		/// Validates each chosen file as the Open or Save dialog does; a bad one cancels the OK.
		/// </summary>
		protected virtual void OnFileOk(CancelEventArgs e)
		{
			foreach (string file in m_dialog.FileNames)
			{
				// Save dialogs use the Save rules, which can ask about overwriting. The first file
				// that fails ends the loop, so later files are not checked.
				if (!(m_dialog is SaveFileDialog ? SaveFileDialogEx.ValidateFilePath(file, FileFilter) : OpenFileDialogEx.ValidateFilePath(file, FileFilter)))
				{
					e.Cancel = true;
					return;
				}
			}
		}

		public string Title
		{
			get { return m_dialog.Title; }
			set { m_dialog.Title = value; }
		}

		public string FileName
		{
			get { return m_dialog.FileName; }
			set { m_dialog.FileName = value; }
		}

		public string Filter
		{
			get { return m_dialog.Filter; }
			set { m_dialog.Filter = value; }
		}

		public string InitialDirectory
		{
			get { return m_dialog.InitialDirectory; }
			set { m_dialog.InitialDirectory = value; }
		}

		public FileFilter FileFilter
		{
			get { return m_FileFilter; }
			set
			{
				m_FileFilter = value;
				// the filter's patterns are upper case; file systems that tell case apart need the lower-case ones too
				string[] parts = (value != null ? value.ToString() : "").Split(FileFilter._FILTER_LINE_SEPARATOR);
				// Odd indexes hold the patterns. Example: "Text (*.TXT)|*.TXT" becomes "Text
				// (*.TXT)|*.TXT;*.txt". A null filter gives an empty Filter.
				for (int i = 1; i < parts.Length; i += 2)
					parts[i] = string.Join(";", parts[i].Split(FileFilter._FILTER_EXTENSION_SEPARATOR).SelectMany(p => new string[] { p, p.ToLower() }).Distinct());
				Filter = string.Join(FileFilter._FILTER_LINE_SEPARATOR.ToString(), parts);
			}
		}

		public override string Result
		{
			get { return FileName; }
		}

		public override DialogResult ShowDialog()
		{
			if (!BeforeShowDialog())
				return DialogResult.Cancel;
			DialogResult result = m_dialog.ShowDialog();
			// Only on OK and only when a key is set. The folder stored is that of FileName, the
			// first chosen file.
			if (result == DialogResult.OK && !string.IsNullOrEmpty(InitialDirectoryUserPreferencesKey))
				CUserPreferencesService.Instance.SetOptionItem(InitialDirectoryUserPreferencesKey, Path.GetDirectoryName(FileName));
			return result;
		}

		protected override void OnInitialDialogDirectoryChanged()
		{
			base.OnInitialDialogDirectoryChanged();
			InitialDirectory = InitialDialogDirectory;
		}
	}
}
