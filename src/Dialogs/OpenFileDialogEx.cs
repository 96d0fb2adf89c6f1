using System.Windows.Forms;
using ELDENIA.ADK.UI.Editors;
using System.IO;

namespace ELDENIA.ADK.UI.Dialogs
{
    /// <summary>
    /// Provides a <see cref="OpenFileDialog">OpenFileDialog</see> wrapper class with more
    /// functionality.
    /// </summary>
    public class OpenFileDialogEx : FileDialogEx
    {
        /// <summary>
        /// Create New Wrapper For <see cref="OpenFileDialog">OpenFileDialog</see>.
        /// </summary>
        /// <param name="dialogID">Unique Dialog's ID</param>
        protected OpenFileDialogEx(string dialogID)
            : base(dialogID)
        { }

        /// <summary>
        /// Gets or sets a value indicating whether the dialog box allows multiple files to be selected.
        /// </summary>
        public bool Multiselect
        {
            get { return Dialog.Multiselect; }
            set { Dialog.Multiselect = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the read-only check box is selected.
        /// </summary>
        public bool ReadOnlyChecked
        {
            get { return Dialog.ReadOnlyChecked; }
            set { Dialog.ReadOnlyChecked = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the dialog box contains a read-only check box.
        /// </summary>
        public bool ShowReadOnly
        {
            get { return Dialog.ShowReadOnly; }
            set { Dialog.ShowReadOnly = value; }
        }

        /// <summary>
        /// The as-cast yields null if m_dialog is not an OpenFileDialog, so Multiselect,
        /// ReadOnlyChecked and ShowReadOnly would then throw NullReferenceException.
        /// </summary>
        protected OpenFileDialog Dialog
        {
            get { return m_dialog as OpenFileDialog; }
        }

        /// <summary>
        /// Returns the <see cref="OpenFileDialog">OpenFileDialog</see> control instance.
        /// </summary>
        /// <returns>A <see cref="OpenFileDialog">OpenFileDialog</see> instance.</returns>
        protected override FileDialog GetDialogInstance()
        {
            // Must stay an OpenFileDialog, because the Dialog property casts m_dialog to this
            // type.
            return new OpenFileDialog();
        }

        /// <summary>
        /// Gets an instance of this class as referenced by the unique ID.
        /// If the unique ID doesn't exist, it will be create and return.
        /// </summary>
        /// <param name="dialogID">Unique ID</param>
        /// <returns>Returns an instance of this class reference by the 
        /// unique ID.</returns>
        public static OpenFileDialogEx GetInstance(string dialogID)
        {
            // Check to make sure we don't already have a dialog with this ID loaded
            CDI DialogInstances = CDI.Instance;
            // The constructor is protected, so this is the way to obtain an instance, and each ID
            // maps to one shared instance.
            if (DialogInstances.Contains(dialogID) == false)
            {
                DialogInstances.Add(dialogID, new OpenFileDialogEx(dialogID));
            }
            // If the ID was already registered with a different dialog type, the as-cast returns
            // null.
            return DialogInstances[dialogID] as OpenFileDialogEx;
        }

        /// <summary>
        /// Validates the file path for invalid characters.
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns>Return true if the file path is valid, 
        /// false otherwise.</returns>
        public static bool ValidateFilePath(string filePath, FileFilter filter, out string message)
        {
            // Checks run in order (characters, extension, existence), and only the first failure's
            // message is returned.
            if (CommonDialogEx.CheckForUseOfIllegalCharacters(filePath, out message))
                return false;

            // A null filter skips the extension check.
            if (filter != null)
            {
                if (CommonDialogEx.CheckForUseOfIllegalFileExtension(filePath, filter, out message))
                    return false;
            }

            // Existence is checked last, so a missing file is only reported for a path that passed
            // the earlier checks.
            if (File.Exists(filePath) == false)
            {
                // The %document% placeholder in the localized prompt is replaced with the rejected
                // path.
                message = ResourceReader.GetResourceString("ELDENIA.Arena.UI.Localization.ApplicationResources.TextResources.ApplicationCoreResources",
                                                    CServiceManager.Instance.ApplicationResourceAssembly,
                                                    "CommonDialogEx.NotExistsPrompt").Replace("%document%", filePath);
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
            bool bResult = OpenFileDialogEx.ValidateFilePath(filePath, filter, out message);

            // On failure the message is shown with only an OK button, and the same result is
            // returned.
            if (!bResult)
            {
                CReports.ReportInfo(message, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }

            return bResult;
        }
    }
}
