/*
 * Keeps the window and editor layouts of open packages, and saves or restores them as workspace
 * macros. It reacts to data-access state changes: opening a package loads a workspace, closing one
 * saves it, and saving a document stores its data-state layouts in the document memo. Persist
 * subscribers fill the shared Layouts collection before any macro is built, and Restore
 * subscribers read it after a load. A clone taken at load time supplies layouts whose remember
 * option is off. Workspace files sit beside the document, in the user data folder keyed by package
 * IDs, or in a public .wsm file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;

using ELDENIA.ADK.UI;
using ELDENIA.ADK.UI.Commands;
using ELDENIA.ADK.UI.Editors;
using ELDENIA.ADK.UI.Layouts;
using ELDENIA.ADK.UI.Macros;
using ELDENIA.ADK.UI.Registration;
using ELDENIA.ADK.UI.States;
using ELDENIA.ADK.UI.Workspace;
using ELDENIA.ADK.UI.Services;

using ELDENIA.ADK.UI.Dialogs;

using ELDENIA.DataStore;

namespace ELDENIA.ADK.UI.Services
{
    /// <summary>
    /// Started before the main form, after the registry, data-access, state and user-preference
    /// services, whose Instance properties the constructor reads.
    /// </summary>
    [ServiceProvider(ServiceStartup.BeforeMain,
        "CRegistryServiceProvider", "CDataAccessServiceProvider", "CStateServiceProvider", "CUserPreferencesService")]
    public class WorkspaceServiceProvider : IDisposable
    {
        /// <summary>
        /// An OptionItemsGroupUpdated event carrying exactly this group name resets the save and
        /// remember flags.
        /// </summary>
        private static string _WorkspaceOptionGroup = "Environment/Workspace";
        private static string _WorkspaceFilter = "Workspace files (*.wsm)|*.wsm";
        private static string _DispNameSave = "Save Workspace as ...";
        private static string _DispNameLoad = "Load Workspace ...";
        /// <summary>
        /// Suffix of the per-user file; GetWorkspaceFileNamePerUser puts the joined package IDs in
        /// front of it.
        /// </summary>
        private const string _UserWorkspaceFileName = "UserWorkspaceData.xml";

        private CRegistryServiceProvider m_rsp;
        private CDataAccessServiceProvider m_dasp;
        private CStateServiceProvider m_ssp;
        private CUserPreferencesService m_ups;

        private string m_UserWorkspaceFolder;
        private string m_currentLoadDir;
        private LayoutsCollection m_layouts;
        /// <summary>
        /// Snapshot of Layouts taken right after each load. CreatePrivateWorkspace falls back to it
        /// for layout types whose remember flag is off, so their loaded state is written back
        /// unchanged.
        /// </summary>
        private LayoutsCollection m_layoutClone;

        private FileDialogEx m_LoadDialog;
        private FileDialogEx m_SaveDialog;
        /// <summary>
        /// Switch the per-user file save and the per-document .user file saves on or off.
        /// </summary>
        private bool m_UPSavePerUser, m_UPSavePerDoc;
        /// <summary>
        /// Remember flags for editor, tool-window and data-state layouts, in that order.
        /// </summary>
        private bool m_UPRemEW, m_UPRemTW, m_UPRemExplorer;

        private Form m_framework;
        private Command m_wsm;

        /// <summary>
        /// Taken from the ports on a DocumentOpened notification and cleared on unload;
        /// Parent_Closed uses them to decide whether a final save is still due.
        /// </summary>
        private bool m_IntegrationOpened, m_DocumentOpened;

        /// <summary>
        /// Forwards every DataAccess_DocumentOpened change to the registered instance and always
        /// lets the rule chain continue.
        /// </summary>
        [StateRule("DataAccess_DocumentOpened", 10)]
        private class DocumentOpenedStateRule : StateRuleBase
        {
            public DocumentOpenedStateRule(string packageId, int priority)
                : base(packageId, priority)
            {
            }

            public override RuleResult Apply(ref StateBase newState)
            {
                Instance.DocumentOpenStateChangeHandler(newState);
                return RuleResult.Continue;
            }
        }

        /// <summary>
        /// Post rule. It calls the handler with postRule true, which is the branch that reloads a
        /// workspace after a document unloads.
        /// </summary>
        [StatePostRule("DataAccess_DocumentLoaded", 999999)]
        private class DocumentLoadedStatePostRule : StateRuleBase
        {
            public DocumentLoadedStatePostRule(string packageId, int priority)
                : base(packageId, priority)
            {
            }

            public override RuleResult Apply(ref StateBase newState)
            {
                DataAccess_DocumentLoaded notification = newState as DataAccess_DocumentLoaded;

                // The following rule is only applicable if the application is
                // opening a physical file.
                if (notification.PackageID != null)
                {
                    Instance.DocumentLoadedStateChangeHandler(true, newState);
                }
                return RuleResult.Continue;
            }
        }

        /// <summary>
        /// Pre rule counterpart. It passes postRule false, which is the branch that saves the
        /// integration workspace before a document loads.
        /// </summary>
        [StateRule("DataAccess_DocumentLoaded", -999999)]
        private class DocumentLoadedStateRule : StateRuleBase
        {
            public DocumentLoadedStateRule(string packageId, int priority)
                : base(packageId, priority)
            {
            }

            public override RuleResult Apply(ref StateBase newState)
            {
                DataAccess_DocumentLoaded notification = newState as DataAccess_DocumentLoaded;

                // The following rule is only applicable if the application is
                // opening a physical file.
                if (notification.PackageID != null)
                {
                    Instance.DocumentLoadedStateChangeHandler(false, newState);
                }
                return RuleResult.Continue;
            }
        }

        /// <summary>
        /// Raised after a workspace load so subscribers can apply Layouts to their windows.
        /// </summary>
        public event EventHandler Restore;

        /// <summary>
        /// Raised before a workspace macro is built so subscribers can write their current layouts
        /// into Layouts.
        /// </summary>
        public event EventHandler Persist;

        /// <summary>
        /// Templates are copied before any load can look for them. The option handler is called
        /// once directly so the flags hold values before any notification arrives. The parent
        /// form's Load event handles a command-line workspace and its Closed event triggers the
        /// final save.
        /// </summary>
        public WorkspaceServiceProvider()
        {
            m_dasp = CDataAccessServiceProvider.Instance;
            m_ssp = CStateServiceProvider.Instance;
            m_ups = CUserPreferencesService.Instance;
            m_rsp = CRegistryServiceProvider.Instance;

            m_layouts = new LayoutsCollection();

            m_LoadDialog = OpenFileDialogEx.GetInstance("WorkspaceLoadDialog");
            m_LoadDialog.Filter = _WorkspaceFilter;
            m_LoadDialog.Title = _DispNameLoad;
            m_LoadDialog.InitialDirectoryUserPreferencesKey = "Environment/Settings/DefaultDocumentsLocation";

            m_SaveDialog = SaveFileDialogEx.GetInstance("WorkspaceSaveDialog");
            m_SaveDialog.Filter = _WorkspaceFilter;
            m_SaveDialog.Title = _DispNameSave;
            m_SaveDialog.InitialDirectoryUserPreferencesKey = "Environment/Settings/DefaultDocumentsLocation";

            m_UserWorkspaceFolder = ADKSetup.ApplicationDataFolder;

            m_wsm = ApplicationCommands.Instance.Commands.GetCommandByType(typeof(Commands.Workspace));

            InitializeUserWorkspaces(m_UserWorkspaceFolder, false);

            m_ssp.SubscribeState(new StateChangeHandler(m_ssp_DataAccess_Saving),
                typeof(DataAccess_Saving));

            m_ups_OptionItemsGroupUpdated(null, new OptionItemsGroupUpdatedArguments(_WorkspaceOptionGroup));
            m_ups.OptionItemsGroupUpdated += new OptionItemsGroupUpdatedHandler(m_ups_OptionItemsGroupUpdated);

            m_framework = CServiceManager.Instance.Parent;
            m_framework.Load += new EventHandler(Parent_Load);
            m_framework.Closed += new EventHandler(Parent_Closed);
        }

        /// <summary>
        /// Detaches what the constructor attached; each new delegate compares equal to the
        /// subscribed one because it wraps the same instance method.
        /// </summary>
        public void Dispose()
        {
            m_ssp.UnsubscribeState(new StateChangeHandler(m_ssp_DataAccess_Saving),
                typeof(DataAccess_Saving));

            m_ups.OptionItemsGroupUpdated -= new OptionItemsGroupUpdatedHandler(m_ups_OptionItemsGroupUpdated);

            m_framework.Load -= new EventHandler(Parent_Load);
            m_framework.Closed -= new EventHandler(Parent_Closed);

            m_framework = null;
            m_dasp = null;
            m_ups = null;
        }

        /// <summary>
        /// Looks up the registered service; the as cast gives null if the entry is not of this
        /// type.
        /// </summary>
        public static WorkspaceServiceProvider Instance
        {
            get
            {
                return CServiceManager.Instance.Services[typeof(WorkspaceServiceProvider)] as WorkspaceServiceProvider;
            }
        }

        /* Ensures that all registered user workspace templates
         * are in place */
        protected void InitializeUserWorkspaces(string userWorkspaceFolder, bool overwriteExisting)
        {
            // Each registry node supplies the target file name, the assembly and the resource ID.
            // The resource is read as UTF-8 text and written out whole, only when
            // overwriteExisting is set or the file is missing.
            foreach (CRegistryNode node in m_rsp.SelectNodes("//workspaceTemplate"))
            {
                string tplRes = Path.Combine(userWorkspaceFolder, node.Attributes["name"]);

                if (overwriteExisting || !File.Exists(tplRes))
                {
                    Assembly assembly = ReflectionHelper.ProbeAssembly(node.Attributes["assembly"]);
                    using (Stream resource = ResourceHelper.GetManifestResourceStream(assembly,
                        node.Attributes["resourceID"]))
                    using (StreamReader tplReader = new StreamReader(resource, Encoding.UTF8))
                    using (FileStream tplStream = new FileStream(tplRes, FileMode.Create, FileAccess.Write))
                    using (StreamWriter tplWriter = new StreamWriter(tplStream, Encoding.UTF8))
                    {
                        tplWriter.Write(tplReader.ReadToEnd());
                    }
                }
            }
        }

        /* Functions for the workspace interface */
        public LayoutsCollection Layouts
        {
            get
            {
                return m_layouts;
            }
        }
        
        public string CurrentWorkspaceDirectory
        {
            get
            {
                return m_currentLoadDir;
            }
        }

        /* Gets a layout, adding a new one to the workspace if it does not exist */
        public Layout GetLayout(string id)
        {
            // The indexer gives null for an unknown id, so a miss creates and registers an empty
            // layout that later Persist and Restore calls then share.
            Layout l = Layouts[id];
            if (l == null)
            {
                l = new Layout(id);
                this.Layouts.Add(l);
            }
            return l;
        }

        public void RestoreLayout(string layoutId, IEnumerable<ControlLayout> controls)
        {
            this.Layouts.RestoreLayout(layoutId, controls);
        }

        /// <summary>
        /// The three Persist methods differ only in the LayoutType tag, which
        /// CreatePrivateWorkspace uses to choose the remember flag.
        /// </summary>
        public Layout PersistEditorLayout(string layoutId, IEnumerable<ControlLayout> controls)
        {
            return this.Layouts.PersistLayout(layoutId, LayoutType.Editor, controls);
        }

        public Layout PersistToolWindowLayout(string layoutId, IEnumerable<ControlLayout> controls)
        {
            return this.Layouts.PersistLayout(layoutId, LayoutType.ToolWindow, controls);
        }

        public Layout PersistDataStateLayout(string layoutId, IEnumerable<ControlLayout> controls)
        {
            return this.Layouts.PersistLayout(layoutId, LayoutType.DataState, controls);
        }

        /* Gets the names for the available workspaces */
        protected string GetIntegrationWorkspaceFileName(bool check)
        {
            // With check set, the integration file is offered only while no document is loaded, so
            // a loaded document's own .user file wins. The result is the integration's full name
            // with .user appended.
            if (!check || !m_dasp.DocumentPort.IsLoaded)
            {
                string iwf = m_dasp.IntegrationPort.DocumentFullName;
                if (iwf != null)
                    return iwf + ".user";
            }
            return null;
        }

        public string GetIntegrationWorkspaceFileName()
        {
            return GetIntegrationWorkspaceFileName(true);
        }

        public string GetDocumentWorkspaceFileName()
        {
            // The per-document workspace sits next to the document, named as its full name plus
            // .user; it is null when the document has no name.
            string dwf = m_dasp.DocumentPort.DocumentFullName;
            if (dwf != null)
                return dwf + ".user";
            return null;
        }

        protected string GetWorkspaceFileNamePerUser(bool acceptIDAP, bool acceptDDAP)
        {
            // Starts as null so the result stays null when neither accepted port is loaded. C#
            // concatenation treats null as empty, so integration ID A plus document ID B gives
            // ABUserWorkspaceData.xml in the user data folder.
            string combinedPackageIDs = null;
            if (acceptIDAP && m_dasp.IntegrationPort.IsLoaded)
                combinedPackageIDs += m_dasp.IntegrationPort.DocumentPackageID;
            if (acceptDDAP && m_dasp.DocumentPort.IsLoaded)
                combinedPackageIDs += m_dasp.DocumentPort.DocumentPackageID;

            if (combinedPackageIDs != null)
                return Path.Combine(m_UserWorkspaceFolder, combinedPackageIDs + _UserWorkspaceFileName);

            return null;
        }

        public string GetWorkspaceFileNamePerUser()
        {
            return GetWorkspaceFileNamePerUser(true, true);
        }

        public void ResetWorkspaces()
        {
            // Deletes the document's .user file if it exists, ignoring any failure, then rewrites
            // every template and reloads, so the reload no longer finds that file.
            if (CDataAccessServiceProvider.Instance.DocumentPort.IsLoaded)
            {
                try
                {
                    FileInfo documentWorkspace = new FileInfo(GetDocumentWorkspaceFileName());
                    if (documentWorkspace.Exists)
                        documentWorkspace.Delete();
                }
                catch
                {
                }
            }

            InitializeUserWorkspaces(m_UserWorkspaceFolder, true);
            _ForceWorkspaceLoad();
        }

        /* Common methods */
        private string GeneratePublicWorkspaceFileName()
        {
            // Builds the suggested file name from the loaded ports' names without extensions. For
            // example, integration Plant.int and document Line1.doc give Plant Line1
            // Workspace.wsm. The space is added only when both parts are present.
            string fileName = "";

            if (m_dasp.IntegrationPort.IsLoaded)
                fileName += Path.GetFileNameWithoutExtension(m_dasp.IntegrationPort.DocumentName);
            if (fileName != "" && m_dasp.DocumentPort.IsLoaded)
                fileName += " ";
            if (m_dasp.DocumentPort.IsLoaded)
                fileName += Path.GetFileNameWithoutExtension(m_dasp.DocumentPort.DocumentName);

            fileName += " Workspace.wsm";
            return fileName;
        }

        public void MenuHandlerSaveWorkspace(object sender, EventArgs e)
        {
            try
            {
                // CreatePublicWorkspace throws when no document is loaded; the catch turns that
                // and any dialog or write failure into an error report.
                m_SaveDialog.InitialDirectory = Path.GetDirectoryName(m_dasp.DocumentPort.DocumentFullName);
                m_SaveDialog.FileName = GeneratePublicWorkspaceFileName();

                if (m_SaveDialog.ShowDialog() == DialogResult.OK)
                {
                    MacroCommand publicWorkspace = CreatePublicWorkspace();
                    if (publicWorkspace != null)
                    {
                        SaveMacro(m_SaveDialog.FileName, publicWorkspace);
                    }
                }
            }
            catch (Exception x)
            {
                CReports.ReportError(x);
            }
        }

        public void MenuHandlerLoadWorkspace(object sender, EventArgs e)
        {
            try
            {
                if (m_LoadDialog.ShowDialog() == DialogResult.OK)
                {
                    LoadPublicWorkspace(m_LoadDialog.FileName);
                }
            }
            catch (Exception x)
            {
                CReports.ReportError(x);
            }
        }

        /* Workspace creation tools */
        protected MacroCommand CreatePrivateWorkspace(bool perDocument)
        {
            // Persist runs first so Layouts holds the current window state before it is filtered.
            OnPersist();

            MacroCommand privateWorkspace = new MacroCommandMacro(); 
            MacroCommand affectedWorkspace = privateWorkspace;
            // A per-document file wraps its layouts in a current-user check. The false branch
            // loads that user's own workspace instead, so one user's layout is not applied for
            // another.
            if (perDocument)
            {
                MacroCommandCheck userCheck = new MacroCommandCheck() /* if (id == currentUser) */;

                userCheck.AddConditionSection(MacroCommandCurrentUser.Create());

                MacroCommandTrueSection trueSection = new MacroCommandTrueSection();
                userCheck.Commands.Add(trueSection);

                userCheck.AddFalseSection(MacroCommandLoadCurrentUserWorkspace.Create());

                privateWorkspace.Commands.Add(userCheck);
                affectedWorkspace = trueSection;
            }

            // For editor and tool-window layouts, and for data-state layouts in per-document files
            // only: with the remember flag on, the live layout is written. Otherwise the load-time
            // snapshot with the same id is written if one exists, and if not, nothing is written.
            foreach (Layout currentLayout in Layouts)
            {
                if (currentLayout.LayoutType == LayoutType.Editor)
                {
                    if (m_UPRemEW)
                        affectedWorkspace.Commands.Add(MacroCommandLayout.Create(currentLayout));
                    else if (m_layoutClone != null && m_layoutClone.Contains(currentLayout.Id))
                        affectedWorkspace.Commands.Add(MacroCommandLayout.Create(m_layoutClone[currentLayout.Id]));
                }
                else if (currentLayout.LayoutType == LayoutType.ToolWindow)
                {
                    if (m_UPRemTW)
                        affectedWorkspace.Commands.Add(MacroCommandLayout.Create(currentLayout));
                    else if (m_layoutClone != null && m_layoutClone.Contains(currentLayout.Id))
                        affectedWorkspace.Commands.Add(MacroCommandLayout.Create(m_layoutClone[currentLayout.Id]));
                }
                else if (currentLayout.LayoutType == LayoutType.DataState)
                {
                    if (perDocument)
                    {
                        if (m_UPRemExplorer)
                            affectedWorkspace.Commands.Add(MacroCommandLayout.Create(currentLayout));
                        else if (m_layoutClone != null && m_layoutClone.Contains(currentLayout.Id))
                            affectedWorkspace.Commands.Add(MacroCommandLayout.Create(m_layoutClone[currentLayout.Id]));
                    }
                }
            }
            return privateWorkspace;
        }

        /// <summary>
        /// Creates a macro of the data state layouts
        /// </summary>
        /// <returns>Returns a macro with layouts of the DataState type</returns>
        public MacroCommand CreateDataStateMacro()
        {
            OnPersist();

            // Holds only DataState layouts; OnDocumentSaving stores this macro's XML in the
            // document memo, which _ForceWorkspaceLoad later runs as a script.
            MacroCommandMacro macro = new MacroCommandMacro();
            foreach (Layout currentLayout in Layouts)
            {
                if (currentLayout.LayoutType == LayoutType.DataState)
                    macro.Commands.Add(MacroCommandLayout.Create(currentLayout));
            }
            return macro;
        }

        public MacroCommand CreatePublicWorkspace()
        {
            string documentName = null;

            // Having no loaded document is an error here; the save menu handler reports it.
            if (m_dasp.DocumentPort.IsLoaded)
            {
                documentName = m_dasp.DocumentPort.DocumentFullName;
            }
            else
            {
                throw new Exception("Workspace cannot be created if no document is loaded!");
            }

            if (documentName == null)
                return null;

            MacroCommandMacro publicWorkspace = new MacroCommandMacro();

            // Macro shape: if the document opens and the run-time mode matches the current one,
            // reopen each editor window and apply every layout. If the document fails to open,
            // show a message.
            MacroCommandCheck documentCheck = new MacroCommandCheck();
            documentCheck.AddConditionSection(MacroCommandDocument.Create(documentName));
            publicWorkspace.Commands.Add(documentCheck);
            documentCheck.AddFalseSection(MacroCommandMessage.Create("Document was not loaded due to problems while opening. Workspace cannot be restored."));

            MacroCommandCheck modeCheck = new MacroCommandCheck();
            documentCheck.AddTrueSection(modeCheck);
            modeCheck.AddConditionSection(MacroCommandRunTimeMode.Create(ModeServiceProvider.Instance.CurrentMode));

            MacroCommandTrueSection workspaceTrue = new MacroCommandTrueSection();
            modeCheck.Commands.Add(workspaceTrue);
            
            foreach (EditorWindow window in EditorWindowsServiceProvider.Instance.EditorWindows)
            {
                workspaceTrue.Commands.Add(MacroCommandWindow.Create(window));
            }

            // Persist runs after the windows are recorded and before the layouts are read, so the
            // stored layouts match the current window state.
            OnPersist();
            foreach (Layout cLayout in this.Layouts)
            {
                workspaceTrue.Commands.Add(MacroCommandLayout.Create(cLayout));
            }

            return publicWorkspace;
        }

        /* Saves a workspace to a file */
        public void SaveMacro(String workspaceFile, MacroCommand macro)
        {
            // Replaces the target file's content with the macro's XML text.
            using (StreamWriter outStream = new StreamWriter(workspaceFile))
                outStream.Write(macro.ToXml());
        }

        /* Loads a workspace from an arbitrary file. 
         * Sets m_currentLoadDir */
        public MacroCommandMacro LoadMacro(String workspaceFile)
        {
            // Set before reading, so it changes even when the file fails to parse.
            m_currentLoadDir = Path.GetDirectoryName(workspaceFile);
            StreamReader inStream = new StreamReader(workspaceFile);
            MacroCommandMacro commandList = null;

            try
            {
                commandList = MacroCommandMacro.FromMacroScript(inStream.ReadToEnd());
            }
            finally
            {
                inStream.Close();
            }

            return commandList;
        }

        /* Load edit windows and layouts from the workspace file */
        public void LoadPublicWorkspace(String workspaceFile)
        {
            // LoadWorkspace reports its own errors, so Restore is raised whether or not the load
            // succeeded.
            LoadWorkspace(workspaceFile);
            OnRestore();
        }

        /* Load up the workspace for the current document */
        public void LoadWorkspacePerUser()
        {
            // Clearing first means a missing per-user file leaves an empty set, and the clone
            // taken after the load becomes the fallback baseline.
            Layouts.Clear();

            String workspaceFile = GetWorkspaceFileNamePerUser();

            if (workspaceFile != null && File.Exists(workspaceFile))
                LoadWorkspace(workspaceFile);

            m_layoutClone = Layouts.Clone() as LayoutsCollection;
            OnRestore();
        }

        protected void LoadWorkspace(string workspaceFile)
        {
            try
            {
                // Any read, parse or execution failure is reported as a corrupted workspace file
                // instead of propagating to the caller.
                MacroCommandMacro macro = LoadMacro(workspaceFile);
                macro.Execute();
            }
            catch (Exception x)
            {
                CReports.UniReport("Workspace file corrupted.", x.ToString());
            }
        }

        protected void LoadScript(string script)
        {
            // Any failure while parsing or running the memo script is swallowed with no report.
            try
            {
                MacroCommandMacro macro = MacroCommandMacro.FromMacroScript(script);
                macro.Execute();
            }
            catch
            {
            }
        }

        protected void _ForceWorkspaceLoad()
        {
            /* Get the file names of the available workspaces */
            string iwf = GetIntegrationWorkspaceFileName();
            string dwf = GetDocumentWorkspaceFileName();
            string uwf = GetWorkspaceFileNamePerUser();

            Layouts.Clear();

            // With per-document saving on, the document's .user file is tried first, then the
            // integration's, which is offered only while no document is loaded. Otherwise the
            // per-user file is loaded, then the document memo's data-state script is run after it.
            if (m_UPSavePerDoc && dwf != null && File.Exists(dwf))
                LoadWorkspace(dwf);
            else if (m_UPSavePerDoc && iwf != null && File.Exists(iwf))
                LoadWorkspace(iwf);
            else
            {
                if (uwf != null && File.Exists(uwf))
                    LoadWorkspace(uwf);
                if (m_dasp.DocumentPort.IsLoaded)
                {
                    string documentMemo = m_dasp.DocumentPort.DocumentRoot.DocumentMemo;
                    LoadScript(documentMemo);
                }
            }

            // This clone is the baseline used for layout types whose remember flag is off.
            m_layoutClone = Layouts.Clone() as LayoutsCollection;
            OnRestore();
        }

        /* Workspace load / save */
        protected void PerDocumentWorkspaceSave(string dwf)
        {
            // Does nothing when there is no path or per-document saving is off; it serves both the
            // document and the integration .user files.
            if (dwf == null || !m_UPSavePerDoc)
                return;

            SaveMacro(dwf, CreatePrivateWorkspace(true));
        }

        protected void PerUserWorkspaceSave(string uwf)
        {
            if (uwf == null || !m_UPSavePerUser)
                return;

            SaveMacro(uwf, CreatePrivateWorkspace(false));
        }

        /// <summary>
        /// Writes the document, integration and per-user workspaces in that order, then clears
        /// Layouts so the next load starts empty.
        /// </summary>
        protected void ForceWorkspaceSave(string iwf, string dwf, string uwf)
        {
            PerDocumentWorkspaceSave(dwf);
            PerDocumentWorkspaceSave(iwf);
            PerUserWorkspaceSave(uwf);
            Layouts.Clear();
        }

        protected void _ForceWorkspaceSave()
        {
            /* Get the file names of the available workspaces */
            string iwf = GetIntegrationWorkspaceFileName();
            string dwf = GetDocumentWorkspaceFileName();
            string uwf = GetWorkspaceFileNamePerUser();

            ForceWorkspaceSave(iwf, dwf, uwf);
        }

        /* Document and presentation load notifications */
        private void DocumentOpenStateChangeHandler(StateBase state)
        {
            // Records which ports are open, then loads or saves a workspace when at least one port
            // is loaded; the notification's Value chooses load or save.
            DataAccess_DocumentOpened documentOpened = state as DataAccess_DocumentOpened;
            if (documentOpened != null)
            {
                m_IntegrationOpened = m_dasp.IntegrationPort.IsLoaded;
                m_DocumentOpened = m_dasp.DocumentPort.IsLoaded;

                if (m_dasp.IntegrationPort.IsLoaded || m_dasp.DocumentPort.IsLoaded)
                    OnDocumentOpenedChanged(documentOpened.Value);
            }
        }

        protected void OnDocumentSaving()
        {
            if (m_dasp.DocumentPort.IsLoaded)
            {
                // Stores the data-state layouts inside the document itself, so they travel with
                // it.
                m_dasp.DocumentPort.DocumentRoot.DocumentMemo = CreateDataStateMacro().ToXml();
            }
        }

        protected void OnDocumentOpenedChanged(Boolean opened)
        {
            try
            {
                if (opened)
                    _ForceWorkspaceLoad();
                else
                    _ForceWorkspaceSave();
            }
            catch (Exception x)
            {
                CReports.ReportError(x);
            }
        }

        private void DocumentLoadedStateChangeHandler(Boolean postRule, StateBase state)
        {
            DataAccess_DocumentLoaded documentLoaded = state as DataAccess_DocumentLoaded;
            if (documentLoaded != null)
            {
                // The loaded-change handling runs before the flags change. On an unload, a
                // document unload clears only its own flag, an integration unload clears both, and
                // any other package type changes nothing.
                OnDocumentLoadedChanged(postRule, documentLoaded);

                if (!documentLoaded.Value)
                {
                    switch (documentLoaded.PackageType)
                    {
                        case PackageType.Document:
                            m_DocumentOpened = false;
                            break;
                        case PackageType.Integration:
                            m_IntegrationOpened = m_DocumentOpened = false;
                            break;
                        default:
                            return;
                    }
                }
            }
        }

        protected void OnDocumentLoadedChanged(Boolean postRule, DataAccess_DocumentLoaded dadl)
        {
            try
            {
                // Pre rule for a load: when a document loads while an opened integration is
                // loaded, the integration's workspace is saved first and Layouts is cleared. The
                // integration file name skips the document check, and the per-user name uses only
                // the integration ID.
                if (!postRule && dadl.Value)
                {
				    if (m_dasp.IntegrationPort.IsLoaded &&
                        m_IntegrationOpened &&
                        dadl.PackageType == PackageType.Document)
                        {
                            ForceWorkspaceSave(GetIntegrationWorkspaceFileName(false), null,
                                GetWorkspaceFileNamePerUser(true, false));
                        }
                }
                else if (postRule && !dadl.Value)
                {
				    // Post rule for an unload: once the document is gone and the integration
				    // remains, the load picks files again and now finds the integration's.
				    if (dadl.PackageType == PackageType.Document && m_dasp.IntegrationPort.IsLoaded)
						_ForceWorkspaceLoad();
                }
            }
            catch (Exception x)
            {
                CReports.ReportError(x);
            }
        }

        /* Parent events */
        void Parent_Load(object sender, EventArgs e)
        {
            // Acts only when the Workspace command has a specified first parameter, which is taken
            // as the workspace file path.
            if (m_wsm.IsEmpty || m_wsm.Params.Count <= 0 || !m_wsm.Params[0].IsSpecified)
                return;


            String workspaceFile = m_wsm.Params[0].ParameterValue;

            if (File.Exists(workspaceFile))
                LoadPublicWorkspace(workspaceFile);
            else
                CReports.UniReport("Workspace file \"" + workspaceFile + "\" does not exist.");
        }

        void Parent_Closed(object sender, EventArgs e)
        {
            // Saves on exit only if some package is still marked open.
            if (m_DocumentOpened || m_IntegrationOpened)
                OnDocumentOpenedChanged(false);
        }

        /* User preference notifications */
        void m_ssp_DataAccess_Saving(StateBase state)
        {
            // Only a Saving state whose Value is true writes the memo.
            if (state is DataAccess_Saving && ((DataAccess_Saving)state).Value)
                OnDocumentSaving();
        }

        void m_ups_OptionItemsGroupUpdated(object sender, OptionItemsGroupUpdatedArguments args)
        {
            if (args.OptionItemsGroup == _WorkspaceOptionGroup)
            {
                try
                {
                    // Whenever this group updates, the flags get fixed values: per-user saving on,
                    // per-document saving off, and all three remember flags on.
                    m_UPSavePerUser = true;
                    m_UPSavePerDoc = false;

                    m_UPRemEW = true;
                    m_UPRemTW = true;
                    m_UPRemExplorer = true;
                }
                catch (Exception x)
                {
                    CReports.ReportError(x);
                }
            }
        }

        protected virtual void OnRestore()
        {
            if (Restore != null)
                Restore(this, EventArgs.Empty);
        }

        protected virtual void OnPersist()
        {
            if (Persist != null)
                Persist(this, EventArgs.Empty);
        }
    }
}
