/*
 * Manages the lifecycle of one document per port: creating, opening, saving, saving under a new
 * name and closing it, and exposing its path, package, category, edit mode and business-class
 * root. Each public entry point goes through a fixed sequence: a virtual Before* check (which may
 * close the current document, check the package version and job check-out, and convert an old file
 * format), then a PortStateChanged "before" notification, the create or load step, the abstract
 * After* hook on success, and an "after" notification. A busy counter shared by these entry points
 * rejects overlapping calls, while the nested close issued from the Before* checks is allowed
 * through. Setting IsLoadedInternal to false is the single reset path that wipes all document
 * fields and disposes the object model.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using Arena.Core;
using ELDENIA.ADK.UI;
using ELDENIA.ADK.UI.BusinessClasses;
using ELDENIA.ADK.UI.Commands;
using ELDENIA.ADK.UI.Data;
using ELDENIA.ADK.UI.Diagnostics;
using ELDENIA.ADK.UI.Registration;
using ELDENIA.ADK.UI.States;
using ELDENIA.Arena.UI.Localization;
using ELDENIA.ConversionLib;
using ELDENIA.DataStore.Compression.Core;
using ELDENIA.DataStore.Engine;

namespace ELDENIA.ADK.UI.Services
{
    /// <summary>
    /// Abstract base for a port; subclasses supply only the three After* hooks and may override the
    /// virtual checks and event raisers.
    /// </summary>
    public abstract class DataAccessPort
    {
        #region Events

        /// <summary>
        /// Raised in before/after pairs around new, open, close and save; the second flag of
        /// PortStateEventArgs is true for "before" and the third marks silent runs.
        /// </summary>
        public event PortStateEventHandler PortStateChanged;
        /// <summary>
        /// These state events are raised only through the On* methods below, each of which skips
        /// the call when nobody is subscribed.
        /// </summary>
        public event StateEventHandler ChangeSavingState;
        public event StateEventHandler ChangeDirtyState;
        public event StateEventHandler ChangeObjectModifiedState;
        public event StateEventHandler ChangeDocumentEditModeState;
        public event StateEventHandler ChangeDocumentLoadedState;
        public event StateEventHandler ChangeDocumentOpenedState;

        #endregion Events

        #region Constants

        /// <summary>
        /// Holds a resource key that LoadDocumentData resolves through GetString, whereas the next
        /// field already holds resolved text that is used directly as status and progress labels.
        /// </summary>
        protected const string LABEL_LOADING_DATA = "DataAccess.Progress_LoadingData";
        protected string LABEL_CONVERTING_DATA = Resources.DocumentDataAccessPort_Converting;

        #endregion Constants

        // connections to other services

        protected CServiceManager m_Manager;
        /// <summary>
        /// Computed once in the constructor from the default package's registry entry and copied
        /// back into m_DefaultPackagePath on every reset; it is null if the registry has no such
        /// package node.
        /// </summary>
        protected string PACKAGE_ID_APPLICATION_PATH;

        protected CRegistryServiceProvider m_RegistryService;
        protected CStateServiceProvider m_StateService;
        protected ModeServiceProvider m_ModeService;
        protected ResourcesServiceProvider m_Resources;

        // port status

        bool m_IsLoaded;
        /// <summary>
        /// A counter rather than a flag, because CloseDocument runs nested inside NewDocument and
        /// OpenDocument with the busy check skipped, raising it to 2; IsBusy stays true until every
        /// level has decremented it in its finally block.
        /// </summary>
        int m_Busy;

        // accesed document data

        protected string m_DocumentPath;
        protected string m_DocumentPackageID;
        protected string m_DefaultPackagePath;
        protected DocumentExtensionCategory m_DocumentCategory;
        /// <summary>
        /// Reset to Undefined on every unload; in this class only SaveDocumentAs sets it, switching
        /// it to ReadWrite.
        /// </summary>
        internal EditMode m_DocumentEditMode;

        /// <summary>
        /// Owned by the port: DisposeDocumentOM disposes its data and drops it whenever the port is
        /// marked unloaded.
        /// </summary>
        protected BCRootBase m_DocumentRoot;

        protected PackageType m_PackageType;

        /// <summary>
        /// Set only while loading an existing document, from the access the loaded root actually
        /// grants.
        /// </summary>
        protected bool m_WriteAccess;

        /// <summary>
        /// Both are cleared at the start of IsCultureAvailable and on every reset; m_ECLNumber
        /// takes the number of the job checked out there.
        /// </summary>
        protected char m_ECLDrive;
        protected string m_ECLNumber;

        protected DocumentManagementBase m_dm;
        protected DocumentExtensionInfo m_DocumentExtensionInfo;

        /// <summary>
        /// The order matters: m_DocumentPackageID must hold the default package before
        /// GetDefaultPackagePath, which looks the registry up by that ID, and IsLoadedInternal =
        /// false then resets every document field and copies the computed path into
        /// m_DefaultPackagePath.
        /// </summary>
        protected DataAccessPort(PackageType packageType)
        {
            m_Manager = CServiceManager.Instance;
            m_PackageType = packageType;
            m_RegistryService = CRegistryServiceProvider.Instance;
            m_StateService = CStateServiceProvider.Instance;
            m_Resources = ResourcesServiceProvider.Instance;
            m_ModeService = ModeServiceProvider.Instance;
            m_DocumentPackageID = CServiceManager.DefaultPackage;
            PACKAGE_ID_APPLICATION_PATH = GetDefaultPackagePath();
            IsLoadedInternal = false;
        }

        #region Properties

        public DocumentManagementBase DocumentManagement
        {
            get { return m_dm; }
        }

        public PackageType PackageType
        {
            get { return m_PackageType; }
        }

        /// <summary>
        /// Default data store format or native format of DataAccessPort.
        /// If output format needs to be different, call CreateDocument/LoadDocument with proper arguments
        /// </summary>        
        public string DocumentExtension
        {
            // Takes the text after the last dot of the file name: for "plan.v2.xyz" the last dot
            // is at 7 and the result is "xyz"; ".xyz" (dot at 0), "plan." (trailing dot) and names
            // without a dot all give "".
            get
            {
                string extension = "";
                if (m_DocumentPath != null)
                {
                    string name = Path.GetFileName(m_DocumentPath);
                    int pos = name.LastIndexOf(".");
                    if (pos > 0 && pos < name.Length - 1)
                        // position of dot in document name must be greater than 0 (some dot) and document name can´t end with dot
                        extension = name.Substring(pos + 1);
                }
                return extension;
            }
        }
        /// <summary>
        /// Default data store format version or native format version of DataAccessPort.
        /// If output format needs to be different, call CreateDocument/LoadDocument with proper arguments
        /// </summary>        
        public DocumentExtensionInfo DocumentExtensionInfo
        {
            get { return m_DocumentExtensionInfo; }
        }
        /// <summary>
        /// ex. full name of opened document
        /// </summary>        
        public string DocumentFullName
        {
            // Null whenever no document is loaded, because the reset clears m_DocumentPath.
            get { return m_DocumentPath; }
        }

        /// <summary>
        /// ex. name, without all paths, of the opened document
        /// </summary>
        public string DocumentName
        {
            // Returns "" rather than null when no document is loaded.
            get
            {
                string name = "";
                if (m_DocumentPath != null)
                    name = Path.GetFileName(m_DocumentPath);
                return name;
            }

        }

        public string DocumentPackageID
        {
            get { return m_DocumentPackageID; }
        }

        public DocumentExtensionCategory DocumentCategory
        {
            get { return m_DocumentCategory; }
        }

        public EditMode DocumentEditMode
        {
            get { return m_DocumentEditMode; }
        }


        /// <summary>
        /// Absolute path of document parent folder.
        /// </summary>
        public string DefaultPackagePath
        {
            get { return m_DefaultPackagePath; }
        }

        public BCRootBase DocumentRoot
        {
            get { return m_DocumentRoot; }
        }

        /// <summary>
        /// True during NewDocument, OpenDocument, SaveDocumentAs and CloseDocument, including the
        /// nested close; the plain SaveDocument does not touch the counter.
        /// </summary>
        public bool IsBusy
        {
            get { return m_Busy > 0; }
        }

        public bool IsLoaded
        {
            get { return m_IsLoaded; }
        }

        /// <summary>
        /// Setting false wipes path, package, category, edit mode, format info and ECL fields and
        /// disposes the root; setting true only flips the flag, so callers assign the document
        /// fields first, as CreateDocumentData and LoadDocumentDataCore do. Repeating false is
        /// harmless because DisposeDocumentOM checks for a null root.
        /// </summary>
        protected bool IsLoadedInternal
        {
            get { return m_IsLoaded; }
            set
            {
                if (!value)
                {
                    m_DocumentCategory = DocumentExtensionCategory.Undefined;
                    m_DocumentEditMode = EditMode.Undefined;
                    m_DocumentPath = null;
                    m_dm = null;
                    m_DocumentExtensionInfo = null;
                    m_DocumentPackageID = CServiceManager.DefaultPackage;

                    // delete current OM
                    DisposeDocumentOM();

                    // clear ECL
                    m_ECLNumber = "";
                    m_ECLDrive = ' ';

                    // set the package type and default path appropriately
                    m_DefaultPackagePath = this.PACKAGE_ID_APPLICATION_PATH;
                }
                m_IsLoaded = value;
            }
        }

        public char ECLDrive
        {
            get { return m_ECLDrive; }
        }

        public string ECLNumber
        {
            get { return m_ECLNumber; }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Called by each public entry point before it increments m_Busy, so a second call arriving
        /// while one is running fails with an exception instead of interleaving.
        /// </summary>
        protected void FailIfBusy()
        {
            if (IsBusy)
                throw new Exception("DataAccessPort is busy from simultaneous new, open or close document call.");
        }

        /// <summary>
        /// Persists current document
        /// </summary>        
        /// <returns>if document data were changed and saved, then true, otherwise false</returns>
        public bool SaveDocument()
        {
            // Saves to the current path; with nothing loaded the root is null and the overload
            // returns false.
            return SaveDocument(m_DocumentPath);
        }

        /// <summary>
        /// Persists current document to target destination. 
        /// </summary>
        /// <param name="documentPath">target location to which the document is saved</param>
        /// <returns>if document data were changed and saved, then true, otherwise false</returns>
        protected bool SaveDocument(string documentPath)
        {
            // When the root's data is an IRootObject, the container's SaveProgress drives a 0–100
            // progress bar and the handler is removed in finally, so repeated saves do not stack
            // handlers; otherwise only a status label is shown. The result is written inside the
            // delegate passed to CProgress.
            bool result = false;
            if (this.DocumentRoot == null)
                return false;

            // Showing the progress indicator while the data store is being saved.
            if (this.DocumentRoot.UnderlyingData is IRootObject)
            {
                IRootObject rob = (IRootObject)this.DocumentRoot.UnderlyingData;
                rob.RootSerializer.Container.SaveProgress += new ProgressHandler(Container_SaveProgress);
                try
                {
                    CProgress.ShowProgress("Saving document...", p =>
                    {
                        p.ProgressMin = 0;
                        p.ProgressMax = 100;
                        result = this.SaveDocumentCore(documentPath);
                    });
                }
                finally
                {
                    rob.RootSerializer.Container.SaveProgress -= Container_SaveProgress;
                }
            }
            else
            {
                CProgress.ShowLabel(m_Resources.ApplicationResources.GetString("StatusBar.ProgressSavingDocument"), p => result = this.SaveDocumentCore(documentPath));
            }
            return result;
        }

        /// <summary>
        /// Forwards the container's percentage to the progress bar whose range SaveDocument set to
        /// 0–100.
        /// </summary>
        void Container_SaveProgress(object sender, ProgressEventArgs e)
        {
            CProgress.SetValue((int)e.PercentComplete);
        }

        /// <summary>
        /// Even when bcO.Save throws, the error is reported, result becomes false, and the
        /// saving-state reset, status reset, log entry and OnAfterSave still run; only the dirty
        /// flag reset and the path change depend on success.
        /// </summary>
        private bool SaveDocumentCore(string documentPath)
        {
            OnBeforeSave();

            bool result = true;

            // get some services
            EditorWindowsServiceProvider editorWindows = EditorWindowsServiceProvider.Instance;
            StatusBarServiceProvider statusBar = StatusBarServiceProvider.Instance;

            // change UI while saving
            statusBar.StatusPanel.Text = m_Resources.ApplicationResources.GetString("StatusBar.SavingDocument");

            OnChangeSavingState(new StateEventArgs(new DataAccess_Saving(true)));
            // Pending edits in the editor windows are pushed into the business objects before the
            // root is saved, so they end up in the file.
            editorWindows.ApplyChanges();
            try
            {
                BCRootBase bcO = this.DocumentRoot;
                if (bcO != null)
                {
                    // store business classes states
                    StateOptList saveState = new StateOptList(editorWindows.bcList);

                    // force the state saving
                    m_StateService.SetState(saveState);


                    bcO.Save(documentPath);
                }
            }
            catch (Exception exc1)
            {
                CReports.ReportError(new Exception(m_Resources.ApplicationResources.GetString("DataAccess.DocumentSavingFailed"), exc1));
                result = false;
            }

            // The comparison ignores case, so "C:\Doc.x" and "c:\doc.x" count as the same path and
            // m_DocumentPath keeps its old spelling.
            if (result && string.Compare(documentPath, m_DocumentPath, true) != 0)
            {
                m_DocumentPath = documentPath;
            }

            // change UI back, resume dirty flag, indicate object not modified
            OnChangeSavingState(new StateEventArgs(new DataAccess_Saving(false)));
            if (result)
                OnChangeDirtyState(new StateEventArgs(new DataAccess_Dirty(false)));
            statusBar.ResetStatus();

            // Log document save command
            DiagnosticsService.Instance.LogItem(new DiagnosticLogItem("Document \"" + this.DocumentFullName + "\" was saved", DiagSeverity.Minor, DiagAudience.User | DiagAudience.Support));
            OnAfterSave();
            return result;
        }


        /// <summary>
        /// Only data implementing IDisposable is disposed, but the root reference is dropped either
        /// way.
        /// </summary>
        protected void DisposeDocumentOM()
        {
            if (m_DocumentRoot != null)
            {
                if (m_DocumentRoot.Data != null)
                {
                    IDisposable disposable = m_DocumentRoot.Data as IDisposable;
                    if (disposable != null)
                        disposable.Dispose();
                }
                m_DocumentRoot = null;
            }
        }

        /// <summary>
        /// A read-only target file has its attributes reset to Normal so the save can overwrite it.
        /// If the save fails the method returns without events; on success it raises the
        /// object-modified event, switches the edit mode to ReadWrite when needed and refreshes the
        /// title and recent list.
        /// </summary>
        public void SaveDocumentAs(string documentPath)
        {
            FailIfBusy();
            m_Busy++;
            try
            {
                if (!string.IsNullOrEmpty(documentPath) && File.Exists(documentPath))
                    File.SetAttributes(documentPath, FileAttributes.Normal);
                if (!SaveDocument(documentPath))
                    return;
                OnChangeObjectModifiedState(new StateEventArgs(new DataAccess_ObjectModified(this.DocumentRoot)));

                if (this.DocumentEditMode != EditMode.ReadWrite)
                {
                    m_DocumentEditMode = EditMode.ReadWrite;
                    OnChangeDocumentEditModeState(new StateEventArgs(new DataAccess_DocumentEditMode(m_PackageType, DocumentPackageID, m_DocumentEditMode)));
                }
                ApplicationServiceProvider.Instance.RefreshTitleAndRecentList();
            }
            finally
            {
                // Runs on the early return too, so a failed save never leaves the port marked
                // busy.
                m_Busy--;
            }
        }

        /// <summary>
        /// An open document is closed first with the busy check off, since NewDocument already
        /// counts as busy; a refused close aborts creation. m_dm is assigned here before the
        /// extension lookup and IsCultureAvailable, which both use it, and it stays assigned when a
        /// later check fails.
        /// </summary>
        protected virtual bool BeforeNewDocument(FileInfo newDocument, FileInfo sourceDocument, object[] customData)
        {
            if (m_DocumentPath != null)
            {
                if (!CloseDocument(true, false))
                    return false;
            }

            // check existence of template document
            if (sourceDocument != null &&
                !sourceDocument.Exists)
            {
                CReports.ReportError(new Exception(m_Resources.ApplicationResources.GetString("DataAccess.MissingSourceDocumentParameter").Replace("$document$", sourceDocument.FullName)));
                return false;
            }

            // "plan.abc" has Extension ".abc", longer than 1, giving "abc"; a name without
            // extension has Extension "" and yields "". The lookup key is upper-cased.
            string documentExtension = (newDocument.Extension.Length > 1) ? newDocument.Extension.Substring(1) : "";

            m_dm = DocumentManagementBase.FromFileExtension(documentExtension);
            DocumentExtensionInfo documentExtensionInfo = m_dm.DocumentExtensions[documentExtension.ToUpper()];
            if (documentExtensionInfo == null)
            {
                CReports.ReportInfo(m_Resources.ApplicationResources.GetString("DataAccess.DocumentCreationFailed_DocumentExtension").Replace("$document$", newDocument.FullName));
                return false;
            }

            // check, that the document culture is avaiable
            if (!IsCultureAvailable())
            {
                CReports.UniReport(m_Resources.ApplicationResources.GetString("DataAccess.ActivationFailure").Replace("$package$", m_dm.PackageID), ReportIcon.Exclamation);
                return false;
            }

            return true;
        }

        /// <summary>
        /// The target directory is created before the data so the document can be written there.
        /// The status text is reset only if it still shows the creating message, so a message set
        /// during creation stays visible. OnAfterNew fires whenever BeforeNewDocument passed, even
        /// if creation failed.
        /// </summary>
        public void NewDocument(FileInfo newDocument, FileInfo sourceDocument, object[] args)
        {
            FailIfBusy();
            m_Busy++;
            try
            {
                if (!this.BeforeNewDocument(newDocument, sourceDocument, args))
                    return;

                OnBeforeNew();

                StatusBarServiceProvider statusBar = StatusBarServiceProvider.Instance;
                string stateCreatingDocument = m_Resources.ApplicationResources.GetString("StatusBar.CreatingDocument");
                statusBar.StatusPanel.Text = stateCreatingDocument;

                newDocument.Directory.Create();

                if (this.CreateDocumentData(newDocument, sourceDocument, args))
                    AfterNewDocument();

                if (statusBar.StatusPanel.Text == stateCreatingDocument)
                    statusBar.ResetStatus();
                OnAfterNew();
            }
            finally
            {
                m_Busy--;
            }
        }

        /// <summary>
        /// Reopening the path already loaded (compared ignoring case) returns false without any
        /// change. openDocument is passed by ref because DocumentFormatCheck can replace it with
        /// the converted native file, which is then the one loaded.
        /// </summary>
        protected virtual bool BeforeOpenDocument(ref FileInfo openDocument, object[] args, bool indicateProgress)
        {
            if (this.IsLoaded)
            {
                if (string.Compare(m_DocumentPath, openDocument.FullName, true) == 0)
                    return false;
                if (!this.CloseDocument(true, false))
                    return false;
            }

            if (!openDocument.Exists)
            {
                CReports.ReportError(new Exception(m_Resources.ApplicationResources.GetString("DataAccess.CannotOpenDocument").Replace("$document$", openDocument.FullName)));
                return false;
            }

            DocumentExtensionInfo documentExtension;
            try
            {
                // A file without extension makes Substring(1) on "" throw, and that is caught and
                // reported the same way as an unknown extension.
                documentExtension = DocumentManagementBase.GetDocumentExtension(openDocument.Extension.Substring(1));
            }
            catch
            {
                CReports.UniReport(m_Resources.ApplicationResources.GetString("DataAccess.UnrecognizedDocumentExtension").Replace("$document$", openDocument.FullName), ReportIcon.Stop);
                return false;
            }

            m_dm = DocumentManagementBase.FromFileExtension(documentExtension.FileExtension);

            // check, that the document culture is avaiable
            if (!this.IsCultureAvailable())
            {
                CReports.UniReport(m_Resources.ApplicationResources.GetString("DataAccess.ActivationFailure").Replace("$package$", m_dm.PackageID), ReportIcon.Exclamation);
                return false;
            }

            if (!DocumentFormatCheck(ref openDocument, indicateProgress))
                return false;

            return true;
        }

        /// <summary>
        /// statesNotification is inverted into the silent flag of the before/after notifications
        /// and passed on to AfterOpenDocument, which runs only when the load succeeded.
        /// </summary>
        public void OpenDocument(FileInfo openDocument, object[] args, bool indicateProgress, bool statesNotification)
        {
            FailIfBusy();
            m_Busy++;
            try
            {
                if (!BeforeOpenDocument(ref openDocument, args, indicateProgress))
                    return;

                OnBeforeOpen(!statesNotification);

                StatusBarServiceProvider statusBar = StatusBarServiceProvider.Instance;
                string stateOpeningDocument = m_Resources.ApplicationResources.GetString("StatusBar.OpeningDocument");
                statusBar.StatusPanel.Text = stateOpeningDocument;
                if (LoadDocumentData(openDocument, args, indicateProgress))
                    AfterOpenDocument(statesNotification);
                if (statusBar.StatusPanel.Text == stateOpeningDocument)
                    statusBar.ResetStatus();

                OnAfterOpen(!statesNotification);
            }
            finally
            {
                m_Busy--;
            }
        }

        /// <summary>
        /// A file with the read-only attribute opens ReadOnly and any other file ReadWrite;
        /// LoadDocumentDataCore uses this as the requested access.
        /// </summary>
        protected virtual EditMode GetDefaultDocumentAccessMode(FileInfo document)
        {
            if (((document.Attributes & FileAttributes.ReadOnly) == 0))
                return EditMode.ReadWrite;
            else
                return EditMode.ReadOnly;
        }

        /// <summary>
        /// Both public overloads keep the busy check; only the nested close from BeforeNewDocument
        /// and BeforeOpenDocument skips it.
        /// </summary>
        public bool CloseDocument()
        {
            return CloseDocument(true, true);
        }

        public bool CloseDocument(bool statesNotification)
        {
            return CloseDocument(statesNotification, true);
        }

        /// <summary>
        /// Closing is refused when MDI validation fails or the save prompt is cancelled. Afterwards
        /// the DocumentOpened state must read false: with statesNotification the port raises that
        /// change itself, without it the state must already be false, and a missing state also
        /// refuses. The last-path preference is stored before the reset clears DocumentFullName; a
        /// failure there is reported but does not block the close.
        /// </summary>
        protected virtual bool BeforeCloseDocument(bool statesNotification)
        {
            //  closing of the MDI
            if (!((MDIParent)CServiceManager.Instance.Parent).ValidateEx())
                return false;

            if (EditorWindowsServiceProvider.Instance.SaveDialog(true) == PromptResult.Cancel)
                return false;

            EditorWindowsServiceProvider.Instance.ClearBcOpt();

            if (statesNotification)
            {
                OnChangeDocumentOpenedState(new StateEventArgs(new DataAccess_DocumentOpened(false)));
            }

            // document was closed
            DataAccess_DocumentOpened state = m_StateService.GetState(typeof(DataAccess_DocumentOpened)) as DataAccess_DocumentOpened;
            if (state == null || state.Value)
                return false;

            try
            {
                CUserPreferencesService.Instance.SetOptionItem("Environment/Settings/LastLoadedDocumentPath", this.DocumentFullName);
            }
            catch (Exception exc)
            {
                CReports.ReportError(exc);
            }

            return true;
        }

        /// <summary>
        /// The package ID and path are captured before IsLoadedInternal = false wipes them, so
        /// AfterCloseDocument receives the closed document's values. With nothing loaded the reset
        /// is skipped, yet AfterCloseDocument still runs with a null path.
        /// </summary>
        protected bool CloseDocument(bool statesNotification, bool checkBusy)
        {
            if (checkBusy)
                FailIfBusy();
            m_Busy++;
            try
            {
                if (!this.BeforeCloseDocument(statesNotification))
                    return false;

                OnBeforeClose(!statesNotification);

                StatusBarServiceProvider statusBar = StatusBarServiceProvider.Instance;
                if (statesNotification)
                    statusBar.StatusPanel.Text = m_Resources.ApplicationResources.GetString("StatusBar.ClosingDocument");

                string packageID = DocumentPackageID;
                string closedDocumentPath = m_DocumentPath;

                if (closedDocumentPath != null)
                {
                    IsLoadedInternal = false;
                }

                AfterCloseDocument(packageID, closedDocumentPath, statesNotification);

                if (statesNotification)
                    statusBar.ResetStatus();
                OnAfterClose(!statesNotification);

                return true;
            }
            finally
            {
                m_Busy--;
            }
        }

        /// <summary>
        /// AfterNewDocument runs only when CreateDocumentData returned true, AfterOpenDocument only
        /// when LoadDocumentData did, and AfterCloseDocument after every close that passed
        /// BeforeCloseDocument.
        /// </summary>
        protected abstract void AfterNewDocument();
        protected abstract void AfterOpenDocument(bool statesNotification);
        protected abstract void AfterCloseDocument(string closedPackageID, string documentPath, bool statesNotification);

        /// <summary>
        /// Path, category, package, default path and format info are assigned before
        /// m_dm.CreateDocument runs, so a throw or an invalid root is undone by IsLoadedInternal =
        /// false. When ok is false the || short-circuits, so the null bcRoot is never read. The
        /// return value is IsLoaded, which reflects the outcome.
        /// </summary>
        protected bool CreateDocumentData(FileInfo newDocumentFile, FileInfo sourceDocumentFile, object[] args)
        {
            BCRootBase bcRoot = null;
            string sourceDocumentPath = sourceDocumentFile != null ? sourceDocumentFile.FullName : null;

            string documentExtension = (newDocumentFile.Extension.Length > 1) ? newDocumentFile.Extension.Substring(1) : "";
            DocumentExtensionInfo dei = m_dm.DocumentExtensions[documentExtension.ToUpper()];
            if (dei != null)
            {
                m_DocumentPath = newDocumentFile.FullName;
                m_DocumentCategory = dei.DocumentCategory;
                m_DocumentPackageID = m_dm.PackageID;
                m_DefaultPackagePath = this.GetDefaultPackagePath();
                m_DocumentExtensionInfo = dei;

                bool ok = true;
                try
                {
                    bcRoot = m_dm.CreateDocument(m_DocumentPath, sourceDocumentPath, args);

                    m_DocumentRoot = bcRoot;
                    IsLoadedInternal = true;
                }
                catch (Exception exc)
                {
                    CReports.ReportError(exc);
                    IsLoadedInternal = false;
                    ok = false;
                }

                if (!ok || bcRoot.Status != BusinessClassStatus.Valid)
                {
                    CReports.ReportError(new Exception(m_Resources.ApplicationResources.GetString("DataAccess.DocumentCreationFailed_DataIntegrity").Replace("$document$", newDocumentFile.FullName)));
                    IsLoadedInternal = false;
                }
            }
            else
                IsLoadedInternal = false;

            return IsLoaded;
        }

        /// <summary>
        /// The progress label is skipped when the main window is hidden and the ApplicationOption
        /// command has a specified first parameter. Any exception escaping the load is swallowed
        /// and the port is marked unloaded, so the caller sees only false.
        /// </summary>
        protected bool LoadDocumentData(FileInfo openDocument, object[] args, bool indicateProgress)
        {
            // check whether app window is visible as well as this is called with params
            bool loadCommandArgsSpecified = false;
            if (indicateProgress)
            {
                Command loadCommand = ApplicationCommands.ApplicationOption;
                loadCommandArgsSpecified = !m_Manager.Parent.Visible && !loadCommand.IsEmpty && loadCommand.Params.Count > 0 && loadCommand.Params[0].IsSpecified;
            }

            try
            {
                if (indicateProgress && !loadCommandArgsSpecified)

                    CProgress.ShowLabel(m_Resources.ApplicationResources.GetString(DataAccessPort.LABEL_LOADING_DATA), p =>
                            this.LoadDocumentDataCore(openDocument, args));
                else
                    this.LoadDocumentDataCore(openDocument, args);
            }
            catch
            {
                IsLoadedInternal = false;
            }

            return IsLoaded;
        }

        /// <summary>
        /// Unlike creation, the document fields are assigned only after m_dm.LoadDocument returns,
        /// and m_WriteAccess starts false so a failed load never leaves it set.
        /// </summary>
        private void LoadDocumentDataCore(FileInfo openDocument, object[] args)
        {
            BCRootBase bcRoot = null;

            string documentExtension = (openDocument.Extension.Length > 1) ? openDocument.Extension.Substring(1) : "";
            DocumentExtensionInfo dei = m_dm.DocumentExtensions[documentExtension.ToUpper()];
            if (dei != null)
            {
                bool writeAccessRequested = GetDefaultDocumentAccessMode(openDocument) == EditMode.ReadWrite;
                m_WriteAccess = false;

                bool ok = true;
                try
                {
                    string documentPath = openDocument.FullName;
                    bcRoot = m_dm.LoadDocument(documentPath, args, writeAccessRequested);

                    m_DocumentPath = documentPath;
                    m_DocumentCategory = dei.DocumentCategory;
                    m_DocumentPackageID = m_dm.PackageID;
                    m_DefaultPackagePath = this.GetDefaultPackagePath();
                    m_DocumentRoot = bcRoot;
                    m_DocumentExtensionInfo = dei;
                    IsLoadedInternal = true;
                }
                catch (Exception exc)
                {
                    CReports.ReportError(exc);
                    IsLoadedInternal = false;
                    ok = false;
                }

                if (ok && bcRoot.Status == BusinessClassStatus.Valid)
                {
                    // requested access could not be granted
                    if (!m_DocumentRoot.IsReadOnly != writeAccessRequested)
                    {
                        m_WriteAccess = !m_DocumentRoot.IsReadOnly;
                        CReports.ReportInfo(m_Resources.ApplicationResources.GetString("DataAccess.DocumentCannotBeOpenedForWriteAccess"));
                    }
                    else
                        m_WriteAccess = writeAccessRequested;
                }
                else
                {
                    CReports.ReportError(new Exception(m_Resources.ApplicationResources.GetString("DataAccess.DocumentOpeningFailed_DataIntegrity").Replace("$document$", openDocument.FullName)));
                    IsLoadedInternal = false;
                }
            }
            else
                IsLoadedInternal = false;
        }

        /// <summary>
        /// Equal application and file formats return true at once. An older format that can be
        /// converted asks the user and, on Yes, converts; an older one without conversion, a newer
        /// one or an unknown one shows a warning and returns false. After a successful conversion
        /// sourceDocument points at the native output, so the caller loads the converted file.
        /// </summary>
        protected virtual bool DocumentFormatCheck(ref FileInfo sourceDocument, bool indicateProgress)
        {
            bool result = true;

            DocumentFormat docFormat = m_dm.DocumentFormat;
            DocumentFormat dataFormat = m_dm.GetDocumentFormat(sourceDocument.FullName);

            if (docFormat != dataFormat)
            {
                // From here result turns true again only when ConvertDocument reports success.
                result = false;

                string message = "";

                bool userPromptRequired = false;
                if (dataFormat < docFormat)
                {
                    // old format
                    if (!m_dm.IsConversionAvailable(dataFormat))
                        message = m_Resources.ApplicationResources.GetString("DataAccess.ObsoleteDocumentFormat_CannotConvert").Replace("$documentFormat$", dataFormat.ToString());
                    else
                        userPromptRequired = true;
                }
                else
                    // unknown format
                    message = m_Resources.ApplicationResources.GetString("DataAccess.UnrecognizedDocumentFormat").Replace("$documentFormat$", dataFormat.IsValidFormat ? dataFormat.ToString() : "?");

                // prompt user and do conversion
                if (userPromptRequired)
                {
                    // The placeholders $documentFormat$ and $applicationFormat$ are filled with
                    // the file's and the application's formats.
                    message = m_Resources.ApplicationResources.GetString("DataAccess.ConversionPrompt").Replace("$documentFormat$", dataFormat.ToString()).Replace("$applicationFormat$", docFormat.ToString());
                    if (CReports.ReportInfoEx(message, InfoFormButtons.YesNo, ReportIcon.Question) == DialogResult.Yes)
                    {
                        StatusBarServiceProvider statusBar = StatusBarServiceProvider.Instance;
                        statusBar.StatusPanel.Text = LABEL_CONVERTING_DATA + "...";
                        var item1 = new DiagnosticLogItem(string.Format(CServiceManager.Instance.ApplicationResourceReader.GetString("", "ConvertCommands.ConversionStarts"), sourceDocument.FullName), DiagSeverity.Minor, DiagAudience.Developer);
                        DiagnosticsService.Instance.LogItem(item1);
                        try
                        {
                            ConversionInfo conversionInfo = new ConversionInfo(new DocumentInfo(sourceDocument.FullName), sourceDocument.DirectoryName,
                                                                                ConversionNotificationHandler);


                            if (indicateProgress)
                            {
                                string fileName = sourceDocument.Name;
                                string label = this.LABEL_CONVERTING_DATA + " " + string.Format("'{0}' Document", fileName);

                                CProgress.ShowProgress(label, p =>
                                {
                                    p.ProgressMin = 0;
                                    p.ProgressMax = 100;
                                    p.ProgressValue = 0;
                                    result = this.m_dm.ConvertDocument(conversionInfo);
                                });
                            }
                            else
                                result = this.m_dm.ConvertDocument(conversionInfo);

                            if (result)
                            {
                                // conversion was successful
                                // Log conversion on success
                                string backupFilePath = conversionInfo.GetFirstOutputDocument(DocumentType.Backup).DocumentPath;
                                item1 = new DiagnosticLogItem(string.Format(CServiceManager.Instance.ApplicationResourceReader.GetString("", "ConvertCommands.ConversionSuccess"), sourceDocument.FullName, backupFilePath), DiagSeverity.Minor, DiagAudience.Support | DiagAudience.User);
                                DiagnosticsService.Instance.LogItem(item1);
                                message = m_Resources.ApplicationResources.GetString("DataAccess.ConversionSuccessful").Replace("$backupFile$", backupFilePath);
                                CReports.ReportInfoEx(message, InfoFormButtons.OK, ReportIcon.Information);
                                string nativeFilePath = conversionInfo.GetFirstOutputDocument(DocumentType.Native).DocumentPath;
                                sourceDocument = new FileInfo(nativeFilePath);
                            }
                            else
                            {
                                // Conversion log lines are joined with a newline after each line
                                // and shown as details of the error report.
                                string log = "";
                                if ((conversionInfo.ConversionLog != null) && (conversionInfo.ConversionLog.Length > 0))
                                {
                                    foreach (string s in conversionInfo.ConversionLog)
                                    {
                                        log += s + Environment.NewLine;
                                    }
                                }
                                CReports.UniReport("Error",
                                                   m_Resources.ApplicationResources.GetString(
                                                       "DataAccess.ConversionFailed"), log, ReportButtons.OK,
                                                   ReportIcon.Stop);
                            }
                        }
                        catch (Exception exc)
                        {
                            // Any exception during conversion counts as a refused open; the status
                            // bar is still reset afterwards.
                            result = false;
                            CReports.ReportError(exc);
                        }
                        statusBar.ResetStatus();
                    }
                    else
                        result = false;
                }
                else // message is not empty (checked before this if stmt)
                {
                    result = false;
                    CReports.ReportInfo(message, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }

            return result;
        }

        /// <summary>
        /// Progress values above 100 are capped, so 130 shows as 100, while lower values pass
        /// unchanged. With the Test command set, each notification pumps pending messages and
        /// pauses three seconds.
        /// </summary>
        private void ConversionNotificationHandler(string message, int progress)
        {
            CProgress.SetLabel(message);
            CProgress.SetValue(progress < 100 ? progress : 100);

            if (!ApplicationCommands.Test.IsEmpty)
            {
                System.Windows.Forms.Application.DoEvents();
                System.Threading.Thread.Sleep(3000);
            }

        }

        /// <summary>
        /// Returns true only when the registry has a node for m_dm's package, its version is
        /// compatible with the culture version, and either the culture key ends with ".ALF"
        /// (accepted without check-out) or RSIFTA.Inst.CheckOutJob succeeds. A failed check-out is
        /// logged as a major security item; any exception is traced and gives false.
        /// </summary>
        private bool IsCultureAvailable()
        {
            try
            {
                m_ECLNumber = "";
                m_ECLDrive = ' ';

                // get the source code version of the new document                
                CRegistryNode node = m_RegistryService.SelectSingleNode("//package[@id='" + m_dm.PackageID + "']");
                if (node != null)
                {
                    VersionNumber dsVx = new VersionNumber(m_dm.CultureInfo.Version);
                    VersionNumber spVx = new VersionNumber(node.Attributes["version"]);

                    if (dsVx.IsCompatible(spVx))
                    {
                        // for utilities load etc, such a path has to be accepted:
                        if (m_dm.CultureInfo.Key.EndsWith(".ALF"))
                            return true;

                        Job pJob;
                        bool res = RSIFTA.Inst.CheckOutJob(m_dm.CultureInfo.Key, out pJob);
                        m_ECLNumber = pJob.Number.ToString();

                        if (!res)
                        {
                            // ECL problems again
                            DiagnosticsService.Instance.LogItem(new DiagnosticLogItem(pJob.GetErrorDescription(), DiagSeverity.Major, DiagAudience.Security));

                        }

                        return res;
                    }
                }
            }
            catch (Exception exc)
            {
                Trace.WriteLine("DASP_IsCultureAvailable Error: " + exc.Message, "internal");
            }

            return false;
        }
        
        private string GetDefaultPackagePath(CRegistryNode node)
        {
            // A missing defaultPath attribute falls back to "", so the result is the application
            // startup folder itself.
            return Path.Combine(Application.StartupPath, node.Attributes["defaultPath"] ?? "");
        }

        private string GetDefaultPackagePath()
        {
            // Looks the registry up by the current m_DocumentPackageID, so it must run after that
            // field is set; it returns null when no node exists.
            CRegistryNode node = m_RegistryService.SelectSingleNode("//package[@id='" + m_DocumentPackageID + "']");
            if (node != null)
            {
                return GetDefaultPackagePath(node);
            }

            return null;
        }

        /// <summary>
        /// Each raiser checks for subscribers before invoking and is virtual, so a subclass can add
        /// behaviour around the notification.
        /// </summary>
        protected virtual void OnChangeSavingState(StateEventArgs e)
        {
            if (ChangeSavingState != null)
            {
                ChangeSavingState(this, e);
            }
        }

        protected virtual void OnChangeDirtyState(StateEventArgs e)
        {
            if (ChangeDirtyState != null)
            {
                ChangeDirtyState(this, e);
            }
        }

        protected virtual void OnChangeObjectModifiedState(StateEventArgs e)
        {
            if (ChangeObjectModifiedState != null)
            {
                ChangeObjectModifiedState(this, e);
            }
        }

        /// <summary>
        /// Internal as well as virtual, so code elsewhere in the assembly can raise the edit-mode
        /// change.
        /// </summary>
        internal virtual void OnChangeDocumentEditModeState(StateEventArgs e)
        {
            if (ChangeDocumentEditModeState != null)
            {
                ChangeDocumentEditModeState(this, e);
            }
        }

        protected virtual void OnChangeDocumentLoadedState(StateEventArgs e)
        {
            if (ChangeDocumentLoadedState != null)
            {
                ChangeDocumentLoadedState(this, e);
            }
        }

        protected virtual void OnChangeDocumentOpenedState(StateEventArgs e)
        {
            if (ChangeDocumentOpenedState != null)
            {
                ChangeDocumentOpenedState(this, e);
            }
        }

        /// <summary>
        /// New and save notifications are never silent; open and close take their silent flag from
        /// the inverted statesNotification.
        /// </summary>
        protected virtual void OnBeforeNew()
        {
            if (PortStateChanged != null)
            {
                PortStateChanged(this, new PortStateEventArgs(PortState.NewDocument, true, false));
            }
        }

        protected virtual void OnBeforeOpen(bool silent)
        {
            if (PortStateChanged != null)
            {
                PortStateChanged(this, new PortStateEventArgs(PortState.OpenDocument, true, silent));
            }
        }

        protected virtual void OnBeforeClose(bool silent)
        {
            if (PortStateChanged != null)
            {
                PortStateChanged(this, new PortStateEventArgs(PortState.CloseDocument, true, silent));
            }
        }

        protected virtual void OnBeforeSave()
        {
            if (PortStateChanged != null)
            {
                PortStateChanged(this, new PortStateEventArgs(PortState.SaveDocument, true, false));
            }
        }

        protected virtual void OnAfterNew()
        {
            if (PortStateChanged != null)
            {
                PortStateChanged(this, new PortStateEventArgs(PortState.NewDocument, false, false));
            }
        }

        protected virtual void OnAfterOpen(bool silent)
        {
            if (PortStateChanged != null)
            {
                PortStateChanged(this, new PortStateEventArgs(PortState.OpenDocument, false, silent));
            }
        }

        protected virtual void OnAfterClose(bool silent)
        {
            if (PortStateChanged != null)
            {
                PortStateChanged(this, new PortStateEventArgs(PortState.CloseDocument, false, silent));
            }
        }

        protected virtual void OnAfterSave()
        {
            if (PortStateChanged != null)
            {
                PortStateChanged(this, new PortStateEventArgs(PortState.SaveDocument, false, false));
            }
        }

        #endregion Methods
    }

}
