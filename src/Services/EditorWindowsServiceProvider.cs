/*
 * Tracks the editor windows open in the MDI parent and the editor registrations (wrappers) read
 * from the registry for the loaded application package. Each open request goes through a
 * reentrancy guard keyed by editor and data object. It then reuses a matching or shared window, or
 * creates one from the wrapper matched by ID or by data class. State notifications (UI culture,
 * document edit mode, object modification) and workspace persist and restore events keep open
 * windows in step. A nested state rule swaps the wrapper set when a document is loaded or closed,
 * and the class also acts as a low-priority navigation service that opens the editor for a
 * navigated object and hands the rest of the path to it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using ComCtrlsNet;
using ELDENIA.ADK.UI.BusinessClasses;
using ELDENIA.ADK.UI.Editors;
using ELDENIA.ADK.UI.Layouts;
using ELDENIA.ADK.UI.Navigation;
using ELDENIA.ADK.UI.Registration;
using ELDENIA.ADK.UI.States;
using ELDENIA.ADK.UI.Workspace;
using ELDENIA.DataStore.Engine;

namespace ELDENIA.ADK.UI.Services
{
    /// <summary>
    /// Keeps track of the opened editor windows and of the editors
    /// registered for the loaded application package.
    /// </summary>
    [ServiceProvider(ServiceStartup.Automatic, new string[] { "CRegistryServiceProvider", "CDataAccessServiceProvider", "CStateServiceProvider", "MDITabServiceProvider", "LocalSettingsServiceProvider", "WorkspaceServiceProvider" })]
    public class EditorWindowsServiceProvider : IDisposable, INavigationService
    {
        // Other service singletons, read once in the constructor and kept for the provider's
        // lifetime; each is also named in the ServiceProvider attribute's list.
        protected CServiceManager m_manager;
        protected CRegistryServiceProvider m_registry;
        protected CDataAccessServiceProvider m_dataAccess;
        protected CStateServiceProvider m_state;
        protected MDITabServiceProvider m_mdiTab;
        protected LocalSettingsServiceProvider m_lssp;
        protected WorkspaceServiceProvider m_wsp;
        // Open editor windows; its Added and Removed events drive the MDI tab bar and the
        // EditorWindowsChange event.
        protected EditorWindowsCollection m_editors;
        // Editor registrations looked up by editor ID or by data class name; filled from the
        // registry for the loaded package.
        protected EditorWrappersDictionary m_editorwrappers;
        // MDI child window state: copied from the first MDI child when an editor is added, and
        // saved to or loaded from the package layout settings.
        protected FormWindowState m_mdiws;
        // Keys of open requests still running, so a second request for the same editor and object
        // returns null until the first finishes.
        private ArrayList m_OpenEditorQueue;
        // Editor and data-state layouts copied from the workspace on restore and written back to
        // it on persist.
        private LayoutsCollection m_layouts;
        // Business objects of data class ELDENIA.Arena3D.Design.Optimization opened in an editor;
        // OpenEditor adds one only when no entry has the same data ID, while AddBcOpt itself does
        // not check.
        private List<BCExplorerBase> m_bcOptlist;
        // Set when a workspace restore ends with no editors and the Run items are disabled; the
        // next added editor clears it and resets the disabled items.
        private bool m_runDisabled;

        public event EditorWindowEventHandler EditorWindowsChange;

        // Package whose editors are registered; starts as the default package and is switched by
        // DocumentLoadedStateRule.
        protected string m_LoadedPackage = CServiceManager.DefaultPackage;

        // Wires the collection events before anything is added, registers the default package's
        // editors, then subscribes to workspace and state notifications that Dispose later
        // removes.
        public EditorWindowsServiceProvider()
        {
            m_manager = CServiceManager.Instance;
            m_registry = CRegistryServiceProvider.Instance;
            m_dataAccess = CDataAccessServiceProvider.Instance;
            m_state = CStateServiceProvider.Instance;
            m_mdiTab = MDITabServiceProvider.Instance;
            m_lssp = LocalSettingsServiceProvider.Instance;
            m_wsp = WorkspaceServiceProvider.Instance;
            m_editors = new EditorWindowsCollection();
            m_editors.Added += new Change(EditorWindows_Added);
            m_editors.Removed += new Change(EditorWindows_Removed);
            m_editors.Cleared += new Clear(EditorWindows_Cleared);
            m_editorwrappers = new EditorWrappersDictionary();
            m_OpenEditorQueue = new ArrayList();
            m_layouts = new LayoutsCollection();
            LoadPackageEditors(m_LoadedPackage);
            m_wsp.Restore += new EventHandler(m_wsp_Restore);
            m_wsp.Persist += new EventHandler(m_wsp_Persist);
            m_state.SubscribeState(new StateChangeHandler(State_UICultureInfo), "Application_CultureInfo", false);
            m_state.SubscribeState(new StateChangeHandler(State_DocumentEditMode), typeof(DataAccess_DocumentEditMode));
            m_state.SubscribeState(new StateChangeHandler(State_ObjectModified), "DataAccess_ObjectModified");
            m_bcOptlist = new List<BCExplorerBase>();
        }

        // Explicit implementation, reachable only through an IDisposable reference. Unsubscribing
        // with new delegate instances works because delegates compare equal by target and method.
        void IDisposable.Dispose()
        {
            m_state.UnsubscribeState(new StateChangeHandler(State_UICultureInfo), "Application_CultureInfo");
            m_state.UnsubscribeState(new StateChangeHandler(State_DocumentEditMode), typeof(DataAccess_DocumentEditMode));
            m_state.UnsubscribeState(new StateChangeHandler(State_ObjectModified), "DataAccess_ObjectModified");
            m_wsp.Restore -= new EventHandler(m_wsp_Restore);
            m_wsp.Persist -= new EventHandler(m_wsp_Persist);
            m_editors.Added -= new Change(EditorWindows_Added);
            m_editors.Removed -= new Change(EditorWindows_Removed);
            m_editors.Cleared -= new Clear(EditorWindows_Cleared);
            m_bcOptlist.Clear();
        }

        // Returns the object the service manager holds under this type; the cast throws if another
        // type is stored there.
        public static EditorWindowsServiceProvider Instance
        {
            get
            {
                return (EditorWindowsServiceProvider)CServiceManager.Instance.Services[typeof(EditorWindowsServiceProvider)];
            }
        }

        // Looks up the open window for a data object through the collection's indexer.
        public EditorWindow this[BCObjectBase dataObject]
        {
            get
            {
                return m_editors[dataObject];
            }
        }

        public CServiceManager ServiceManager
        {
            get
            {
                return m_manager;
            }
        }

        // Returns a copy of the list, so callers can enumerate it while entries are added or
        // removed.
        public BCExplorerBase[] bcList
        {
            get
            {
                return m_bcOptlist.ToArray();
            }
        }

        public void AddBcOpt(BCExplorerBase bc)
        {
            m_bcOptlist.Add(bc);
        }

        public void RemoveBcOpt(BCExplorerBase bc)
        {
            m_bcOptlist.Remove(bc);
        }

        // Linear search comparing each entry's Data.ID ordinally with strID; a null strID matches
        // an entry whose ID is null.
        public bool FindBcOpt(string strID)
        {
            foreach (BCExplorerBase bc in m_bcOptlist)
            {
                if (string.Equals(bc.Data.ID, strID))
                {
                    return true;
                }
            }
            return false;
        }

        public void ClearBcOpt()
        {
            if (m_bcOptlist.Count != 0)
            {
                m_bcOptlist.Clear();
            }
        }

        public EditorWindowsCollection EditorWindows
        {
            get
            {
                return m_editors;
            }
        }

        public EditorWrappersDictionary EditorWrappers
        {
            get
            {
                return m_editorwrappers;
            }
        }

        internal LayoutsCollection Layouts
        {
            get
            {
                return m_layouts;
            }
        }

        public bool AnyEditorOpened()
        {
            if (EditorWindows.Count <= 0)
            {
                return false;
            }
            return true;
        }

        // Returns true at the first dirty window; an empty collection gives false.
        public bool AnyEditorDirty()
        {
            foreach (EditorWindow editor in EditorWindows)
            {
                if (editor.Dirty)
                {
                    return true;
                }
            }
            return false;
        }

        // Plain stored value; setting it does not change any window's state.
        public FormWindowState MDIWindowState
        {
            get
            {
                return m_mdiws;
            }
            set
            {
                if (value != m_mdiws)
                {
                    m_mdiws = value;
                }
            }
        }

        // Stops at the first editor whose ApplyChanges fails and returns false, leaving the
        // editors after it unapplied.
        public bool ApplyChanges()
        {
            foreach (EditorWindow editor in m_editors)
            {
                if (!editor.ApplyChanges())
                {
                    return false;
                }
            }
            return true;
        }

        // First closes, from last to first, the editors that apply automatically, passing true;
        // one refusal stops everything and returns false. The rest go through SaveDialog without
        // the document entry, and true comes back only for Save or Discard with every close
        // succeeding. Backward iteration keeps indices valid if closing removes a window from the
        // collection.
        public bool CloseAll()
        {
            for (int i = m_editors.Count - 1; i >= 0; i--)
            {
                EditorWindow editor = m_editors[i];
                if (editor.AutoApply && !editor.CloseEditor(true))
                {
                    return false;
                }
            }
            PromptResult result = this.SaveDialog(false);
            return result == PromptResult.Save || result == PromptResult.Discard;
        }

        // On Save, applies each editor the user selected, returning Cancel at the first failure,
        // and saves the document only when the document item was shown. On Cancel nothing is
        // closed. For Save and any other result, such as Discard, every open editor is closed with
        // false from last to first; a refusal returns Cancel, otherwise the dialog result is
        // returned.
        public PromptResult SaveDialog(bool showDocumentItem)
        {
            SaveDialog dialog = new SaveDialog();
            PromptResult result = dialog.ShowSaveDialog(showDocumentItem);
            switch (result)
            {
                case PromptResult.Save:
                    foreach (EditorWindow editor in dialog.SaveEditors)
                    {
                        if (!editor.ApplyChanges())
                        {
                            return PromptResult.Cancel;
                        }
                    }
                    if (showDocumentItem)
                    {
                        m_dataAccess.SaveDocument();
                    }
                    break;
                case PromptResult.Cancel:
                    return PromptResult.Cancel;
            }
            for (int i = m_editors.Count - 1; i >= 0; i--)
            {
                EditorWindow editor = m_editors[i];
                if (!editor.CloseEditor(false))
                {
                    return PromptResult.Cancel;
                }
            }
            return result;
        }

        // Direct cast of the parent's active MDI child: null when none is active,
        // InvalidCastException if the active child is not an EditorWindow.
        public EditorWindow ActiveEditorWindow
        {
            get
            {
                return (EditorWindow)m_manager.Parent.ActiveMdiChild;
            }
        }

        // Lets the user pick a wrapper; the dialog is told the object is read-only when its
        // current edit mode is ReadOnly, and its preferred mode is passed to OpenEditor. Returns
        // null unless the dialog ends with OK.
        public EditorWindow OpenWithDialog(BCObjectBase dataObject)
        {
            EditMode mode = GetEditMode(dataObject);
            OpenWithDlg dialog = new OpenWithDlg(this, dataObject, mode == EditMode.ReadOnly);
            if (dialog.ShowDlg() == DialogResult.OK)
            {
                return OpenEditor(dialog.SelectedEditorWrapper.ID, dataObject, dialog.PrefferedEditMode);
            }
            return null;
        }

        // Overloads without an ID use the default editor for the object's data class; those
        // without a mode take it from the document edit mode state.
        public EditorWindow OpenEditor(BCObjectBase dataObject)
        {
            return OpenEditor(null, dataObject, GetEditMode(dataObject));
        }

        public EditorWindow OpenEditor(string ID, BCObjectBase dataObject)
        {
            return OpenEditor(ID, dataObject, GetEditMode(dataObject));
        }

        public EditorWindow OpenEditor(BCObjectBase dataObject, EditMode mode)
        {
            return OpenEditor(null, dataObject, mode);
        }

        // Returns null when the same editor and object are already being opened, when no wrapper
        // matches, or when the wrapper's enable rule is false. The queue key is released in
        // finally, so an exception while creating the window does not block later attempts.
        public EditorWindow OpenEditor(string ID, BCObjectBase dataObject, EditMode mode)
        {
            if (!EditorInOpenQueue(ID, dataObject))
            {
                try
                {
                    EditorWindow editor = null;
                    // An existing window is searched by ID and object, or by object alone; failing
                    // that, a shared window for the object is reused.
                    if (ID != null)
                    {
                        editor = m_editors.GetEditor(ID, dataObject);
                    }
                    else
                    {
                        editor = m_editors.GetEditor(dataObject);
                    }
                    if (editor == null)
                    {
                        editor = m_editors.GetSharedEditor(dataObject);
                    }
                    if (editor != null)
                    {
                        // A shared window is switched to the requested object before activation;
                        // SelectNextControl starting from the window itself moves focus to its
                        // next tab stop, wrapping around.
                        if (editor.Editor.Shared)
                        {
                            editor.SetDataObject(dataObject);
                        }
                        editor.Activate();
                        editor.SelectNextControl(editor, true, true, true, true);
                        return editor;
                    }

                    EditorWrapper wrapper = null;
                    // Wrappers are matched on the full CLR type name of the object's Data, the
                    // same string GetEditorDataObject compares against.
                    string dataClass = dataObject.Data.GetType().FullName;
                    if (ID != null)
                    {
                        wrapper = m_editorwrappers[ID];
                    }
                    else
                    {
                        wrapper = m_editorwrappers.GetByDataClass(dataClass);
                    }
                    if (wrapper == null)
                    {
                        return null;
                    }
                    // IsEnabled evaluates the wrapper's enableState expression on each call; a
                    // disabled wrapper falls through to the null return.
                    if (wrapper.IsEnabled)
                    {
                        EditorWindow newEditor = ShowEditorWindow(wrapper, dataObject, mode);
                        // Optimization objects are recorded once per data ID even when
                        // ShowEditorWindow returned null; the cast throws if such an object is not
                        // a BCExplorerBase.
                        if (string.Equals(dataClass, "ELDENIA.Arena3D.Design.Optimization") && !FindBcOpt(dataObject.Data.ID))
                        {
                            AddBcOpt((BCExplorerBase)dataObject);
                        }
                        return newEditor;
                    }
                }
                finally
                {
                    ReleaseEditorFromOpenQueue(ID, dataObject);
                }
            }
            return null;
        }

        // Returns null for a null object or when no wrapper is registered for its data class.
        private string DefaultEditorID(BCObjectBase dataObject)
        {
            string editorId = null;
            if (dataObject != null)
            {
                EditorWrapper wrapper = m_editorwrappers.GetByDataClass(dataObject.Data.GetType().FullName);
                if (wrapper != null)
                {
                    editorId = wrapper.ID;
                }
            }
            return editorId;
        }

        // Test-and-add: registers the key and returns false when free, returns true when a request
        // with the same key is running. Editor ID EdA and object ID 42 give "#EdA#_42"; with no
        // resolvable editor ID the key is "##_42". A null dataObject throws here, before
        // OpenEditor's try block.
        private bool EditorInOpenQueue(string ID, BCObjectBase dataObject)
        {
            string editorId = ID == null ? DefaultEditorID(dataObject) : ID;
            string key = "#" + editorId + "#_" + dataObject.ID;
            if (!m_OpenEditorQueue.Contains(key))
            {
                m_OpenEditorQueue.Add(key);
                return false;
            }
            return true;
        }

        // Must build the key exactly as EditorInOpenQueue does; an absent key is left alone.
        private void ReleaseEditorFromOpenQueue(string ID, BCObjectBase dataObject)
        {
            string editorId = ID == null ? DefaultEditorID(dataObject) : ID;
            string key = "#" + editorId + "#_" + dataObject.ID;
            if (m_OpenEditorQueue.Contains(key))
            {
                m_OpenEditorQueue.Remove(key);
            }
        }

        // Asks each open window to reload its data context; nothing happens with no windows open.
        public void RefreshEditorsDataContext()
        {
            if (EditorWindows != null && EditorWindows.Count > 0)
            {
                foreach (EditorWindow editor in EditorWindows)
                {
                    editor.RefreshDataContext();
                }
            }
        }

        // The attribute names AnyEditorOpened by service path; the handler also checks the count
        // itself and ignores CloseAll's result.
        [MenuItemServiceProviderMethod("Window/CloseAllEditors", "Close &All Editors", 8000, null, null, Shortcut.None, "service.EditorWindowsServiceProvider.AnyEditorOpened", null, null)]
        [MenuItemSeparator("Window", 7999)]
        public void CloseAllEditorsMenuHandler(object sender, EventArgs e)
        {
            if (EditorWindows.Count > 0)
            {
                CloseAll();
            }
        }

        // Builds one Window menu entry per open editor, numbered from 1 with merge orders 70001,
        // 70002 and so on; the entry whose editor ID and object ID equal the active window's is
        // checked. An exception while building an entry is reported and that entry is skipped.
        [MenuItemList("Window", "&Window", 90000)]
        public MenuItemEx[] GetEditorWindowsList()
        {
            int mergeOrder = 70000;
            ArrayList items = new ArrayList();
            if (EditorWindows != null && EditorWindows.Count > 0)
            {
                string activeEditorId, activeObjectId;
                // The active window's IDs are read once so every entry compares against the same
                // pair; with no active window both are null.
                EditorWindow active = Instance.ActiveEditorWindow;
                if (active != null)
                {
                    activeEditorId = active.Editor.ID;
                    activeObjectId = active.DataObject.ID;
                }
                else
                {
                    activeObjectId = null;
                    activeEditorId = null;
                }
                int index = 1;
                foreach (EditorWindow editor in EditorWindows)
                {
                    try
                    {
                        MenuItemEx item = new MenuItemEx(FormatEditorDisplayName(editor.Text, index++), new EventHandler(OnEditorWindowMenuItemClick));
                        item.ID = editor.Editor.ID;
                        item.MergeOrder = ++mergeOrder;
                        item.Tag = editor;
                        item.Checked = activeEditorId == editor.Editor.ID && activeObjectId == editor.DataObject.ID;
                        items.Add(item);
                    }
                    catch (Exception ex)
                    {
                        CReports.ReportError(this, ex);
                    }
                }
            }
            return (MenuItemEx[])items.ToArray(typeof(MenuItemEx));
        }

        // Entries 1 to 9 get a mnemonic ampersand before the number, e.g. index 3 and name Map
        // give "&3 Map"; from 10 on the number is plain, e.g. "10 Map". The name itself passes
        // through AmpersandVisible.
        private string FormatEditorDisplayName(string name, int index)
        {
            if (index < 10)
            {
                return string.Format("&{0} {1}", index, MenuCommonHelper.AmpersandVisible(name));
            }
            return string.Format("{0} {1}", index, MenuCommonHelper.AmpersandVisible(name));
        }

        // Tag holds the EditorWindow set in GetEditorWindowsList; clicking activates it.
        private void OnEditorWindowMenuItemClick(object sender, EventArgs e)
        {
            MenuItemEx item = sender as MenuItemEx;
            if (item != null)
            {
                ((EditorWindow)item.Tag).Activate();
            }
        }

        // Reads the document-wide edit mode state and lets the object derive its own mode from it;
        // throws if GetState returns null or obj is null.
        protected EditMode GetEditMode(BCObjectBase obj)
        {
            DataAccess_DocumentEditMode state = (DataAccess_DocumentEditMode)m_state.GetState(typeof(DataAccess_DocumentEditMode));
            return obj.GetEditMode(state.Value);
        }

        // EditorWindow.Create may return null; only a created window is shown, and null is passed
        // back to the caller.
        protected EditorWindow ShowEditorWindow(EditorWrapper wrapper, BCObjectBase dataObject, EditMode mode)
        {
            EditorWindow editor = EditorWindow.Create(wrapper, this, dataObject, mode);
            if (editor != null)
            {
                editor.ShowEditorWindow();
            }
            return editor;
        }

        // Raises EditorWindowsChange; does nothing when there are no subscribers.
        protected virtual void OnEditorWindowsChange(EditorWindowEventArgs e)
        {
            if (EditorWindowsChange != null)
            {
                EditorWindowsChange(this, e);
            }
        }

        // Runs when a window enters m_editors: copies the first MDI child's window state, adds a
        // tab, resets the Run items if a restore disabled them, then raises EditorWindowsChange
        // with Add.
        protected void EditorWindows_Added(object value)
        {
            EditorWindow editor = value as EditorWindow;
            if (editor != null)
            {
                if (m_manager.Parent.MdiChildren.Length > 0)
                {
                    MDIWindowState = m_manager.Parent.MdiChildren[0].WindowState;
                }
                m_mdiTab.addWindow(editor);
                if (m_runDisabled)
                {
                    m_runDisabled = false;
                    Application_DisabledMenuItems.Reset();
                }
                OnEditorWindowsChange(new EditorWindowEventArgs(editor, EditorWindowsCollectionChange.Add));
            }
        }

        // Removes the window's tab and raises EditorWindowsChange with Remove.
        protected void EditorWindows_Removed(object value)
        {
            EditorWindow editor = value as EditorWindow;
            if (editor != null)
            {
                m_mdiTab.removeWindow(editor);
                OnEditorWindowsChange(new EditorWindowEventArgs(editor, EditorWindowsCollectionChange.Remove));
            }
        }

        // Clearing the collection raises no change event and touches no tab here.
        protected void EditorWindows_Cleared()
        {
        }

        // Adds a wrapper for each editorWindow node of the package whose id equals packageId, on
        // top of those already registered; the document-loaded rule unloads before reloading the
        // default package but not before loading a document's package.
        protected void LoadPackageEditors(string packageId)
        {
            foreach (CRegistryNode node in m_registry.SelectNodes("//applicationPackages/package[@id='" + packageId + "']/editorWindows/editorWindow"))
            {
                m_editorwrappers.Add(EditorWrapper.FromRegistryNode(node));
            }
        }

        protected void UnloadPackageEditors()
        {
            m_editorwrappers.Clear();
        }

        // Reads the loaded package's PackageLayout settings and takes its MDI child state; any
        // exception is swallowed and the current state kept.
        protected void LoadSettings()
        {
            try
            {
                PackageLayout layout = PackageLayout.Deserialize(m_lssp.GetLocalSettingsXml(m_LoadedPackage, "PackageLayout"));
                MDIWindowState = layout.MDIChildWindowsState;
            }
            catch (Exception)
            {
            }
        }

        // Stores the current MDI state in the loaded package's settings, then resets it to Normal;
        // an exception skips the reset and is swallowed.
        protected void SaveSettings()
        {
            try
            {
                PackageLayout layout = new PackageLayout();
                layout.MDIChildWindowsState = MDIWindowState;
                m_lssp.SetLocalSettingsXml(m_LoadedPackage, "PackageLayout", layout.Serialize());
                MDIWindowState = FormWindowState.Normal;
            }
            catch (Exception)
            {
            }
        }

        // Saves the editors' data state as layout EditorWindows_DS through an EditorsLayout; the
        // restore reads the same name back.
        protected void PersistEditorWindowsDataState()
        {
            m_wsp.Layouts.PersistLayout("EditorWindows_DS", LayoutType.DataState, new ControlLayout[] { new EditorsLayout() });
        }

        protected void RestoreEditorWindowsDataState()
        {
            m_wsp.Layouts.RestoreLayout("EditorWindows_DS", new ControlLayout[] { new EditorsLayout() });
        }

        // Re-runs each window's culture initialization after the UI culture state changes.
        protected virtual void OnUICultureChange()
        {
            foreach (EditorWindow editor in m_editors)
            {
                editor.InvokeInitializeCulture();
            }
        }

        // Only windows whose editor belongs to packageId are updated, each taking the mode its
        // data object derives from the document mode.
        protected virtual void OnDocumentEditModeChange(string packageId, EditMode mode)
        {
            foreach (EditorWindow editor in m_editors)
            {
                if (editor.Editor.PackageId == packageId)
                {
                    editor.EditorMode = editor.DataObject.GetEditMode(mode);
                }
            }
        }

        // On Delete, closes without prompting every window showing the deleted object's ID; on an
        // Update whose changed property is Name, compared case-insensitively so "name" also
        // matches, refreshes windows showing that BCExplorerBase. Other types are ignored. Loops
        // run backwards in case closing shrinks m_editors.
        protected virtual void OnObjectModified(DataAccess_ObjectModified state)
        {
            switch (state.Type)
            {
                case ModificationType.Delete:
                    for (int i = m_editors.Count - 1; i >= 0; i--)
                    {
                        if (m_editors[i].DataObject.ID == state.Value.ID)
                        {
                            m_editors[i].CloseEditor(false);
                        }
                    }
                    break;
                case ModificationType.Update:
                case ModificationType.UpdateHierarchical:
                    if (string.Compare(state.ChangedProperty, "Name", true) == 0 && state.Value is BCExplorerBase)
                    {
                        for (int i = m_editors.Count - 1; i >= 0; i--)
                        {
                            if (m_editors[i].DataObject.ID == state.Value.ID)
                            {
                                m_editors[i].RefreshDataContext();
                            }
                        }
                    }
                    break;
            }
        }

        // Each state handler checks the state's type and passes the typed state to a virtual On
        // method that subclasses can override.
        private void State_UICultureInfo(StateBase state)
        {
            Application_CultureInfo cultureState = state as Application_CultureInfo;
            if (cultureState != null)
            {
                OnUICultureChange();
            }
        }

        private void State_DocumentEditMode(StateBase state)
        {
            DataAccess_DocumentEditMode editModeState = state as DataAccess_DocumentEditMode;
            if (editModeState != null)
            {
                OnDocumentEditModeChange(editModeState.PackageID, editModeState.Value);
            }
        }

        private void State_ObjectModified(StateBase state)
        {
            DataAccess_ObjectModified modifiedState = state as DataAccess_ObjectModified;
            if (modifiedState != null)
            {
                OnObjectModified(modifiedState);
            }
        }

        // Replaces the local layout list with the workspace's Editor and DataState layouts, then
        // restores the EditorWindows_DS data state; if no editor is open afterwards, the four Run
        // items are disabled until an editor is added.
        private void m_wsp_Restore(object sender, EventArgs e)
        {
            this.Layouts.Clear();
            foreach (Layout layout in m_wsp.Layouts)
            {
                if (layout.LayoutType == LayoutType.Editor || layout.LayoutType == LayoutType.DataState)
                {
                    this.Layouts.Add(layout);
                }
            }
            RestoreEditorWindowsDataState();
            if (m_editors.Count == 0)
            {
                Application_DisabledMenuItems.Set(new string[] { "Run/Go", "Run/FastForward", "Run/Step", "Run/Refine" });
                m_runDisabled = true;
            }
        }

        // Saves the data state, lets each open window persist its layout, then adds every layout
        // in the local list to the workspace.
        private void m_wsp_Persist(object sender, EventArgs e)
        {
            PersistEditorWindowsDataState();
            foreach (EditorWindow editor in EditorWindows)
            {
                editor.PersistLayout();
            }
            foreach (Layout layout in this.Layouts)
            {
                m_wsp.Layouts.AddLayout(layout);
            }
        }

        // Reported to the navigation system as Low.
        public NavigationServicePriority Priority
        {
            get
            {
                return NavigationServicePriority.Low;
            }
        }

        // Handles a path segment addressed to this service, compared case-insensitively, or to no
        // service, as long as it carries a data object ID. When a control ID is given, or taken
        // from the next segment's service ID, that editor opens for the object, or for its nearest
        // matching owner when the failure rule is NavigateToParent. Without one the default editor
        // opens. Further segments go to the editor if it implements INavigationService; otherwise
        // reaching the editor counts as success.
        public bool NavigateObject(NavigationInfo navigationInfo)
        {
            bool navigated = false;
            string serviceId = navigationInfo.NavigationPath.NavigationServiceID;
            string controlId = navigationInfo.NavigationPath.ControlID;
            string dataObjectId = navigationInfo.NavigationPath.DataObjectID;
            if (controlId == null && navigationInfo.NavigationPath.NextSegment != null)
            {
                controlId = navigationInfo.NavigationPath.NextSegment.NavigationServiceID;
            }
            if (dataObjectId != null)
            {
                if (string.Compare(serviceId, ID, true) == 0 || serviceId == null)
                {
                    IMember member = null;
                    try
                    {
                        // Lookup errors are swallowed and treated as object not found, so
                        // navigation returns false.
                        member = m_dataAccess.DocumentPort.DocumentRoot.GetObjectByID(dataObjectId) as IMember;
                    }
                    catch
                    {
                    }
                    if (member != null)
                    {
                        BCObjectBase dataObject = m_dataAccess.CreateBusinessClass(member) as BCObjectBase;
                        if (dataObject != null)
                        {
                            EditorWindow editor = null;
                            if (controlId != null)
                            {
                                string dataClass = GetEditorDataObjectTypeString(controlId);
                                IMember editorMember = GetEditorDataObject(dataClass, member, navigationInfo.NavigationFailureRule == NavigationFailureRule.NavigateToParent);
                                if (editorMember != null)
                                {
                                    BCObjectBase editorDataObject = m_dataAccess.CreateBusinessClass(editorMember) as BCObjectBase;
                                    if (editorDataObject != null)
                                    {
                                        editor = OpenEditor(controlId, editorDataObject);
                                    }
                                }
                            }
                            else
                            {
                                editor = OpenEditor(dataObject);
                            }
                            if (editor != null)
                            {
                                // Processes pending window messages so the new editor is shown
                                // before the next segment is passed to it.
                                Application.DoEvents();
                                if (navigationInfo.MoveToNextSegment())
                                {
                                    INavigationService editorNavigation = editor as INavigationService;
                                    if (editorNavigation != null)
                                    {
                                        navigated = editorNavigation.NavigateObject(navigationInfo);
                                    }
                                    else
                                    {
                                        navigated = false;
                                    }
                                }
                                else
                                {
                                    navigated = true;
                                }
                            }
                        }
                    }
                }
            }
            return navigated;
        }

        // Reads the dataClass attribute of the first registry editorWindow node with this id, in
        // any package; null if none matches.
        private string GetEditorDataObjectTypeString(string editorId)
        {
            CRegistryNode node = m_registry.SelectSingleNode("//editorWindow[@id='" + editorId + "']");
            if (node != null)
            {
                return node.Attributes["dataClass"];
            }
            return null;
        }

        // Walks up the Owner chain until a member's full type name equals editorDOtype; without
        // parent navigation only nestedDO itself is checked. Returns null at a null member, an
        // owner that is not an IMember, or a member with a null or empty ID.
        private IMember GetEditorDataObject(string editorDOtype, IMember nestedDO, bool enableParentObjectNavigation)
        {
            while (nestedDO != null && nestedDO.ID != null && nestedDO.ID != "")
            {
                if (nestedDO.GetType().FullName == editorDOtype)
                {
                    return nestedDO;
                }
                if (!enableParentObjectNavigation)
                {
                    return null;
                }
                nestedDO = nestedDO.Owner as IMember;
            }
            return null;
        }

        // Returns null: this service builds no navigation info for target objects.
        public NavigationInfo CreateNavigationInfo(object targetObject)
        {
            return null;
        }

        // The runtime class name, so a subclass reports its own name, which NavigateObject
        // compares against the path's service ID.
        public string ID
        {
            get
            {
                return GetType().Name;
            }
        }

        // The parent in the navigation chain is the NavigationServiceProvider singleton.
        public INavigationService ParentService
        {
            get
            {
                return NavigationServiceProvider.Instance;
            }
        }

        /// <summary>
        /// Loads the editors of the opened document's package, or
        /// returns to the default package when the document is closed.
        /// </summary>
        [StateRule("DataAccess_DocumentLoaded", 30)]
        private class DocumentLoadedStateRule : StateRuleBase
        {
            public DocumentLoadedStateRule(string packageId, int priority)
                : base(packageId, priority)
            {
            }

            /// <summary>
            /// With Value true and a loaded port, switches m_LoadedPackage to the document's
            /// package, adds its editors and loads its settings, leaving the default package's
            /// wrappers registered too. Otherwise, if a non-default package is loaded, saves its
            /// settings, drops all wrappers and reloads the default package. Errors are reported,
            /// newState is left unchanged and Continue is returned.
            /// </summary>
            public override RuleResult Apply(ref StateBase newState)
            {
                DataAccess_DocumentLoaded loadedState = newState as DataAccess_DocumentLoaded;
                if (loadedState != null)
                {
                    EditorWindowsServiceProvider provider = EditorWindowsServiceProvider.Instance;
                    try
                    {
                        if (loadedState.Value && provider.m_dataAccess.DocumentPort.IsLoaded)
                        {
                            provider.m_LoadedPackage = provider.m_dataAccess.DocumentPort.DocumentPackageID;
                            provider.LoadPackageEditors(provider.m_LoadedPackage);
                            provider.LoadSettings();
                        }
                        else if (provider.m_LoadedPackage != CServiceManager.DefaultPackage)
                        {
                            provider.SaveSettings();
                            provider.UnloadPackageEditors();
                            provider.LoadPackageEditors(CServiceManager.DefaultPackage);
                            provider.m_LoadedPackage = CServiceManager.DefaultPackage;
                        }
                    }
                    catch (Exception ex)
                    {
                        CReports.ReportError(ex);
                    }
                }
                return RuleResult.Continue;
            }
        }
    }
}
