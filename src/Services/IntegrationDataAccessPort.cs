namespace ELDENIA.ADK.UI.Services
{
    using System;
    using System.IO;
    using ComCtrlsNet;
    using ELDENIA.ADK.UI.BusinessClasses;
    using ELDENIA.ADK.UI.Diagnostics;
    using ELDENIA.ADK.UI.States;
    using System.Xml.Serialization;

    /// <summary>
    /// Data access port for Integration packages. Closing it also closes the loaded document port,
    /// and that package's states, mode definitions and services are unloaded together with its own.
    /// </summary>
    public class IntegrationDataAccessPort : DataAccessPort
    {
        protected bool m_updating;
        /// <summary>
        /// Package ID of the document port closed by BeforeCloseDocument. It is consumed and
        /// cleared at the end of AfterCloseDocument.
        /// </summary>
        private string m_ClosedDocumentPackageID;

        public IntegrationDataAccessPort() : base(PackageType.Integration)
        {
        }

        protected override void AfterNewDocument()
        {
            // Package states and services are loaded before the state notifications are raised,
            // and services are initialized only after them.
            m_StateService.LoadPackageStates(this.DocumentPackageID);
            m_Manager.LoadPackageServices(this.DocumentPackageID);
            this.m_DocumentEditMode = EditMode.ReadWrite;
            this.OnChangeDocumentLoadedState(new StateEventArgs(new DataAccess_DocumentLoaded(this.m_PackageType, this.DocumentPackageID, true)));
            this.OnChangeDocumentEditModeState(new StateEventArgs(new DataAccess_DocumentEditMode(this.m_PackageType, this.DocumentPackageID, this.m_DocumentEditMode)));
            this.OnChangeDocumentOpenedState(new StateEventArgs(new DataAccess_DocumentOpened(true)));
            m_Manager.InitializePackageServices(this.DocumentPackageID);
            DiagnosticLogItem item = new DiagnosticLogItem("New \"" + base.DocumentFullName + "\" document was created", DiagSeverity.Data, DiagAudience.Auto | DiagAudience.Developer | DiagAudience.Support);
            DiagnosticsService.Instance.LogItem(item);
        }

        protected override bool BeforeCloseDocument(bool statesNotification)
        {
            if (!base.BeforeCloseDocument(statesNotification))
            {
                return false;
            }
            // Cleared first so that an ID left over from an earlier close is never unloaded again.
            m_ClosedDocumentPackageID = null;
            if (CDataAccessServiceProvider.Instance.DocumentPort.IsLoaded)
            {
                m_ClosedDocumentPackageID = CDataAccessServiceProvider.Instance.DocumentPort.DocumentPackageID;
                // If the document port refuses to close, this close is cancelled as well.
                if (!CDataAccessServiceProvider.Instance.DocumentPort.CloseDocument(false))
                {
                    return false;
                }
            }
            return true;
        }

        protected override void AfterCloseDocument(string closedPackageID, string documentPath, bool statesNotification)
        {
            // With a null path the loaded, edit-mode and dirty notifications are skipped, but
            // states and services are still unloaded.
            if (documentPath != null)
            {
                this.OnChangeDocumentLoadedState(new StateEventArgs(new DataAccess_DocumentLoaded(this.m_PackageType, closedPackageID, false)));
                this.m_DocumentEditMode = EditMode.Undefined;
                this.OnChangeDocumentEditModeState(new StateEventArgs(new DataAccess_DocumentEditMode(this.m_PackageType, closedPackageID, this.m_DocumentEditMode)));
                StateBoolean state = (StateBoolean) this.m_StateService.GetState(typeof(DataAccess_Dirty));
                // The dirty reset is raised only when the state is currently true, so no redundant
                // change notification is sent.
                if ((state != null) && state.Value)
                {
                    this.OnChangeDirtyState(new StateEventArgs(new DataAccess_Dirty(false)));
                }
            }
            DiagnosticLogItem item = new DiagnosticLogItem("Document \"" + documentPath + "\" was closed", DiagSeverity.Informational, DiagAudience.Auto | DiagAudience.Developer | DiagAudience.Support);
            DiagnosticsService.Instance.LogItem(item);
            // This package is unloaded first, then the companion document package, in the order
            // states, mode definitions, services.
            m_StateService.UnloadPackageStates(closedPackageID);
            if (m_ClosedDocumentPackageID != null)
            {
                m_StateService.UnloadPackageStates(m_ClosedDocumentPackageID);
            }
            if (m_ClosedDocumentPackageID != null)
            {
                m_ModeService.UnloadModeDefinitions(m_ClosedDocumentPackageID);
            }
            m_Manager.UnloadPackageServices(closedPackageID);
            if (m_ClosedDocumentPackageID != null)
            {
                m_Manager.UnloadPackageServices(m_ClosedDocumentPackageID);
                m_ClosedDocumentPackageID = null;
            }
        }

        public IntegrationManagementBase IntegrationManagement
        {
            get
            {
                return (base.DocumentManagement as IntegrationManagementBase);
            }
        }

        public bool IsUpdating
        {
            get
            {
                return m_updating;
            }
        }

        public void ReloadData()
        {
            // Reuses the End branch, which unsubscribes and reloads the document root if one is
            // loaded. Removing a handler that was never attached does nothing.
            im_Update(null, ManagementUpdate.End);
        }

        public virtual void BeginUpdate()
        {
            // m_updating turns true only when the management raises Begin through im_Update, not
            // when this method is called.
            if (!m_updating)
            {
                IntegrationManagement.Update += new ManagementUpdateEventHandler(this.im_Update);
                try
                {
                    IntegrationManagement.BeginUpdate(IntegrationManagement.LoadDocument(m_DocumentPath, null, true), m_DocumentPath);
                }
                catch
                {
                    // no update started, so none will end it
                    IntegrationManagement.Update -= new ManagementUpdateEventHandler(this.im_Update);
                    // Rethrown unchanged once the handler has been detached.
                    throw;
                }
            }
            else
                throw new Exception("BeginUpdate method failed. Integration object model update process already started.");
        }

        public virtual void CancelUpdate()
        {
            // Does nothing when no update is running.
            if (m_updating)
                IntegrationManagement.CancelUpdate();
        }

        public virtual void EndUpdate()
        {
            if (m_updating)
                IntegrationManagement.EndUpdate();
        }

        private void im_Update(object sender, ManagementUpdate update)
        {
            switch (update)
            {
                case ManagementUpdate.Begin:
                    m_updating = true;
                    break;
                case ManagementUpdate.Cancel:
                    // Both Cancel and End detach the handler, so each BeginUpdate attaches it
                    // exactly once.
                    IntegrationManagement.Update -= new ManagementUpdateEventHandler(this.im_Update);
                    m_updating = false;
                    break;
                case ManagementUpdate.End:
                    IntegrationManagement.Update -= new ManagementUpdateEventHandler(this.im_Update);
                    m_updating = false;
                    // The root is rebuilt only if one was loaded before. The old underlying data
                    // is disposed before it is replaced.
                    if (m_DocumentRoot != null)
                    {
                        IDisposable disposable = m_DocumentRoot.UnderlyingData as IDisposable;
                        if (disposable != null)
                        {
                            disposable.Dispose();
                        }
                        m_DocumentRoot = IntegrationManagement.LoadDocument(m_DocumentPath, null, false);
                    }
                    break;
            }
        }

        protected override EditMode GetDefaultDocumentAccessMode(FileInfo document)
        {
            return EditMode.ReadOnly;
        }

        protected override void AfterOpenDocument(bool statesNotification)
        {
            m_StateService.LoadPackageStates(this.DocumentPackageID);
            this.m_Manager.LoadPackageServices(this.DocumentPackageID);
            // Calls the base rule directly, so the ReadOnly override in this class does not decide
            // the edit mode here.
            this.m_DocumentEditMode = base.GetDefaultDocumentAccessMode(new FileInfo(this.m_DocumentPath));
            if (statesNotification)
            {
                this.OnChangeDocumentEditModeState(new StateEventArgs(new DataAccess_DocumentEditMode(this.m_PackageType, this.DocumentPackageID, this.m_DocumentEditMode)));
                this.OnChangeDocumentLoadedState(new StateEventArgs(new DataAccess_DocumentLoaded(this.m_PackageType, this.DocumentPackageID, true)));
                this.OnChangeDocumentOpenedState(new StateEventArgs(new DataAccess_DocumentOpened(true)));
            }
            this.m_Manager.InitializePackageServices(this.DocumentPackageID);
            DiagnosticLogItem item = new DiagnosticLogItem("Document \"" + base.DocumentFullName + "\" was opened", DiagSeverity.Informational, DiagAudience.Auto | DiagAudience.Developer | DiagAudience.Support);
            DiagnosticsService.Instance.LogItem(item);
        }

        internal bool LoadDocumentInternal(FileInfo openDocument, bool indicateProgress)
        {
            bool loaded = false;
            try
            {
                // Load failures are reported and returned as false instead of being thrown.
                loaded = base.LoadDocumentData(openDocument, null, indicateProgress);
            }
            catch (Exception exception)
            {
                CReports.ReportError(exception);
            }
            return loaded;
        }
    }
}
