/*
 * Manages the application's dockable tool windows: it reads each package's tool definitions from
 * the registry into wrappers, creates windows for accessible wrappers, and mirrors the window list
 * into a docking manager. Package changes arrive through state rules. When a document loads, its
 * packages' tools are merged in; when such a document closes, the non-default tools are closed and
 * the default package's tools and layout come back. Docking layouts are kept per mode in one
 * Layout object, saved before mode or package switches and on workspace persist, and reloaded
 * afterwards. It also routes navigation paths to tool windows and builds the View menu list of
 * tools.
 */
using System;
using System.Xml;
using System.Windows.Forms;
using System.Collections;
using System.Diagnostics;
using WindowStyles;
using System.ComponentModel;
using ComCtrlsNet;

using ELDENIA.ADK.UI.Services;
using ELDENIA.ADK.UI.Registration;
using ELDENIA.ADK.UI.Layouts;
using ELDENIA.ADK.UI.States;
using ELDENIA.ADK.UI.ToolWindows;
using ELDENIA.ADK.UI.Navigation;
using ELDENIA.ADK.UI.Commands;

namespace ELDENIA.ADK.UI.Services
{
    //This provider is a registered service provider that handles the definition of tool windows, from the applicationPackages registry node.
    //Tool wrappers are read for each loaded package, and tool windows are created for the accessible ones.
    //When a non application package document is closed, its tool windows are closed and the
    //default package tool windows and layout are restored.

    [ServiceProvider(ServiceStartup.Initialize,
        "CRegistryServiceProvider",
        "CDataAccessServiceProvider",
        "CStateServiceProvider",
        "LocalSettingsServiceProvider",
        "MDITabServiceProvider",
        "GraphicsServiceProvider",
        "ModeServiceProvider",
        "StatusBarServiceProvider",
        "WorkspaceServiceProvider")]
    public class ToolWindowsServiceProvider : System.IDisposable,
        INavigationService
    {
        /// <summary>
        /// Key under which this provider's Layout is stored in and fetched from the workspace
        /// layouts, and the id given to each new Layout.
        /// </summary>
        private const string _LayoutID = "TWDocking";
        /// <summary>
        /// Dot-joined ids of the packages whose tools are loaded; starts as the default package and
        /// is rebuilt from the document's packages on document load and close.
        /// </summary>
        protected string m_LoadedPackage = CServiceManager.DefaultPackage;
        protected WindowStyles.DockingManager m_dockman;
        protected CRegistryServiceProvider m_registry;
        protected CDataAccessServiceProvider m_dataAccess;
        protected CStateServiceProvider m_state;
        // Holds all the ToolWindows (the visible GUI Windows)
        protected ToolWindowsDictionary m_tools;
        // Holds the ToolWrappers (unvisible wrappers for construction)
        protected ToolWrappersDictionary m_toolWrappers;
        protected LocalSettingsServiceProvider m_localsettings;
        protected GraphicsServiceProvider m_graphics;
        protected ModeServiceProvider m_modeSP;
        protected StatusBarServiceProvider m_sbsp;
        protected WorkspaceServiceProvider m_wsp;

        /// <summary>
        /// Docking layouts keyed by mode id; GetModeId maps every default mode to Mode.Empty.Id, so
        /// all default modes share one entry.
        /// </summary>
        protected Layout m_layout;
        /// <summary>
        /// True when a debug command is present; only then do debug-only wrappers produce windows.
        /// </summary>
        protected bool m_debug = false;
        protected CServiceManager m_manager = null;

        public event ToolWindowEventHandler ToolWindowsChange;
        /// <summary>
        /// Raised with true before a stored layout is applied and with false afterwards, including
        /// when applying it fails.
        /// </summary>
        public event BoolStateChangeEventHandler LoadingWindowStyleLayout;

        /// <summary>
        /// The docking manager and the dictionary handlers are set up before any package is loaded,
        /// so a tool added to m_tools at that point already gets its docking area through
        /// ToolWindows_Added.
        /// </summary>
        public ToolWindowsServiceProvider()
        {
            m_manager = CServiceManager.Instance;
            m_registry = CRegistryServiceProvider.Instance;
            m_dataAccess = CDataAccessServiceProvider.Instance;
            m_state = CStateServiceProvider.Instance;
            m_localsettings = LocalSettingsServiceProvider.Instance;
            m_graphics = GraphicsServiceProvider.Instance;
            m_modeSP = ModeServiceProvider.Instance;
            m_sbsp = StatusBarServiceProvider.Instance;
            m_wsp = WorkspaceServiceProvider.Instance;

            // Starts with an empty layout; m_wsp_Restore replaces it with a persisted one when the
            // workspace has one.
            ResetLayout();

            m_dockman = new WindowStyles.DockingManager();
            m_dockman.ParentForm = m_manager.Parent;
            m_dockman.FrontControl = MDITabServiceProvider.Instance.TabControl;

            m_tools = new ToolWindowsDictionary();
            m_tools.Added += new Change(ToolWindows_Added);
            m_tools.Removed += new Change(ToolWindows_Removed);
            m_tools.Cleared += new Clear(ToolWindows_Cleared);
            m_toolWrappers = new ToolWrappersDictionary();
            m_debug = !ApplicationCommands.Debug.IsEmpty;
            m_localsettings.LocalSettingsReset += new EventHandler(m_localsettings_LocalSettingsReset);
            m_sbsp.StatusBarVisibleChanged += new EventHandler(StatusBar_VisibleChanged);

            // load up the default and application document package wrappers
            LoadPackageToolWindows(CServiceManager.DefaultPackage);
            // initialize the UI based on default and/or document mode settings
            InitializeToolWindows();

            m_wsp.Restore += m_wsp_Restore;
            m_wsp.Persist += m_wsp_Persist;

            m_state.SubscribeState(new StateChangeHandler(State_UICultureInfo), "Application_CultureInfo", false);
            m_state.SubscribeState(new StateChangeHandler(State_ApplicationLoaded), "Application_ApplicationLoaded", true);
        }

        /// <summary>
        /// Closes every tool without prompting or saving the layout, then detaches all handlers;
        /// removing new delegate instances works because delegates to the same target and method
        /// compare equal.
        /// </summary>
        void System.IDisposable.Dispose()
        {
            CloseTools(false, false, false);
            m_sbsp.StatusBarVisibleChanged -= new EventHandler(StatusBar_VisibleChanged);
            m_localsettings.LocalSettingsReset -= new EventHandler(m_localsettings_LocalSettingsReset);

            m_state.UnsubscribeState(new StateChangeHandler(State_UICultureInfo), "Application_CultureInfo");
            m_state.UnsubscribeState(new StateChangeHandler(State_ApplicationLoaded), "Application_ApplicationLoaded");

            m_wsp.Restore -= m_wsp_Restore;
            m_wsp.Persist -= m_wsp_Persist;

            m_tools.Added -= new Change(ToolWindows_Added);
            m_tools.Removed -= new Change(ToolWindows_Removed);
            m_tools.Cleared -= new Clear(ToolWindows_Cleared);
        }

        /// <summary>
        /// Looks the provider up in the service manager by type; the as-cast yields null if nothing
        /// of this type is registered.
        /// </summary>
        public static ToolWindowsServiceProvider Instance
        {
            get
            {
                return (CServiceManager.Instance.Services[typeof(ToolWindowsServiceProvider)] as ToolWindowsServiceProvider);
            }
        }

        #region INavigationService Members

        public NavigationServicePriority Priority
        {
            get
            {
                return NavigationServicePriority.Tool;
            }
        }

        /// <summary>
        /// Resolves a navigation path against tool windows. The path targets this provider when its
        /// service id is null or equals ID (case-sensitive), and the tool id comes from ControlID,
        /// or from the next segment's service id when ControlID is null. A found tool either takes
        /// the rest of the path, if it is itself a navigation service, or is the target when no
        /// segments remain. On success the resolved tool is activated.
        /// </summary>
        public bool NavigateObject(NavigationInfo navigationInfo)
        {
            bool result = false;
            if (navigationInfo.NavigationPath != null)
            {
                ToolWindow tool = null;
                string toolId = navigationInfo.NavigationPath.ControlID;
                string navId = navigationInfo.NavigationPath.NavigationServiceID;
                // A relative path starting here may be handed to the tools themselves, but only
                // when no tool id was named (it is cleared below once one is).
                bool effectOther = navigationInfo.IsRelativeNavigationPath && navigationInfo.NavigationPath.PreviousSegment == null;
                if (navId == null || string.Compare(navId, this.ID, false) == 0)
                {
                    // Example: navId equal to ID, no ControlID and a next segment 'X' give toolId
                    // 'X'; NextSegment is then non-null, so a found tool that navigates takes over
                    // from the next segment.
                    if (navId != null && toolId == null && navigationInfo.NavigationPath.NextSegment != null)
                    {
                        toolId = navigationInfo.NavigationPath.NextSegment.NavigationServiceID;
                    }
                    if (toolId != null)
                    {
                        effectOther = false;
                        if (this.ToolWindows.Contains(toolId))
                        {
                            ToolWindowItem li = this.ToolWindows.GetItem(toolId, true);
                            if (li != null)
                            {
                                tool = li.Tool;

                                if (navigationInfo.NavigationPath.NextSegment != null)
                                {
                                    if (tool is INavigationService)
                                    {
                                        navigationInfo.MoveToNextSegment();
                                        result = ((INavigationService)tool).NavigateObject(navigationInfo);
                                    }
                                    else
                                    {
                                        // A tool that cannot navigate cannot take the remaining
                                        // segments, so the path fails here.
                                        result = false;
                                    }
                                }
                                else
                                {
                                    result = true;
                                }
                            }
                        }
                    }
                    else if (navId != null)
                    {
                        // The path names only this provider, which counts as resolved without
                        // activating any tool.
                        result = true;
                    }
                }
                if (!result)
                {
                    // Fallback: every tool that is a navigation service is tried in
                    // NavigationServicePriorityComparer order, and the first that accepts the path
                    // becomes the tool to activate.
                    if (effectOther)
                    {
                        ArrayList navServices = new ArrayList();
                        foreach (ToolWindowItem item in this.ToolWindows)
                        {
                            INavigationService ins = item.Tool as INavigationService;
                            if (ins != null)
                            {
                                navServices.Add(ins);
                            }
                        }
                        if (navServices.Count > 0)
                        {
                            navServices.Sort(new NavigationServicePriorityComparer());
                            INavigationService[] srs = (INavigationService[])navServices.ToArray(typeof(INavigationService));
                            for (int i = 0; i < srs.Length; i++)
                            {
                                if (srs[i].NavigateObject(navigationInfo))
                                {
                                    result = true;
                                    tool = (ToolWindow)srs[i];
                                    break;
                                }
                            }
                        }
                    }
                }
                if (tool != null)
                {
                    if (result)
                    {
                        tool.ActivateTool(true);
                    }
                }
            }
            return result;
        }

        public NavigationInfo CreateNavigationInfo(object targetObject)
        {
            return null;
        }

        #endregion //INavigationService Members

        /// <summary>
        /// Runtime type name, so a subclass answers to its own name in NavigateObject.
        /// </summary>
        public string ID
        {
            get
            {
                return this.GetType().Name;
            }
        }

        public INavigationService ParentService
        {
            get
            {
                return NavigationServiceProvider.Instance;
            }
        }

        public DockingManager DockingManager
        {
            get
            {
                return m_dockman;
            }
        }

        public ToolWindow this[string toolId]
        {
            get
            {
                return m_tools[toolId];
            }
        }

        public ToolWindow this[System.Type toolType]
        {
            get
            {
                return m_tools[toolType];
            }
        }

        public ToolWindowsDictionary ToolWindows
        {
            get
            {
                return m_tools;
            }
        }

        public CServiceManager ServiceManager
        {
            get
            {
                return m_manager;
            }
        }

        /// <summary>
        /// Asks each tool to apply its changes and stops at the first that declines, returning
        /// false; tools later in the list are not asked.
        /// </summary>
        public bool ApplyChanges(bool auto)
        {
            foreach (ToolWindowItem item in m_tools)
            {
                if (!item.Tool.ApplyChanges(auto))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Closes tools last-to-first over a snapshot, so the loop is unaffected if closing changes
        /// m_tools. With PreserveDefaultPackageTools, only tools from a package other than the
        /// default are closed. Returns false as soon as one tool refuses: tools closed before it
        /// stay closed and later ones stay open. saveLayout stores the docking layout first, under
        /// the current mode.
        /// </summary>
        public bool CloseTools(bool prompt, bool saveLayout, bool PreserveDefaultPackageTools)
        {
            if (saveLayout == true)
            {
                SaveWindowStyleLayout(m_LoadedPackage);
            }
            ToolWindowItem[] items = new ToolWindowItem[m_tools.Count];
            m_tools.CopyTo(items, 0);
            for (int i = items.Length - 1; i >= 0; i--)
            {
                ToolWindowItem item = items[i];
                if (item.Package != CServiceManager.DefaultPackage || !PreserveDefaultPackageTools)
                {
                    if (!item.Tool.CloseTool(prompt))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        //	Removes any tool window wrappers that are not added by the default package.  This should be used before
        //	changing to a new document, because the registry tool window wrappers will not be applicable anymore.
        protected void ValidateToolWrappersCollection()
        {
            for (int ii = m_toolWrappers.Count - 1; ii >= 0; ii--)
            {
                if (m_toolWrappers[ii].PackageId != CServiceManager.DefaultPackage)
                {
                    m_toolWrappers.RemoveAt(ii);
                }
            }
        }

        /// <summary>
        /// Mirrors a newly added tool into the docking manager as an area keyed by the tool's ID,
        /// then raises ToolWindowsChange with Add.
        /// </summary>
        protected void ToolWindows_Added(object value)
        {
            ToolWindow tw = value as ToolWindow;
            if (tw != null)
            {
                m_dockman.AddArea(tw.ID, tw.DisplayNameWithoutAmpKey, tw.Icon, tw);
                OnToolWindowsChange(tw, ToolChange.Add);
            }
        }

        /// <summary>
        /// The Remove change is raised only when the docking manager actually held an area with the
        /// tool's ID.
        /// </summary>
        protected void ToolWindows_Removed(object value)
        {
            ToolWindow tw = value as ToolWindow;
            if (tw != null)
            {
                WindowArea wa = m_dockman.AllAreas[tw.ID];
                if (wa != null)
                {
                    m_dockman.AllAreas.Remove(wa);
                    OnToolWindowsChange(tw, ToolChange.Remove);
                }
            }
        }

        /// <summary>
        /// Clearing drops every docking area and every wrapper, including the default package's,
        /// and raises Clear with a null tool.
        /// </summary>
        protected void ToolWindows_Cleared()
        {
            m_dockman.AllAreas.Clear();
            m_toolWrappers.Clear();
            OnToolWindowsChange(null, ToolChange.Clear);
        }

        /*
         * handling imported PACKAGE documents requires a complete
         * remove/insert of the imported package definition's tool window wrappers
         */
        virtual protected void LoadPackageToolWindows(string packageIds)
        {
            // Package ids arrive dot-joined, so 'A.B' loads A and then B. Every existing tool and
            // its wrapper is first marked inaccessible, so a tool only becomes accessible again if
            // a loaded package lists it as accessible.
            string[] arr = packageIds.Split(new char[] { '.' });
            if (arr != null)
            {
                ResetToolWindowsAccessibility();
                foreach (string packageId in arr)
                {
                    LoadJoinedPackageToolWindows(packageId);
                }
            }
        }

        virtual protected void LoadJoinedPackageToolWindows(string packageId)
        {
            // Selects each toolWindow entry of the package with this id from the registry.
            string xpath = "//applicationPackages/package[@id='" + packageId + "']/toolWindows/toolWindow";
            foreach (CRegistryNode node in m_registry.SelectNodes(xpath))
            {
                ToolWrapper wrapper = ToolWrapper.FromRegistryNode(node);
                // A wrapper already known, for example from the default package, is updated in
                // place by ID instead of being added twice. PackageId keeps the first package and
                // ImportPackageId records this one, while accessibility, mode restrictions and the
                // default flag take this package's values.
                if (m_toolWrappers.Contains(wrapper))
                {
                    ToolWrapper w = m_toolWrappers[wrapper.ID];
                    w.UpdateImportingPackage(packageId);
                    w.UpdateAccessibility(wrapper.Accessible);
                    w.UpdateModeRestrictions(wrapper.ModeRestrictions);
                    w.UpdateDefaultForPackage(wrapper.DefaultForPackage);
                }
                else
                {
                    m_toolWrappers.Add(wrapper);
                }
            }
        }

        protected void InitializeToolWindows()
        {
            InitializeToolWindows(this.m_modeSP.CurrentMode);
        }

        /// <summary>
        /// For each wrapper, reuses the existing tool, or creates one only if the wrapper is
        /// accessible. The tool is then initialized as accessible only when the mode allows it, the
        /// wrapper is accessible and the tool is not forced inaccessible. An exception for one
        /// wrapper is reported and the loop moves on to the next.
        /// </summary>
        protected void InitializeToolWindows(Mode mode)
        {
            ToolWindow tw;

            foreach (ToolWrapper wrapper in m_toolWrappers)
            {
                try
                {
                    tw = null;
                    if (this.ToolWindows.Contains(wrapper.ID) == true)
                    {
                        tw = this.ToolWindows.GetItem(wrapper.ID, false).Tool;	// false means don't throw exception if missing
                    }
                    // if a tool window was already created, don't create a new one
                    if (tw == null && wrapper.Accessible == true)
                    {
                        tw = AddToolWindow(wrapper);
                    }
                    if (tw != null)
                    {
                        tw.InvokePackageDocumentInitialize(this.ModeAccessibility(wrapper, mode) && wrapper.Accessible && !tw.ForcedInaccessibility, null);
                    }
                }
                catch (Exception ex)
                {
                    CReports.ReportError(ex);
                }
            }
        }

        protected bool CurrentModeAccessibility(ToolWrapper tool)
        {
            return ModeAccessibility(tool, m_modeSP.CurrentMode);
        }

        /// <summary>
        /// With no mode or no restrictions every tool is allowed; otherwise mode.Id must equal one
        /// entry exactly. Example: restrictions {'Edit','Review'} allow mode 'Review' but not
        /// 'View'.
        /// </summary>
        protected bool ModeAccessibility(ToolWrapper tool, Mode mode)
        {
            if (mode != null && tool.ModeRestrictions != null && tool.ModeRestrictions.Length > 0)
            {
                foreach (string m in tool.ModeRestrictions)
                {
                    if (m == mode.Id)
                    {
                        return true;
                    }
                }
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Marks every existing tool and its wrapper inaccessible; the wrapper is looked up by the
        /// tool's ID, so each tool needs a wrapper with the same ID.
        /// </summary>
        protected void ResetToolWindowsAccessibility()
        {
            ToolWindowItem[] items = new ToolWindowItem[m_tools.Count];
            m_tools.CopyTo(items, 0);

            foreach (ToolWindowItem item in items)
            {
                item.Tool.InvokePackageDocumentInitialize(false, null);
                m_toolWrappers[item.Tool.ID].UpdateAccessibility(false);
            }
        }

        /// <summary>
        /// Hides each tool that is not accessible; accessible tools keep the visibility the loaded
        /// layout gave them.
        /// </summary>
        protected void UpdateVisibilityByAccessibility()
        {
            ToolWindowItem[] items = new ToolWindowItem[m_tools.Count];
            m_tools.CopyTo(items, 0);
            foreach (ToolWindowItem item in items)
            {
                if (!item.Tool.IsToolAccessible)
                {
                    item.Tool.HideTool();
                }
            }
        }

        /// <summary>
        /// Activates a package's default tool. The default-flagged tools are collected by package,
        /// and two tools flagged for the same package throw. With one candidate it is activated;
        /// with two, the one for the loaded document's package (or else the integration document's)
        /// wins; with none or more than two, nothing is activated.
        /// </summary>
        protected void FocusDefaultToolWindow()
        {
            SortedList pkgs = new SortedList();
            string pkg;
            foreach (ToolWindowItem item in this.ToolWindows)
            {
                pkg = item.Tool.Wrapper.DefaultForPackage;
                if (!SH.IsEmpty(pkg))
                {
                    if (!pkgs.ContainsKey(pkg))
                    {
                        pkgs.Add(pkg, item.Tool);
                    }
                    else
                    {
                        throw new Exception("Package \"" + pkg + "\" contains more than one default package tool window.");
                    }
                }
            }
            switch (pkgs.Count)
            {
                case 1:
                    ((ToolWindow)pkgs.GetByIndex(0)).ActivateTool(true);
                    break;
                case 2:
                    pkg = null;
                    if (m_dataAccess.DocumentPort.IsLoaded)
                    {
                        pkg = m_dataAccess.DocumentPort.DocumentPackageID;
                    }
                    else if (m_dataAccess.IntegrationPort.IsLoaded)
                    {
                        pkg = m_dataAccess.IntegrationPort.DocumentPackageID;
                    }
                    if (pkg != null && pkgs.ContainsKey(pkg))
                    {
                        ((ToolWindow)pkgs[pkg]).ActivateTool(true);
                    }
                    break;
            }
        }

        protected void ResetLayout()
        {
            m_layout = new Layout(_LayoutID, LayoutType.ToolWindow);
        }

        protected void LoadWindowStyleLayout(string packageId)
        {
            LoadWindowStyleLayout(packageId, GetModeId(this.m_modeSP.CurrentMode));
        }

        /// <summary>
        /// Applies the layout stored for modeId to the docking manager; if none is stored, the
        /// current arrangement stays. Load errors are reported, not thrown.
        /// </summary>
        protected void LoadWindowStyleLayout(string packageId, string modeId)
        {
            OnLoadingWindowStyleLayout(true);
            try
            {
                LayoutItem item = m_layout[modeId];
                if (item != null)
                {
                    XmlDocument doc = new XmlDocument();
                    doc.LoadXml(item.Value);
                    m_dockman.LoadLayoutFromXmlNode(doc);
                }
            }
            catch (Exception e)
            {
                CReports.ReportError(this, e);
            }
            OnLoadingWindowStyleLayout(false);
        }

        /// <summary>
        /// Example: a non-default mode 'Edit' yields 'Edit', and any default mode yields
        /// Mode.Empty.Id; mode must not be null.
        /// </summary>
        protected string GetModeId(Mode mode)
        {
            if (!mode.Default)
            {
                return mode.Id;
            }
            else
            {
                return Mode.Empty.Id;
            }
        }

        protected void SaveWindowStyleLayout(string packageId)
        {
            SaveWindowStyleLayout(packageId, GetModeId(this.m_modeSP.CurrentMode));
        }

        /// <summary>
        /// Stores the current docking arrangement as XML under modeId in m_layout through
        /// AddLayoutItem; errors are reported, not thrown.
        /// </summary>
        protected void SaveWindowStyleLayout(string packageId, string modeId)
        {
            try
            {
                m_layout.AddLayoutItem(new LayoutItem(modeId, m_dockman.SaveLayoutToXmlNode().OuterXml));
            }
            catch (Exception e)
            {
                CReports.ReportError(this, e);
            }
        }

        // this instantiates the toolwindow
        // note: ToolWindow.CreateTool caller must perform any initialization login
        // needed to set the visible property
        public ToolWindow AddToolWindow(string Class, string Assembly, string packageId, string iconId)
        {
            // ID is the last dot segment of Class: 'A.B.MyTool' gives 'MyTool', and a name without
            // dots is used whole because LastIndexOf returns -1. The wrapper is accessible, not
            // imported, not debug-only and has no mode restrictions, and it joins m_toolWrappers
            // before the window is built.
            ToolWrapper wrapper = new ToolWrapper(Class.Substring(Class.LastIndexOf('.') + 1), Class, Assembly, packageId, iconId, Shortcut.None, true, null, false, false, null);
            m_toolWrappers.Add(wrapper);
            return AddToolWindow(wrapper);
        }

        // returns null when a debug-only tool window is requested outside debug mode
        public ToolWindow AddToolWindow(ToolWrapper wrapper)
        {
            if (wrapper.Imported)
            {
                throw new ArgumentException("Imported tool window '" + wrapper.ID + "' cannot be created.", "wrapper");
            }
            ToolWindow tw = null;
            if (!wrapper.Debug || m_debug)
            {
                tw = ToolWindow.Create(wrapper, this);
            }

            return tw;
        }

        [MenuItemList("View/ToolWindows", "&Tool Windows", 12000)]
        public ComCtrlsNet.MenuItemEx[] GetToolWindowsList()
        {
            // Merge orders start at 30001 and rise by one per tool in list order. A tool whose
            // icon is not among the 16x16 images gets the 'windowdefault' picture. An item that
            // fails to build is reported and left out, so the menu still shows the rest; Checked
            // reflects current visibility.
            int l_mergeOrder = 30000;
            ArrayList list = new ArrayList();
            if (this.ToolWindows != null)
            {
                foreach (ToolWindowItem item in this.ToolWindows)
                {
                    try
                    {
                        ComCtrlsNet.MenuItemEx menuItem = new ComCtrlsNet.MenuItemEx(item.Tool.DisplayName, new EventHandler(OnToolWindowMenuItemClick));
                        menuItem.ID = item.Tool.ID;
                        menuItem.MergeOrder = ++l_mergeOrder;
                        menuItem.ImageList = m_graphics.ImageList;
                        string icon = item.Tool.Wrapper.IconId;
                        if (m_graphics.ContainsImage16x16(icon) == true)
                        {
                            menuItem.ImageIndex = m_graphics.GetPictureIndex(icon);
                        }
                        else
                        {
                            menuItem.ImageIndex = m_graphics.GetPictureIndex("windowdefault");
                        }
                        menuItem.Shortcut = item.Tool.Wrapper.Shortcut;
                        menuItem.Tag = item.Tool;
                        menuItem.Checked = item.Tool.IsToolVisible;
                        list.Add(menuItem);
                    }
                    catch (System.Exception ex)
                    {
                        CReports.ReportError(this, ex);
                    }
                }
            }

            return (ComCtrlsNet.MenuItemEx[])list.ToArray(typeof(ComCtrlsNet.MenuItemEx));
        }

        private void OnToolWindowMenuItemClick(object sender, EventArgs e)
        {
            MenuItemEx menuItem = sender as MenuItemEx;
            if (menuItem != null)
            {
                try
                {
                    // Toggles the tool: a visible one is hidden, a hidden accessible one is
                    // activated, and a hidden inaccessible one is left alone.
                    ToolWindow tool = (ToolWindow)menuItem.Tag;
                    if (tool.IsToolVisible)
                    {
                        tool.HideTool();
                    }
                    else if (tool.IsToolAccessible)
                    {
                        tool.ActivateTool(true);
                    }
                }
                catch (System.Exception ex)
                {
                    CReports.ReportError(this, ex);
                }
            }
        }

        /// <summary>
        /// Acts only while the default package is loaded: on load the Mode.Empty layout is applied,
        /// and on unload the current arrangement is saved under Mode.Empty.Id.
        /// </summary>
        protected virtual void OnApplicationLoaded(bool loaded)
        {
            if (m_LoadedPackage == CServiceManager.DefaultPackage)
            {
                if (loaded)
                {
                    ProcessDockingLayoutRestore(Mode.Empty);
                }
                else
                {
                    SaveWindowStyleLayout(m_LoadedPackage, Mode.Empty.Id);
                }
            }
        }

        protected virtual void OnUICultureChange()
        {
            // Snapshot, so the loop is unaffected if m_tools changes while tools re-initialize
            // their culture.
            ToolWindowItem[] items = new ToolWindowItem[m_tools.Count];
            m_tools.CopyTo(items, 0);

            foreach (ToolWindowItem item in items)
            {
                item.Tool.InvokeInitializeCulture();
            }
        }

        protected virtual void OnToolWindowsChange(ToolWindow tw, ToolChange tc)
        {
            if (ToolWindowsChange != null)
            {
                ToolWindowsChange(this, new ToolWindowChangeEventArgs(tw, tc));
            }
        }

        protected virtual void OnLoadingWindowStyleLayout(bool isLoading)
        {
            if (LoadingWindowStyleLayout != null)
            {
                LoadingWindowStyleLayout(this, new BoolStateChangeEventArgs(isLoading));
            }
        }

        private void State_UICultureInfo(StateBase state)
        {
            if (state is Application_CultureInfo)
            {
                OnUICultureChange();
            }
        }

        private void State_ApplicationLoaded(StateBase state)
        {
            Application_ApplicationLoaded ia = state as Application_ApplicationLoaded;
            if (ia != null)
            {
                OnApplicationLoaded(ia.Value);
            }
        }

        private void m_localsettings_LocalSettingsReset(object sender, EventArgs e)
        {
            LoadWindowStyleLayout(m_LoadedPackage);
        }

        /// <summary>
        /// When the status bar is shown, the sender becomes the docking manager's back control;
        /// when it is hidden, none is set. A sender that is not a Control also gives null.
        /// </summary>
        private void StatusBar_VisibleChanged(object sender, EventArgs e)
        {
            if (m_dockman != null && m_sbsp != null)
            {
                m_dockman.BackControl = m_sbsp.IsStatusBarVisible ? (sender as Control) : null;
            }
        }

        /// <summary>
        /// Loads the mode's layout, hides inaccessible tools and, in a default mode, focuses the
        /// default tool. Application_FocusedControl changes are suspended throughout so these steps
        /// fire no focus state changes, and the finally resumes them even if a step throws.
        /// </summary>
        private void ProcessDockingLayoutRestore(Mode mode)
        {
            string stateId = typeof(Application_FocusedControl).Name;
            m_state.SuspendStateChange(stateId);
            try
            {
                LoadWindowStyleLayout(m_LoadedPackage, GetModeId(mode));
                this.UpdateVisibilityByAccessibility();
                if (mode.Default)
                {
                    FocusDefaultToolWindow();
                }
            }
            finally
            {
                m_state.ResumeStateChange(stateId);
            }
        }

        private void m_wsp_Restore(object sender, EventArgs e)
        {
            // Takes the persisted layouts, or starts empty when the workspace has none.
            m_layout = m_wsp.Layouts[_LayoutID];
            if (m_layout == null)
            {
                ResetLayout();
            }
            // Must allow for mode change to occur before allocating the tools, and ModeToolsInitialize
            // In case you have persisted state for a tool window, you need to restore its ui states
            // and then immediately update its service providers for init mode.  Otherwise, for mode
            // init methods can override the restored ui states for the tool window.
            InitializeToolWindows();
            ProcessDockingLayoutRestore(m_modeSP.CurrentMode);
            // let tools restore themselves
            if (this.ToolWindows != null)
            {
                // Tools restore their own layout and data only after the docking layout is in
                // place.
                foreach (ToolWindowItem item in this.ToolWindows)
                {
                    item.Tool.RestoreLayout();
                    item.Tool.RestoreDataState();
                }
            }
        }

        private void m_wsp_Persist(object sender, EventArgs e)
        {
            // let the tools store themselves
            if (this.ToolWindows != null)
            {
                // Tools persist first; then the current arrangement is saved under the current
                // mode, and the whole layout set is handed to the workspace.
                foreach (ToolWindowItem item in this.ToolWindows)
                {
                    item.Tool.PersistLayout();
                    item.Tool.PersistDataState();
                }
            }
            SaveWindowStyleLayout(m_LoadedPackage);
            m_wsp.Layouts.AddLayout(m_layout);
        }

        #region rule classes for property state

        [StateRule("Application_PackageMode", 999999)]
        public class PackageModeChangedRule : StateRuleBase
        {
            private ToolWindowsServiceProvider twsp;

            public PackageModeChangedRule(string packageId, int priority)
                : base(packageId, priority)
            {
            }

            /// <summary>
            /// Saves the arrangement under the mode m_modeSP reports at this point, then
            /// re-initializes the tools for ia.Mode and loads that mode's layout. Always returns
            /// Continue, so this rule never stops the state change.
            /// </summary>
            public override RuleResult Apply(ref StateBase newState)
            {
                Application_PackageMode ia = newState as Application_PackageMode;
                if (ia != null)
                {
                    twsp = ToolWindowsServiceProvider.Instance;
                    twsp.SaveWindowStyleLayout(twsp.m_LoadedPackage);
                    twsp.InitializeToolWindows(ia.Mode);
                    twsp.ProcessDockingLayoutRestore(ia.Mode);
                }
                return RuleResult.Continue;
            }
        }

        [StateRule("DataAccess_DocumentLoaded", 20)]
        public class DocumentLoadedRule : StateRuleBase
        {
            private ToolWindowsServiceProvider twsp;

            public DocumentLoadedRule(string packageId, int priority)
                : base(packageId, priority)
            {
            }

            public override RuleResult Apply(ref StateBase newState)
            {
                StateBoolean ia = newState as StateBoolean;
                if (ia != null)
                {
                    twsp = ToolWindowsServiceProvider.Instance;
                    // A true value merges the document's packages in. Example: document packages
                    // {'Base','Ext'} give 'Base.Ext', whose wrappers are then loaded and
                    // initialized for the current mode.
                    if (ia.Value)
                    {
                        twsp.m_LoadedPackage = string.Join(".", twsp.m_dataAccess.DocumentPackages);

                        twsp.LoadPackageToolWindows(twsp.m_LoadedPackage);
                        twsp.InitializeToolWindows();
                    }
                    else
                    {
                        // When a non-default set was loaded, CloseTools saves the layout under the
                        // old package and closes only non-default tools. The non-default wrappers
                        // are then dropped, the new package set is reloaded and initialized in
                        // Mode.Empty, and its layout is applied before m_layout is reset to empty.
                        if (twsp.m_LoadedPackage != CServiceManager.DefaultPackage)
                        {
                            twsp.CloseTools(false, true, true);
                            twsp.m_LoadedPackage = string.Join(".", twsp.m_dataAccess.DocumentPackages);

                            twsp.ValidateToolWrappersCollection();
                            twsp.LoadPackageToolWindows(twsp.m_LoadedPackage);
                            twsp.InitializeToolWindows(Mode.Empty);
                            twsp.ProcessDockingLayoutRestore(Mode.Empty);
                            twsp.ResetLayout();
                        }
                        // Refreshed in both branches, so after this rule m_LoadedPackage matches
                        // the document's current packages.
                        twsp.m_LoadedPackage = string.Join(".", twsp.m_dataAccess.DocumentPackages);
                    }
                }
                return RuleResult.Continue;
            }
        }
        #endregion //rule classes for property state

    }
}
