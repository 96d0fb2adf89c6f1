using System.Windows.Forms;
using ELDENIA.ADK.UI.Editors;
using System.IO;

namespace ELDENIA.ADK.UI.Dialogs
{
	/// <summary>
	/// Provides a <see cref="SaveFileDialog">SaveFileDialog</see> wrapper
	/// class with more functionality.
	/// </summary>
	public class SaveFileDialogEx : FileDialogEx
	{
		/// <summary>
		/// Create New Wrapper For <see cref="SaveFileDialog">SaveFileDialog</see>.
		/// </summary>
		/// <param name="dialogID">Unique Dialog's ID</param>
		protected SaveFileDialogEx(string dialogID)
			: base(dialogID)
		{ }

		/// <summary>
		/// Gets or sets a value indicating whether the dialog box prompts 
		/// the user for permission to create a file if the user specifies 
		/// a file that does not exist.
		/// </summary>
		public bool CreatePrompt
		{
			// Dialog is non-null only while GetDialogInstance returns a SaveFileDialog.
			get { return Dialog.CreatePrompt; }
			set 
			{
				Dialog.CreatePrompt = value;
				OnCreatePromptChanged();
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the Save As dialog 
		/// box displays a warning if the user specifies a file name 
		/// that already exists.
		/// </summary>
		public bool OverwritePrompt
		{
			get { return Dialog.OverwritePrompt; }
			set 
			{
				// The base constructor turns this off because ValidateFilePath asks about
				// overwriting. Turning it on adds the system prompt to that one.
				Dialog.OverwritePrompt = value;
				OnOverwritePromptChanged();
			}
		}

		protected SaveFileDialog Dialog
		{
			get { return m_dialog as SaveFileDialog; }
		}

		protected virtual void OnCreatePromptChanged()
		{ }

		protected virtual void OnOverwritePromptChanged()
		{ }

		/// <summary>
		/// Returns the <see cref="SaveFileDialog">SaveFileDialog</see> 
		/// control instance.
		/// </summary>
		/// <returns>A <see cref="SaveFileDialog">SaveFileDialog</see> 
		/// instance.</returns>
		protected override FileDialog GetDialogInstance()
		{
			return new SaveFileDialog();
		}

		/// <summary>
		/// Gets an instance of this class as referenced by the unique ID.
		/// If the unique ID doesn't exist, it will be create and return.
		/// </summary>
		/// <param name="dialogID">Unique ID</param>
		/// <returns>Returns an instance of this class reference by the 
		/// unique ID.</returns>
		public static SaveFileDialogEx GetInstance(string dialogID)
		{
			// Check to make sure we don't already have a dialog with this ID loaded
			CDI DialogInstances = CDI.Instance;
			if(DialogInstances.Contains(dialogID) == false)
			{
				DialogInstances.Add(dialogID,new SaveFileDialogEx(dialogID));
			}
			// IDs are shared with other dialog kinds, and an ID held by one of them makes this
			// return null.
			return DialogInstances[dialogID] as SaveFileDialogEx;
		}

        /// <summary>
        /// Validates the file path for invalid characters.
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns>Return true if the file path is valid, 
        /// false otherwise.</returns>
        public static bool ValidateFilePath(string filePath, 
											FileFilter filter, 
											out string message)
        {
			// The order is characters, then extension against the filter, then existence. An
			// existing file fails with the DocumentExists message, which the overload below
			// recognises.
			if(CommonDialogEx.CheckForUseOfIllegalCharacters(filePath, out message))
				return false;

			if (filter != null)
			{
				if (CommonDialogEx.CheckForUseOfIllegalFileExtension(filePath, filter, out message))
					return false;
			}

			if (File.Exists(filePath))
			{
				message = ResourceReader.GetResourceString(
					"ELDENIA.Arena.UI.Localization.ApplicationResources.TextResources.ApplicationCoreResources",
					CServiceManager.Instance.ApplicationResourceAssembly,
					"CommonDialogEx.DocumentExists").Replace("%document%", filePath);
				return false;
			}

			return true;
        }

		/// <summary>
		/// Validates the file path for invalid characters.
		/// </summary>
		/// <param name="filePath"></param>
		/// <returns>Return true if the file path is valid, 
		/// false otherwise.</returns>
		public static bool ValidateFilePath(string filePath, FileFilter filter)
		{
			string message = null;
            bool bResult = SaveFileDialogEx.ValidateFilePath(filePath, filter, out message);
            
			if(!bResult ) 
			{
				// The overwrite case is recognised by rebuilding the DocumentExists message and
				// comparing the text, so both places must build it the same way.
				if (File.Exists(filePath) && 
					message == ResourceReader.GetResourceString(
                    "ELDENIA.Arena.UI.Localization.ApplicationResources.TextResources.ApplicationCoreResources",
                    CServiceManager.Instance.ApplicationResourceAssembly,
					"CommonDialogEx.DocumentExists").Replace("%document%", filePath))
				{
					// Declining keeps false, which cancels the OK in FileDialogEx.OnFileOk.
					if (CommonDialogEx.PromptForFileOverwrite(filePath))
						bResult = true;
				}
				else
				{
					// Every other failure is shown once as an exclamation message.
					CReports.ReportInfo(message, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				}
			}
            
			return bResult;
		}        
    }

	/// <summary>
	/// Provides a <see cref="SaveFileDialog">SaveFileDialog</see> wrapper used
	/// to save the current document under a new name, offering the current
	/// document's extension as the file filter.
	/// </summary>
	public class SaveAsDialog : SaveFileDialogEx
	{
		/// <summary>
		/// Localization Key.
		/// </summary>
		private const string LABEL_SAVE_DOCUMENT_AS = "DataAccess.SaveDocumentAs";
		
		/// <summary>
		/// An instance of the DataAccessPort.
		/// </summary>
		private ELDENIA.ADK.UI.Services.DataAccessPort m_dap;
		
		/// <summary>
		/// The current document extension.
		/// </summary>
		private string m_extension;
		
		/// <summary>
		/// Create New Wrapper For <see cref="SaveFileDialog">SaveFileDialog</see>.
		/// </summary>
		/// <param name="dialogID">Unique Dialog's ID</param>
		protected SaveAsDialog(string dialogID)
			: base(dialogID)
		{
			// The port is read once. The instance stays in the registry, so every later show uses
			// this same port.
			m_dap = ELDENIA.ADK.UI.Services.CDataAccessServiceProvider.Instance.DocumentPort;
			Title = ELDENIA.ADK.UI.Services.ResourcesServiceProvider.Instance.ApplicationResources.GetString(LABEL_SAVE_DOCUMENT_AS);
		}
		
		/// <summary>
		/// Before displaying the dialog, adjust the file filter and file name
		/// based on the current document.
		/// </summary>
        protected override bool BeforeShowDialog()
        {
			// m_extension starts null, so the first show builds the filter, and later shows
			// rebuild it only when the document type changed. The single line limits saving to the
			// current type.
			if (m_dap.DocumentExtension != m_extension)
			{
				m_extension = m_dap.DocumentExtension;
                FileFilter fileFilter = new FileFilter();
                FilterLine fileFilterLine = new FilterLine();
                fileFilterLine.Extensions.Add(m_extension);
                fileFilterLine.Description =
                    m_dap.DocumentManagement.DocumentExtensions[m_dap.DocumentExtension].DocumentTypeName +
                    " (" + 
                    fileFilterLine.GetFullExtensions() +
                    ")";
                fileFilter.Lines.Add(fileFilterLine);
                FileFilter = fileFilter;
			}
            // Reset on every show to the current document's path if that file exists, else to the
            // root of the current directory, e.g. "C:\".
            FileName = GetCurrentSaveAsDocument();
            return true;
        }
        
        protected override void OnFileOk(System.ComponentModel.CancelEventArgs e)
        {
            // The folder question follows even when base validation already cancelled, and a Yes
            // does not clear that cancel.
            base.OnFileOk(e);
            // Directories are compared ignoring case. Leaving the document's folder asks a Yes/No
            // question, and No keeps the dialog open.
            if (System.IO.Path.GetDirectoryName(m_dap.DocumentFullName).ToLower() != System.IO.Path.GetDirectoryName(FileName).ToLower())
            {
                if (CReports.ReportInfo( string.Format( CServiceManager.Instance.ApplicationResourceReader.GetString("","SaveAsDialog.OnFileOkError"),
                                        ELDENIA.ADK.UI.Services.CDataAccessServiceProvider.Instance.IntegrationPort.DocumentPackageID),
                                        MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.No)
                {
                    e.Cancel = true;
                }
            }
        }
        
        private string GetCurrentSaveAsDocument()
        {
			string result = m_dap.DocumentFullName;
			if (result != null && File.Exists(result))
				return result;
			return Path.GetPathRoot(System.Environment.CurrentDirectory);
        }
        
        /// <summary>
		/// Gets an instance of this class as referenced by the unique ID.
		/// If the unique ID doesn't exist, it will be create and return.
		/// </summary>
		/// <param name="dialogID">Unique ID</param>
		/// <returns>Returns an instance of this class reference by the 
		/// unique ID.</returns>
		public new static SaveAsDialog GetInstance(string dialogID)
		{
			// Check to make sure we don't already have a dialog with this ID loaded
			CDI DialogInstances = CDI.Instance;
			// Hides the base GetInstance. An ID first taken by SaveFileDialogEx.GetInstance makes
			// this return null, while the reverse returns this SaveAsDialog.
			if(DialogInstances.Contains(dialogID) == false)
			{
				DialogInstances.Add(dialogID,new SaveAsDialog(dialogID));
			}
			return DialogInstances[dialogID] as SaveAsDialog;
		}
    }
}
