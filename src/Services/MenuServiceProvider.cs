/*
 * Builds the main menu and toolbars from registry nodes, keeps their states current, and sends
 * menu, toolbar and shortcut clicks to targets chosen by action type and invoked by reflection.
 * Items load per package into the unmerged _MenuItems tree, tagged with package and merge
 * priority, and RefreshRootMenuItems merges that tree into the visible _MainMenu. The main form's
 * Load builds the menu once the application-loaded state is true. Each document load saves the
 * toolbar layout under the old package key, rebuilds the menu and restores the layout for the new
 * key. PreFilterMessage maps key presses to shortcuts, and static builders clone main-menu items
 * into context menus.
 */
using System;
using System.Windows.Forms;
using System.Reflection;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;

using ComCtrlsNet;
using ComCtrlsNet.MenuCollections;

using ELDENIA.ADK.UI.Editors;
using ELDENIA.ADK.UI.BusinessClasses;
using ELDENIA.ADK.UI.ToolWindows;
using ELDENIA.ADK.UI.States;
using ELDENIA.ADK.UI.Registration;
using ELDENIA.ADK.UI.Toolbars;

using System.Linq;
using System.Text;
using System.Drawing;

namespace ELDENIA.ADK.UI.Services
{
    /// <summary>
    /// Registers the class as a service started on activation. The listed provider names match the
    /// services fetched through the Get...Service helpers below, and most of those helpers throw
    /// when their service is not running. Implementing IMessageFilter lets PreFilterMessage see
    /// keyboard messages before the focused control does.
    /// </summary>
    [ELDENIA.ADK.UI.Registration.ServiceProviderAttribute(
        ELDENIA.ADK.UI.Registration.ServiceStartup.OnActivate,
        "CRegistryServiceProvider",
        "CDataAccessServiceProvider",
        "CStateServiceProvider",
        "ToolWindowsServiceProvider",
        "StatusBarServiceProvider",
        "LocalSettingsServiceProvider",
        "GraphicsServiceProvider"
        )]
    public class MenuServiceProvider : IDisposable, IMessageFilter
    {
        #region Private members

        /// <summary>
        /// Service manager singleton captured in the constructor. Its Parent form hosts the menu,
        /// rebar and status bar, and its Services table resolves ServiceProvider and ToolWindow
        /// action targets by name or type.
        /// </summary>
        protected CServiceManager _SManager;

        /// <summary>
        /// Visible, merged menu. RefreshRootMenuItems refills it from _MenuItems, InitializeToolbar
        /// adds it as the first rebar band, and PreFilterMessage searches it for shortcuts.
        /// </summary>
        private MainMenuMSP _MainMenu;
        /// <summary>
        /// The four toolbar bands are keyed in the rebar by their type name. OnEditorChange,
        /// OnDocumentLoadedHandler and LoadToolbarsLayout use that key to show or hide a band, and
        /// GetListOfToolBars gives its entries the same key as their ID.
        /// </summary>
        protected ApplicationToolBarControl _ApplicationToolbar;
        protected ActivePackageToolBarControl _PackageToolbar;
        protected SolutionPackageToolBarControl _SolutionToolbar;
        protected ActiveEditorToolBarControl _EditorToolbar;

        /// <summary>
        /// Localized label source. It is reloaded with the integration and document package IDs
        /// whenever the menu is rebuilt or the culture state changes, and it is passed to every
        /// toolbar Reload.
        /// </summary>
        private MenuResourceHelper _ResHelp;

        /// <summary>
        /// Unmerged item tree in load order, one subtree per registry menu item, each item carrying
        /// its PackageID. The Release... methods prune it by package, and MenuItemByID searches it
        /// by FullID.
        /// </summary>
        protected MenuCommandCollection _MenuItems;

        /// <summary>
        /// Owns the rebar and serializes its layout into the string kept in _toolbarsLayout.
        /// </summary>
        protected ToolbarHandler _ToolbarHndlr;
        /// <summary>
        /// Last captured rebar layout. Captures are skipped while the main form is minimized, so
        /// SaveToolbarsLayout writes the layout from the last non-minimized state.
        /// </summary>
        protected string _toolbarsLayout;      

        /// <summary>
        /// Package IDs of the documents loaded at the last reload, kept so the outgoing layout can
        /// be saved under their joined key before the next load replaces them. The field is null
        /// until the first load, and SaveToolbarsLayout treats that as nothing to save.
        /// </summary>
        protected string[] _loadedPackagesID;

        /// <summary>
        /// Clipboard helper created with this instance; the Edit menu handlers and Parent_Activated
        /// delegate to it.
        /// </summary>
        private MenuClipboardHelper _menuClipboardHelper;
        /// <summary>
        /// Same form as _SManager.Parent, captured once so the handlers and Dispose use the form
        /// that received the subscriptions.
        /// </summary>
        private Form _mdiParentForm;
        
        #endregion 
        
        //*******************************************************************
        //construction & destruction

        public MenuServiceProvider()
        {
            // The whole setup sits in one try, so a failing step is reported and the remaining
            // steps are skipped, leaving the later fields null.
            try
            {
                _SManager = CServiceManager.Instance;
                _mdiParentForm = _SManager.Parent;
                _menuClipboardHelper = new MenuClipboardHelper(this);

                _MenuItems = new MenuCommandCollection();
                _MenuItems.OwnerControl = this;
                
                _MainMenu = new MainMenuMSP();
                _MainMenu.MdiContainer = _SManager.Parent;
                _MainMenu.MultiLine = false;               
                			
                // No document is loaded yet, so the resource helper starts with null package IDs.
                // ReInitializeMainMenu and CultureInfoHandler later reload it with real ones.
                _ResHelp = new MenuResourceHelper(GetRegistryService(), null, null);
                
                _mdiParentForm.SizeChanged += new EventHandler(_mdiParentForm_SizeChanged);
                // The host form's Load triggers the first menu build, and its size changes feed
                // the layout capture.
                _mdiParentForm.Load += new EventHandler(MainFormLoadedHandler);

                GetStatusBarService();
                // Must follow the creation of _MainMenu and _ResHelp. The toolbar setup adds the
                // main menu as a band and loads the application toolbar labels through the
                // resource helper.
                InitializeToolbar();
                              
                // These four subscriptions drive the rebuild cycle. Culture changes relabel items,
                // application unload saves the layout, document loads rebuild the menu and package
                // toolbars, and editor changes swap the editor toolbar.
                GetStateService().SubscribeState(new StateChangeHandler(CultureInfoHandler), "Application_CultureInfo", false);
                GetStateService().SubscribeState(new StateChangeHandler(ApplicationLoadedHandler), "Application_ApplicationLoaded", false);               
                GetStateService().SubscribeState(new StateChangeHandler(OnDocumentLoadedHandler), "DataAccess_DocumentLoaded", false);               
                GetStateService().SubscribeState(new StateChangeHandler(OnEditorChange), "EditorWindows_LastEditorChange", false);

                GetLocalSettingsService().LocalSettingsReset += new EventHandler(MenuServiceProvider_LocalSettingsReset);

                // Registering the filter routes keyboard messages for the whole application
                // through PreFilterMessage, which acts only while the main form is active and
                // focused.
                Application.AddMessageFilter(this);
                // Reactivating the main form refreshes the cut, copy and paste states through the
                // clipboard helper.
                _SManager.Parent.Activated += new EventHandler(Parent_Activated);
            }
            catch (Exception e) { CReports.ReportError(this, e); }
        }
                
        /// <summary>
        /// The flag keeps a second call from loading the package items into _MenuItems again;
        /// ReleaseMainMenu clears it so the next call reloads.
        /// </summary>
        private void InitializeMainMenu()
        {
            if (!_isMainMenuInitialized)
            {
                LoadMainMenuItems();
                RefreshRootMenuItems();
                _isMainMenuInitialized = true;
            }
        }

        /// <summary>
        /// Order matters: releasing first clears the items and the flag. The resource helper is
        /// then reloaded for the current ports' packages, and only after that are items loaded, so
        /// their labels use the new resources.
        /// </summary>
        private void ReInitializeMainMenu()
        {
            ReleaseMainMenu();
            _ResHelp.Reload(GetRegistryService(), GetDataAccessService().IntegrationPort.DocumentPackageID, 
                GetDataAccessService().DocumentPort.DocumentPackageID);
            InitializeMainMenu();
        }

        /// <summary>
        /// Refreshing after Clear merges an empty tree, so the visible menu is emptied too.
        /// </summary>
        private void ReleaseMainMenu()
        {
            _MenuItems.Clear();
            RefreshRootMenuItems();
            _isMainMenuInitialized = false;
        }

        /// <summary>
        /// Walks the roots backwards because pruning can remove items from the collection being
        /// indexed. Does nothing until the menu has been initialized.
        /// </summary>
        private void ReleaseMainMenuExceptPackage(string PackageID)
        {
            if(_isMainMenuInitialized)
            {
                for (int i = MenuItems.Count - 1; i >= 0; i--)
                {
                    MenuItemMSP mi = (MenuItemMSP)_MenuItems[i];
                    ReleaseSubitemsExceptPackage(mi, PackageID);
                }
                RefreshRootMenuItems();
            }
        }

        /// <summary>
        /// Removes an item whose package is neither "Application" nor the given one, together with
        /// its whole subtree. A kept item is searched recursively, so a package item nested under
        /// an application menu is removed while the application menu stays.
        /// </summary>
        private void ReleaseSubitemsExceptPackage(MenuItemMSP ParentItem, string PackageID)
        {
            if (ParentItem.PackageID != "Application" && ParentItem.PackageID != PackageID)
            {
                ParentItem.Remove();
            }
            else
            {
                for (int i = ParentItem.MenuItems.Count - 1; i >= 0; i--)
                {
                    MenuItemMSP mi = (MenuItemMSP)(ParentItem.MenuItems)[i];
                    ReleaseSubitemsExceptPackage(mi, PackageID);
                }
            }
        }

        /// <summary>
        /// Unlike ReleaseMainMenuExceptPackage, this runs regardless of the initialized flag and
        /// keeps the items of both currently loaded ports.
        /// </summary>
        private void ReleaseMainMenuExceptCurrentlyLoadedPackages()
        {
            for (int i = MenuItems.Count - 1; i >= 0; i--)
            {
                MenuItemMSP mi = (MenuItemMSP)_MenuItems[i];
                ReleaseSubitemsExceptCurrentlyLoadedPackages(mi);
            }
            RefreshRootMenuItems();
        }

        private void ReleaseSubitemsExceptCurrentlyLoadedPackages(MenuItemMSP ParentItem)
        {
            // An item survives if it belongs to "Application", the document port's package or the
            // integration port's package. The port IDs are read again for every item visited.
            if (ParentItem.PackageID != "Application" && 
                ParentItem.PackageID != GetDataAccessService().DocumentPort.DocumentPackageID &&
                ParentItem.PackageID != GetDataAccessService().IntegrationPort.DocumentPackageID)
            {
                ParentItem.Remove();
            }
            else
            {
                // Runs backwards so that removing index i does not shift the children still to be
                // visited.
                for (int i = ParentItem.MenuItems.Count - 1; i >= 0; i--)
                {
                    MenuItemMSP mi = (MenuItemMSP)(ParentItem.MenuItems)[i];
                    ReleaseSubitemsExceptCurrentlyLoadedPackages(mi);
                }
            }
        }

        /// <summary>
        /// MergeMenuItems combines the per-package trees, and the result replaces the visible
        /// menu's roots. Each root and its subtree is then re-evaluated, so states and list items
        /// are current before any popup.
        /// </summary>
        private void RefreshRootMenuItems()
        {
            _MainMenu.MenuItems.Refill(MenuItemsMergeSupport.MergeMenuItems(MenuItems).ToArray());
            foreach (MenuItemMSP mi in _MainMenu.MenuItems)
            {
                // A failing root is reported and the loop moves on to the next root.
                try { UpdateMenuItemStatus(mi); }
                catch (Exception e) { CReports.ReportError(e); }
                UpdateSubitemsStatus(mi);
            }
        }

        /// <summary>
        /// Each source gets its own merge priority. Application items get Level_1stDefault, the
        /// integration package Level_2ndModified, document-management custom items
        /// Level_3rdFramework and the document package Level_4thOptional.
        /// </summary>
        private void LoadMainMenuItems()
        {
            CDataAccessServiceProvider dataAccessService = GetDataAccessService();
            LoadMenuItems("Application", ComCtrlsNet.MenuItemEx.MergePriorityValues.Level_1stDefault);
            // A port whose package is "Application" is skipped so the application items are not
            // loaded twice.
            if (dataAccessService.DocumentPort.DocumentPackageID != "Application")
            {
                LoadMenuItems(dataAccessService.DocumentPort.DocumentPackageID, ComCtrlsNet.MenuItemEx.MergePriorityValues.Level_4thOptional);
            }
            if (dataAccessService.IntegrationPort.DocumentPackageID != "Application")
            {
                LoadMenuItems(dataAccessService.IntegrationPort.DocumentPackageID, ComCtrlsNet.MenuItemEx.MergePriorityValues.Level_2ndModified);
            }
            if (dataAccessService.IntegrationPort.DocumentManagement != null)
            {
                try
                {
                    // Custom items are tagged with the integration package ID, so
                    // ReleaseSubitemsExceptCurrentlyLoadedPackages keeps them while that package
                    // is loaded. A throwing document management loses only its own items.
                    LoadMenuItems(dataAccessService.IntegrationPort.DocumentManagement.GetCustomMenuItems(), null, dataAccessService.IntegrationPort.DocumentPackageID, ComCtrlsNet.MenuItemEx.MergePriorityValues.Level_3rdFramework);
                }
                catch (Exception e) 
                { 
                    CReports.ReportError(e); 
                }
            }
        }

        private void LoadMenuItems(string PackageID, MenuItemEx.MergePriorityValues mergePriority)
        {
            try
            {
                if (GetRegistryService() != null && PackageID != null && PackageID != "")
                {
                    LoadMenuItems(GetRegistryService().SelectNodes(
                        String.Format("//{0}/{1}[@{2}='{3}']/{4}/{5}",
                        "applicationPackages", "package",
                        "id", PackageID,
                        "mainMenu", "menuItem")),
                        null, PackageID, mergePriority);
                }
            }
            catch (Exception e) { CReports.ReportError(e); }
        }

        private void LoadMenuItems(IEnumerable<CRegistryNode> regMnuItems, MenuItemMSP parentMenuItem, string PackageID, MenuItemEx.MergePriorityValues mergePriority)
        {
            // A null node set adds nothing. Each node is built and added on its own, so one bad
            // node is reported and skipped while the rest still load.
            if (regMnuItems != null)
            {
                MenuItemMSP mnuItem;
                foreach (CRegistryNode mnuRegItem in regMnuItems)
                {
                    try
                    {
                        mnuItem = CreateMenuItemFromMenuRegNode(mnuRegItem, null, PackageID, mergePriority);
                        if (parentMenuItem != null)
                            parentMenuItem.MenuItems.Add(mnuItem);
                        else
                            MenuItems.Add(mnuItem);
                        // The item's state is evaluated only after it has been placed in its
                        // collection.
                        mnuItem.UpdateItemState(true);
                    }
                    catch (Exception e) { CReports.ReportError(e); }
                }
            }
        }

        /// <summary>
        /// Creates the rebar host and positions it before any band is added. Bands are then added
        /// in the order main menu, application, package, solution and editor toolbar.
        /// </summary>
        private void InitializeToolbar()
        {
            _ToolbarHndlr = new ToolbarHandler(_SManager.Parent);
            UpdateFrameworkControlsOrder();
            _ToolbarHndlr.Toolbars.Add(_MainMenu);                      
            
            _ApplicationToolbar = new ApplicationToolBarControl(OnToolbarItemClick);
			// Only the application toolbar is filled here. The package and solution toolbars are
			// filled in OnDocumentLoadedHandler, and the editor toolbar in OnEditorChange.
			_ApplicationToolbar.Reload("Application", "_PACKAGE", _ResHelp);
            _ToolbarHndlr.Toolbars.Add(_ApplicationToolbar);
            
            _PackageToolbar = new ActivePackageToolBarControl(OnToolbarItemClick);
            _ToolbarHndlr.Toolbars.Add(_PackageToolbar);

            _SolutionToolbar = new SolutionPackageToolBarControl(OnToolbarItemClick);
            _ToolbarHndlr.Toolbars.Add(_SolutionToolbar);

            _EditorToolbar = new ActiveEditorToolBarControl(OnToolbarItemClick);
            _ToolbarHndlr.Toolbars.Add(_EditorToolbar);

            // Every layout change is captured into _toolbarsLayout, so a later save has the
            // current arrangement.
            _ToolbarHndlr.Rebar.LayoutChanged += new EventHandler(Rebar_LayoutChanged);
        }
                        
        /// <summary>
        /// Resolves the service by type through the service manager on every call and throws when
        /// it is not registered.
        /// </summary>
        internal LocalSettingsServiceProvider GetLocalSettingsService()
        {
            LocalSettingsServiceProvider service = (_SManager.Services[typeof(LocalSettingsServiceProvider)] as LocalSettingsServiceProvider);
            if (service != null) return service;

            throw new Exception("Running Local Settings Service Provider is essential for MenuService");
        }
        
        /// <summary>
        /// The state service is cached after the first successful lookup. Until then every call
        /// retries the singleton and throws if it is missing.
        /// </summary>
        internal CStateServiceProvider GetStateService()
        {
            if (_stateService != null) return _stateService;

            _stateService = CStateServiceProvider.Instance;
            if (_stateService != null)
                return _stateService;


            throw new Exception("Running State Service Provider is essential for MenuService");
        }

        internal CRegistryServiceProvider GetRegistryService()
        {
            CRegistryServiceProvider service = CRegistryServiceProvider.Instance;
            if (service != null) return service;

            throw new Exception("Running Registry Service Provider is essential for MenuService");
        }
                        
        internal CDataAccessServiceProvider GetDataAccessService()
        {
            CDataAccessServiceProvider service = CDataAccessServiceProvider.Instance;
            if (service != null) return service;
            throw new Exception("Running DataAccess Service Provider is essential for MenuService");
        }

        internal GraphicsServiceProvider GetGraphicsService()
        {
            GraphicsServiceProvider service = GraphicsServiceProvider.Instance;
            if (service != null) return service;

            throw new Exception("Running Graphics Service Provider is essential for MenuService");
        }
               
        internal ToolWindowsServiceProvider GetToolWindowsService()
        {
            ToolWindowsServiceProvider service = ToolWindowsServiceProvider.Instance;
            if (service != null) return service;
         
            throw new Exception("Running ToolWindows Service Provider is essential for MenuService");
        }

        internal EditorWindowsServiceProvider GetEditorWindowsService()
        {
            EditorWindowsServiceProvider service = EditorWindowsServiceProvider.Instance;
            if (service != null) return service;

            throw new Exception("Running EditorWindows Service Provider is essential for MenuService");
        }
        
        /// <summary>
        /// Unlike the other getters, this returns whatever the singleton holds, including null,
        /// without throwing.
        /// </summary>
        internal StatusBarServiceProvider GetStatusBarService()
        {
            return StatusBarServiceProvider.Instance;
        }
                
        /// <summary>
        /// Builds one menu item and, recursively, its registry subtree, copying the state
        /// expressions and action fields from the node's attributes. Every child gets the same
        /// package and merge priority. Click and popup events are wired to this class, so all
        /// dispatch goes through OnMenuItemClick and OnMenuPopup.
        /// </summary>
        MenuItemMSP CreateMenuItemFromMenuRegNode(CRegistryNode RegMnuNode, MenuItemMSP ParentMenuCommand, string PackageID, MenuItemEx.MergePriorityValues mergePriority)
        {
            MenuItemMSP MnuCmd = new MenuItemMSP();
            MnuCmd.Click += OnMenuItemClick;
            MnuCmd.PopupStart += OnMenuPopup;
            MnuCmd.MergePriority = mergePriority;
            MnuCmd.PackageID = PackageID;
            MnuCmd.ImageList = GetGraphicsService().ImageList;
            // Without an iconID attribute, the image index is left at its default.
            if (RegMnuNode.Attributes["iconID"] != null)
                MnuCmd.ImageIndex = GetGraphicsService().GetPictureIndex(RegMnuNode.Attributes["iconID"]);

            MnuCmd.ID = RegMnuNode.Attributes["id"];
            MnuCmd.EnabledExpression = RegMnuNode.Attributes["enableState"];
            MnuCmd.VisibleExpression = RegMnuNode.Attributes[MenuGlobals.c_visibleStateAtt];
            MnuCmd.CheckedExpression = RegMnuNode.Attributes["checkState"];
            
            try
            {
                // A non-numeric mergeOrder is reported, and the item keeps its default merge
                // order.
                if (RegMnuNode.Attributes["mergeOrder"] != null)
                    MnuCmd.MergeOrder = Convert.ToInt32(RegMnuNode.Attributes["mergeOrder"]);
            }
            catch (Exception e) { CReports.ReportError(e); }

            // Separators get only the text "-", with no action, merge type, shortcut or children.
            // FilterSeparators recognizes them by that text.
            if (RegMnuNode.Attributes["itemType"] != "Separator")
            {
                MnuCmd.ActionClass = RegMnuNode.Attributes["actionClass"];
                MnuCmd.ActionMember = RegMnuNode.Attributes["actionMember"];
                MnuCmd.ActionParameter = RegMnuNode.Attributes["actionParameter"];
                MnuCmd.TextExpression = RegMnuNode.Attributes["defaultLabel"];
                MnuCmd.HintTextExpression = RegMnuNode.Attributes["toolTipExpression"];
                // An absent or unknown actionType falls back to ServiceProvider, so such an item
                // is dispatched to a service named by its actionClass.
                switch (RegMnuNode.Attributes["actionType"])
                {
                    case "ServiceProvider":
                        MnuCmd.ActionType = MenuItemEx.ActionTypeValues.ServiceProvider;
                        break;
                    case "EditorWindow":
                        MnuCmd.ActionType = MenuItemEx.ActionTypeValues.EditorWindow;
                        break;
                    case "BusinessClass":
                        MnuCmd.ActionType = MenuItemEx.ActionTypeValues.BusinessClass;
                        break;
                    case "ToolWindow":
                        MnuCmd.ActionType = MenuItemEx.ActionTypeValues.ToolWindow;
                        break;
                    case "DocumentManagement":
                        MnuCmd.ActionType = MenuItemEx.ActionTypeValues.DocumentManagement;
                        break;
                    case "Dialog":
                        MnuCmd.ActionType = MenuItemEx.ActionTypeValues.Dialog;
                        break;

                    default:
                        MnuCmd.ActionType = MenuItemEx.ActionTypeValues.ServiceProvider;
                        break;
                }

                // An absent or unknown mergeType becomes Add.
                switch (RegMnuNode.Attributes["mergeType"])
                {
                    case "Add":
                        MnuCmd.MergeType = MenuItemEx.MergeTypeValues.Add;
                        break;
                    case "Merge":
                        MnuCmd.MergeType = MenuItemEx.MergeTypeValues.Merge;
                        break;
                    case "Remove":
                        MnuCmd.MergeType = MenuItemEx.MergeTypeValues.Remove;
                        break;
                    case "Replace":
                        MnuCmd.MergeType = MenuItemEx.MergeTypeValues.Replace;
                        break;

                    default:
                        MnuCmd.MergeType = MenuItemEx.MergeTypeValues.Add;
                        break;
                }
                // Any other itemType leaves the item type at its default. ItemList items get their
                // children generated in UpdateMenuItemStatus.
                switch (RegMnuNode.Attributes["itemType"])
                {
                    case "ItemGroup":
                        MnuCmd.ItemType = MenuItemEx.ItemTypeValues.ItemGroup;
                        break;
                    case "ItemList":
                        MnuCmd.ItemType = MenuItemEx.ItemTypeValues.ItemList;
                        break;
                }
                string sc = RegMnuNode.Attributes["shortcut"];
                if (sc != null && sc != "")
                    MnuCmd.Shortcut = (Shortcut)Enum.Parse(typeof(Shortcut), RegMnuNode.Attributes["shortcut"], true);

                // Only direct menuItem children are read here; deeper levels come from the
                // recursive call.
                IEnumerable<CRegistryNode> submnu = RegMnuNode.SelectNodes("menuItem");
                foreach (CRegistryNode m in submnu)
                {
                    MnuCmd.MenuItems.Add(CreateMenuItemFromMenuRegNode(m, null, PackageID, mergePriority));
                }
            }
            else
            {
                MnuCmd.Text = "-";
            }
            return MnuCmd;
        }
        
        #region IDisposable Members

        /// <summary>
        /// Undoes the constructor's wiring inside one try whose catch discards exceptions, so a
        /// step that throws ends the sequence. Removing handlers with new delegate instances works
        /// because delegates compare equal by target and method.
        /// </summary>
        void IDisposable.Dispose()
        {
            try {
                Application.RemoveMessageFilter(this);
                _mdiParentForm.SizeChanged -= new EventHandler(_mdiParentForm_SizeChanged);
                _mdiParentForm.Load -= new EventHandler(MainFormLoadedHandler);
                _SManager.Parent.Activated -= new EventHandler(Parent_Activated);
                GetLocalSettingsService().LocalSettingsReset -= new EventHandler(MenuServiceProvider_LocalSettingsReset);
                if (_ToolbarHndlr != null) _ToolbarHndlr.Rebar.LayoutChanged -= new EventHandler(Rebar_LayoutChanged);
                
                // The form's menu is detached before the main menu is disposed.
                _SManager.Parent.Menu = null;

                GetStateService().UnsubscribeState(new StateChangeHandler(OnEditorChange), "EditorWindows_LastEditorChange");
                GetStateService().UnsubscribeState(new StateChangeHandler(OnDocumentLoadedHandler), "DataAccess_DocumentLoaded");
                GetStateService().UnsubscribeState(new StateChangeHandler(ApplicationLoadedHandler), typeof(Application_ApplicationLoaded));
                GetStateService().UnsubscribeState(new StateChangeHandler(CultureInfoHandler), typeof(Application_CultureInfo));

                if (_MainMenu != null) _MainMenu.Dispose();
                
                if (_ApplicationToolbar != null) _ApplicationToolbar.Dispose();
                if (_PackageToolbar != null) _PackageToolbar.Dispose();
                if (_SolutionToolbar != null) _SolutionToolbar.Dispose();
                if (_EditorToolbar != null) _EditorToolbar.Dispose();
                if (_menuClipboardHelper != null) _menuClipboardHelper.Dispose();
            }catch { }   
        }

        #endregion

        //--------------------------------
        public static MenuServiceProvider Instance
        {
            // Returns the registered instance, or null when none is registered. The static
            // context-menu helpers resolve references through it.
            get { return CServiceManager.Instance.Services[typeof(MenuServiceProvider)] as MenuServiceProvider; }
        }

        /// <summary>
        /// Scans from the end for a control whose exact type is StatusBar, so subclasses do not
        /// match. Returns -1 when there is none.
        /// </summary>
        private int GetStatusBarControlIndex(Form parent)
        {
            for (int i = parent.Controls.Count - 1; i >= 0; i--)
            {
                if (parent.Controls[i].GetType() == typeof(StatusBar))
                {
                    return i;
                }
            }
            return -1; 
        }

        /// <summary>
        /// Runs right after the rebar is created, before any band is added to it.
        /// </summary>
        private void UpdateFrameworkControlsOrder()
        {
            Form parent = _SManager.Parent;

            // Add toolbars before statusbar
            int statusBarIndex = parent.Controls.GetChildIndex(this.GetStatusBarService().Statusbar, false);
            // With false as its second argument, GetChildIndex returns -1 instead of throwing when
            // the status bar is not a child of the form. In that case the rebar keeps its
            // position; otherwise it takes the status bar's index.
            if (statusBarIndex != -1)
                parent.Controls.SetChildIndex(_ToolbarHndlr.Rebar, statusBarIndex);

            // Place rebar over toolWindows
            this.GetToolWindowsService().DockingManager.BackControl = _ToolbarHndlr.Rebar;

        }

        /// <summary>
        /// True between a load of the package items and the next release. Checked by
        /// InitializeMainMenu and ReleaseMainMenuExceptPackage.
        /// </summary>
        protected bool _isMainMenuInitialized = false;

        #region Public members

        /// <summary>
        /// Exposes the unmerged tree, not the merged items shown in the menu bar.
        /// </summary>
        public MenuCommandCollection MenuItems { get { return _MenuItems; } }
        public MainMenuEx MainMenu { get { return _MainMenu; } }

        internal MenuClipboardHelper ClipboardHelper
        {
            get { return _menuClipboardHelper; }
        }
        #endregion

        #region Private members

        /// <summary>
        /// Cache filled by GetStateService.
        /// </summary>
        private CStateServiceProvider _stateService;

        #endregion

        //******************************************************************* 
        //event for client

        public event Action<IMenuItem> MenuItemClicked;
        
        //*******************************************************************
        // Event handlers 

        private void OnMenuPopup(MenuItemEx Sender)
        {
            // Popup events are raised as MenuItemEx, and the cast assumes the item is a
            // MenuItemMSP, which is the type CreateMenuItemFromMenuRegNode wires.
            OnMenuPopup((MenuItemMSP)Sender);
        }
        /// <summary>
        /// Only a main-menu root re-evaluates on popup, and it refreshes its whole subtree, so
        /// popups of nested submenus do no extra work.
        /// </summary>
        private void OnMenuPopup(MenuItemMSP Sender)
        {
            try
            {
                if (Sender.IsMainMenuRoot)
                {
                    UpdateMenuItemStatus(Sender);
                    UpdateSubitemsStatus(Sender);
                    FilterSeparators(Sender);
                }                
            }
            catch (Exception Exc) 
            { 
                CReports.ReportError(this, Exc);
            }
        }

        /// <summary>
        /// The item's ID is used as the tool window key, and that tool's visibility is toggled.
        /// </summary>
        private void OnToolWindowMenuItemClick(object Sender, EventArgs e)
        {
            try
            {
                string toolID = ((MenuItemMSP)Sender).ID;
                ELDENIA.ADK.UI.ToolWindows.ToolWindow tool = GetToolWindowsService().ToolWindows[toolID];

                if (tool.IsToolVisible) 
                    tool.HideTool();
                else 
                    tool.ShowTool();
            }
            catch (Exception Exc) 
            {
                CReports.ReportError(this, Exc);
            }
        }

        //*******************************************************************
        /// <summary>
        /// Show or hide a given bar, switch the Checked status
        /// Event handler for toolbars.
        /// </summary>
        private void OnToolBarMenuItemClick(object Sender, EventArgs e)
        {
            try
            {
                // The item ID is the band key; GetListOfToolBars sets it to the toolbar's type
                // name.
                string id = ((MenuItemEx)Sender).ID;
                BandWrapper bw = _ToolbarHndlr.Rebar.Bands[id];
                // A hidden band becomes visible and a visible one hidden, and the band is then
                // aligned left.
                bw.Visible = !bw.Visible;
                bw.AlignLeft();
            }
            catch (Exception Exc) 
            {
                CReports.ReportError(this, Exc);
            }
        }

        //*******************************************************************
        private void OnEditorWindowMenuItemClick(object Sender, EventArgs e)
        {
            try
            {
                // Items whose Tag is not an EditorWindow are ignored.
                EditorWindow window = ((MenuItemMSP)Sender).Tag as EditorWindow;
                if (window!=null)
                {
                    window.Activate();
                }
            }
            catch (Exception Exc) 
            {
                CReports.ReportError(this, Exc);
            }
        }

        /// <summary>
        /// On Select, the editor toolbar is reloaded only when the selected data is the active
        /// editor's data, and the editor band is shown only if the toolbar then has controls. On
        /// Close, the band is hidden and emptied when the closed data was the active editor's or no
        /// editor window remains.
        /// </summary>
        private void OnEditorChange(StateBase state)
        {
            EditorWindows_LastEditorChange actEditor = state as EditorWindows_LastEditorChange;

            EditorWindow activeEditorWindow = EditorWindowsServiceProvider.Instance.ActiveEditorWindow;

            if (actEditor.Action == EditorChangeAction.Select)
            {
                if (activeEditorWindow != null && 
                    activeEditorWindow.DataObject != null && 
                    activeEditorWindow.DataObject.ID == actEditor.Data.ID)
                {
                    // With a null EditorId, Reload is not called, and the visibility check below
                    // runs on the existing contents.
                    if (actEditor.EditorId != null)
                        _EditorToolbar.Reload(
                            GetDataAccessService().DocumentPort.DocumentPackageID, 
                            actEditor.EditorId, _ResHelp);
                    
                    BandWrapper bw = _ToolbarHndlr.Rebar.Bands[typeof(ActiveEditorToolBarControl).Name];
                    bw.Visible = _EditorToolbar.Controls.Count > 0;
                    bw.AlignLeft();
                }
            }
            else if (actEditor.Action == EditorChangeAction.Close)
            {
                // Closing a background editor leaves the active editor's toolbar alone, unless
                // that was the last window.
                if ((activeEditorWindow != null && 
                    activeEditorWindow.DataObject != null && 
                    activeEditorWindow.DataObject.ID == actEditor.Data.ID) ||
                    EditorWindowsServiceProvider.Instance.EditorWindows.Count == 0)
                {
                    BandWrapper bw = _ToolbarHndlr.Rebar.Bands[typeof(ActiveEditorToolBarControl).Name];
                    bw.Visible = false;
                    bw.AlignLeft();
                    _EditorToolbar.RemoveAll();
                }
            }
        }

        /// <summary>
        /// The layout is saved under the previous package key before _loadedPackagesID is replaced,
        /// so each package combination keeps its own arrangement. Example: going from packages A
        /// and B to C saves under "A.B", rebuilds the menu and then loads the layout stored under
        /// "C".
        /// </summary>
        private void OnDocumentLoadedHandler(StateBase State)
        {
            DataAccess_DocumentLoaded documentLoaded = State as DataAccess_DocumentLoaded;
            if (documentLoaded != null)
            {
                SaveToolbarsLayout(_loadedPackagesID);
                _loadedPackagesID = GetDataAccessService().DocumentPackages;
                ReInitializeMainMenu();
                LoadToolbarsLayout();

                // A port without a document root has its toolbar hidden and emptied. Otherwise the
                // toolbar is reloaded for that port's package in the "_PACKAGE" context.
                if (GetDataAccessService().IntegrationPort.DocumentRoot == null)
                {
                    _ToolbarHndlr.Rebar.Bands[typeof(SolutionPackageToolBarControl).Name].Visible = false;
                    _SolutionToolbar.RemoveAll();
                }
                else
                {
                    _SolutionToolbar.Reload(GetDataAccessService().IntegrationPort.DocumentPackageID, "_PACKAGE", _ResHelp);
                }

                if (GetDataAccessService().DocumentPort.DocumentRoot == null)
                {
                    _ToolbarHndlr.Rebar.Bands[typeof(ActivePackageToolBarControl).Name].Visible = false;
                    _PackageToolbar.RemoveAll();
                }
                else
                {
                    _PackageToolbar.Reload(GetDataAccessService().DocumentPort.DocumentPackageID, "_PACKAGE", _ResHelp);
                }
            }
        }
        
        private void _mdiParentForm_SizeChanged(object sender, EventArgs e)
        {
            // The layout is captured only while the window is not minimized, so a minimized window
            // does not overwrite the last captured arrangement.
            if (_mdiParentForm.WindowState != FormWindowState.Minimized)
            {
                _toolbarsLayout = _ToolbarHndlr.SaveLayout();
            }
        }

        private void Rebar_LayoutChanged(object sender, EventArgs e)
        {
            // Same rule as the resize handler: a layout change while minimized leaves the previous
            // capture in place.
            if (_mdiParentForm.WindowState != FormWindowState.Minimized)
            {
                _toolbarsLayout = _ToolbarHndlr.SaveLayout();
            }
        }

        /// <summary>
        /// The key is the loaded package IDs joined by dots, for example "A.B". The stored layout
        /// is applied only while the main form is visible.
        /// </summary>
        private void LoadToolbarsLayout()
        {
            string packages = string.Join(".", GetDataAccessService().DocumentPackages);
            string layout = GetLocalSettingsService().GetLocalSettingsXml(packages, "toolBarLayout");

            if (CServiceManager.Instance.Parent.Visible)
            {
                _ToolbarHndlr.LoadLayout(layout);
                // The main menu band is forced visible after the stored layout is applied.
                _ToolbarHndlr.Rebar.Bands[_MainMenu.GetType().Name].Visible = true;
                // Bands for ports without a document root are hidden after the stored layout is
                // applied, overriding whatever that layout set for them.
                if (CDataAccessServiceProvider.Instance.DocumentPort.DocumentRoot == null)
                {
                    _ToolbarHndlr.Rebar.Bands[typeof(ActivePackageToolBarControl).Name].Visible = false;
                }
                if (CDataAccessServiceProvider.Instance.IntegrationPort.DocumentRoot == null)
                {
                    _ToolbarHndlr.Rebar.Bands[typeof(SolutionPackageToolBarControl).Name].Visible = false;
                }
            }
        }

        private void SaveToolbarsLayout(string[] documentLayoutID)
        {
            // A null package list joins to "", which skips the save, so the first document load
            // writes nothing.
            string docLayoutID = documentLayoutID != null ? string.Join(".", documentLayoutID) : "";

            // Saving also requires a visible main form. When the form is minimized, the last
            // captured layout is written instead of a fresh one.
            if (!string.IsNullOrEmpty(docLayoutID) && CServiceManager.Instance.Parent.Visible)
            {
                if (_mdiParentForm.WindowState != FormWindowState.Minimized)
                {
                    _toolbarsLayout = _ToolbarHndlr.SaveLayout();
                }                

                GetLocalSettingsService().SetLocalSettingsXml(docLayoutID, "toolBarLayout", this._toolbarsLayout);
            }
        }

        private void ApplicationLoadedHandler(StateBase State)
        {
            StateBoolean applicationLoaded = State as StateBoolean;
            // Acts only when the application-loaded state becomes false: the layout is saved for
            // the current packages and the application toolbar is emptied.
            if (applicationLoaded != null && !applicationLoaded.Value)
            {
                SaveToolbarsLayout(_loadedPackagesID);
                _ApplicationToolbar.RemoveAll();
            }
        }

        private void MainFormLoadedHandler(object sender, EventArgs e)
        {
            // The menu is built here only if the application-loaded state is already true when the
            // form loads.
            StateBoolean application_loaded = GetStateService().GetState(typeof(Application_ApplicationLoaded)) as StateBoolean;
            if (application_loaded.Value)
            {
                InitializeMainMenu();
                LoadToolbarsLayout();
                // Recorded after the layout load, so the next document load or unload saves under
                // these packages.
                _loadedPackagesID = GetDataAccessService().DocumentPackages;
            }
        }

        private void CultureInfoHandler(StateBase State)
        {
            // Resources are reloaded before any item re-evaluates its text, and the merged menu is
            // refilled afterwards so the visible items carry the new labels.
            _ResHelp.Reload(GetRegistryService(), GetDataAccessService().IntegrationPort.DocumentPackageID, GetDataAccessService().DocumentPort.DocumentPackageID);
            // Only root items are re-evaluated here; RefreshRootMenuItems then updates the merged
            // roots and their subtrees.
            foreach (MenuItemMSP mi in _MenuItems)
            {
                mi.UpdateItemState(true);
            }

            RefreshRootMenuItems();
            _ApplicationToolbar.UpdateCultureInfo(_ResHelp);
            _PackageToolbar.UpdateCultureInfo(_ResHelp);
            _SolutionToolbar.UpdateCultureInfo(_ResHelp);
            _EditorToolbar.UpdateCultureInfo(_ResHelp);
        }
        #region Menu Event handlers

        /// <summary>
        /// Menu Click events arrive here with a MenuItemEx sender. Cast failures and action
        /// failures are both reported rather than thrown.
        /// </summary>
        public void OnMenuItemClick(object Sender, EventArgs e)
        {
            try { OnMenuItemClick((ComCtrlsNet.MenuItemEx)Sender); }
            catch (Exception Exc) { CReports.ReportError(this, Exc); }
        }

        //*******************************************************************
        //*******************************************************************
        public void OnToolbarItemClick(object Sender, ToolBarButtonClickEventArgs e)
        {
            // Toolbar buttons go through the same dispatch as menu items, and the button's state
            // is updated after the action runs.
            try
            {
                OnMenuItemClick((ToolBarButtonEx)e.Button);
                ((ToolBarButtonEx)e.Button).UpdateState();
            }
            catch (Exception Exc) { CReports.ReportError(this, Exc); }
        }

        //*******************************************************************
        //OnMenuItemClick ... this event handler handles all MenuItems which did raise it's Click-event
        protected void OnMenuItemClick(ComCtrlsNet.IMenuItem mnuItem)
        {
            // The client event fires before the action, even if the action later fails or finds no
            // target.
            OnMenuItemClicked(mnuItem);

            // Dialog items are looked up by FullID in the application service; if no dialog is
            // found, nothing happens.
            if (mnuItem.ActionType == MenuItemEx.ActionTypeValues.Dialog)
            {
                IDocumentDialog dialog = ApplicationServiceProvider.Instance.GetDialog(mnuItem.FullID);
                if (dialog != null)
                {
                    dialog.ShowDocumentDialog(null);
                }
            }
            else
            {
                //get the Service/Object, which shall action be invoked
                object MyService = null;
                // Lookup failures are reported with the action type, class and full ID. A null
                // target leaves the click without any action.
                try { MyService = InvokeActionClassInstance(mnuItem, _SManager); }
                catch (Exception Exc) { 
                    CReports.ReportError(this, String.Format(
                    "Wrong ActionType \"{0}\" or ActionClass \"{1}\" argument of MenuItem {2}.", 
                    mnuItem.ActionType, mnuItem.ActionClass, mnuItem.FullID), Exc); 
                }

                //invoke the ActionMember
                if (MyService != null)
                {
                    try
                    {
                        // The method name comes from the item's actionMember attribute, and the
                        // method receives the item as its sender.
                        InvokeOnClickMethod(MyService, mnuItem.ActionMember, mnuItem, EventArgs.Empty);
                    }
                    catch (Exception Exc)
                    {
                        CReports.ReportError(this, String.Format("Method {0} required by MenuItem {1} failed or doesn't exist.",
                            mnuItem.ActionMember, mnuItem.FullID), Exc);
                    }
                }
            }
        }

        /// <summary>
        /// Overridable hook that raises MenuItemClicked. A throwing subscriber is reported and does
        /// not stop the action.
        /// </summary>
        protected virtual void OnMenuItemClicked(IMenuItem mnuItem)
        {
            try
            {
                // Let the client know.
                if (MenuItemClicked != null)
                {
                    MenuItemClicked(mnuItem);
                }
            }
            catch (Exception Exc) { CReports.ReportError(this, Exc); }
        }
        //#############################################################
        //*******************************************************************
        //get instance of the ActionClass...
        public object InvokeActionClassInstance(IMenuItem MnuItem, CServiceManager SManager)
        {
            return InvokeActionClassInstance(
                MnuItem.ActionType,
                MnuItem.ActionClass,
                SManager);
        }

        /// <summary>
        /// Chooses the click target by action type. ServiceProvider looks up a service by name,
        /// ToolWindow finds a tool window by ID, and DocumentManagement creates an instance from
        /// the assembly named in the registry. BusinessClass reads a BCBase from the state named
        /// ActionClass, and EditorWindow returns the active editor only if its editor ID matches.
        /// Dialog and any other type give null.
        /// </summary>
        private object InvokeActionClassInstance(ComCtrlsNet.MenuItemEx.ActionTypeValues ActionType, string ActionClass, CServiceManager SManager)
        {
            //get the Service/Object, which shall action be invoked
            switch (ActionType)
            {
                case MenuItemEx.ActionTypeValues.ServiceProvider:
                    return SManager.Services[ActionClass];

                case MenuItemEx.ActionTypeValues.ToolWindow:
                    ToolWindowsServiceProvider ToolService = SManager.Services[typeof(ToolWindowsServiceProvider)] as ToolWindowsServiceProvider;
                    if (ToolService != null)
                        return ToolService.ToolWindows[ActionClass];

                    return null;
                case MenuItemEx.ActionTypeValues.DocumentManagement:
                    // Selects documentManagement nodes under documentManagements whose class
                    // attribute equals ActionClass. More than one match throws, and no match
                    // returns null.
                    CRegistryNode dmNode = null;

                    // look up the class in the registry
                    foreach (CRegistryNode node in (
                        GetRegistryService().SelectNodes(
                            String.Format("//{0}/{1}[@{2}='{3}']",
                            "documentManagements", "documentManagement",
                            "class", ActionClass))))
                    {
                        if (dmNode == null)
                            dmNode = node;
                        else
                            throw new Exception(String.Format(
                                "DocumentManagement class '{0}' is not unique in registry file", ActionClass));
                    }
                    if (dmNode == null)
                        return null;

                    // A missing assembly attribute and an empty one throw different exceptions,
                    // both of which the caller reports.
                    string assemblyName = dmNode.Attributes["assembly"];
                    if (assemblyName == null)
                        throw new NullReferenceException(String.Format(
                            "Incorrect assembly name of class '{0}' returned from registry file", ActionClass));
                    if (assemblyName == "")
                        throw new Exception(String.Format(
                            "Empty assembly name of class '{0}' returned from registry file", ActionClass));

                    Type type = ReflectionHelper.GetTypeFromAssembly(assemblyName, ActionClass);
                    if (type == null)
                        throw new NullReferenceException(String.Format(
                            "Type of '{0}' class was not created successfuly", ActionClass));

                    // A new instance is created on every call, with no constructor arguments
                    // passed.
                    return ReflectionHelper.CreateInstance(type, null);
                case MenuItemEx.ActionTypeValues.BusinessClass:
                    // A missing state, or one that is not a StateObject, gives null, and so does a
                    // value that is not a BCBase.
                    StateObject so = GetStateService().GetState(ActionClass) as StateObject;
                    if (so == null) return null;

                    return so.Value as BCBase;

                case MenuItemEx.ActionTypeValues.EditorWindow:
                    EditorWindow editorWindow = GetEditorWindowsService().ActiveEditorWindow;
                    // Only the active editor is a candidate, so an inactive editor with a matching
                    // ID is not found.
                    return editorWindow != null && editorWindow.Editor.ID == ActionClass ? editorWindow : null;

            }
            return null;
        }


        /// <summary>
        /// Calls MethodName on the target by reflection with the arguments (Sender, e). The member
        /// must be an instance method, public or not, whose two parameters accept those arguments;
        /// a missing method throws for the caller to report. The return value is always null.
        /// </summary>
        public object InvokeOnClickMethod(object MyService, string MethodName, object Sender, EventArgs e)
        {
            EditorWindow window = EditorWindowsServiceProvider.Instance.ActiveEditorWindow;
            // While the active editor holds a data object of type "Optimization", the start and
            // stop simulation handlers go to the service registered as
            // "OptimizationServiceProvider" instead of the item's own target.
            if (window != null && window.DataObject != null && string.Equals(window.DataObject.Type, "Optimization"))
            {
                if (string.Equals(MethodName, "StartSimulationWithMenuHandler") || string.Equals(MethodName, "StopSimulationWithMenuHandler"))
                {
                    MyService = InvokeActionClassInstance(MenuItemEx.ActionTypeValues.ServiceProvider, "OptimizationServiceProvider", _SManager);
                }
            }

            MyService.GetType().InvokeMember(MethodName,
                BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.InvokeMethod,
                null, MyService, new object[] { Sender, e });
            
            return null;
        }
        #endregion
        //--------------------------------------------------------
        //test

        public void TempMethod(object Sender, EventArgs e)
        {
            // Shows the menu item's text or the toolbar button's tooltip; any other sender shows
            // nothing.
            if (Sender is ComCtrlsNet.MenuItemEx)
                MessageBox.Show("MenuService TempMethod started by MenuItem titled: \"" + ((MenuItemEx)Sender).Text + "\"");
            else if (Sender is ToolBarButtonEx)
                MessageBox.Show("MenuService TempMethod started by ToolbarButton titled: \"" + ((ToolBarButtonEx)Sender).ToolTipText + "\"");
        }
        //=======================================================================
        //THE EDIT MENU
        [MenuItemServiceProviderMethodAttribute(
          "Edit/Copy", "&Copy", 24000,
          "Copy", "Copy to clipboard", Shortcut.CtrlC,
          "state.MenuService_CopyEnabled", "true", null, MenuItemMergeType.Merge, null, null)]
        public void OnCopyItem(object Sender, EventArgs e)
        {
          // Failures in the clipboard helper are reported here, so the menu dispatch never sees
          // them.
          try
          {
            _menuClipboardHelper.OnCopyItem(Sender);
          }
          catch (Exception ex)
          {
            CReports.ReportError("Copy operation failed", ex);
          }
        }

        /// <summary>
        /// The attribute carries Edit/Cut with Ctrl+X and an enable expression on a state value.
        /// The handler delegates to the clipboard helper and reports its failures.
        /// </summary>
        [MenuItemServiceProviderMethodAttribute(
          "Edit/Cut", "Cu&t", 22000,
          "Cut", "Cut to clipboard", Shortcut.CtrlX,
          "state.MenuService_CutEnabled", "true", null, MenuItemMergeType.Merge, null, null)]
        public void OnCutItem(object Sender, EventArgs e)
        {
          try
          {
            _menuClipboardHelper.OnCutItem(Sender);
          }
          catch (Exception ex)
          {
            CReports.ReportError("Cut operation failed", ex);
          }
        }

        /// <summary>
        /// Paste follows the same pattern as copy and cut, bound to Ctrl+V with its own enable
        /// state.
        /// </summary>
        [MenuItemServiceProviderMethodAttribute(
          "Edit/Paste", "&Paste", 26000,
          "Paste", "Paste from clipboard", Shortcut.CtrlV,
          "state.MenuService_PasteEnabled", "true", null, MenuItemMergeType.Merge, null, null)]
        public void OnPasteItem(object Sender, EventArgs e)
        {
          try
          {
            _menuClipboardHelper.OnPasteItem(Sender);
          }
          catch (Exception ex)
          {
            CReports.ReportError("Paste operation failed", ex);
          }
        }

        //-----------------------------------------------
        public void ShowServiceOverview(object Sender, EventArgs e)
        {
            // Opens the service manager's overview dialog.
            _SManager.ShowOverviewDialog();
        }
       
        //*******************************************************************
        //=============== THE VIEW MENU                       

        public void MainMenuToStringDebug(object Sender, EventArgs e)
        {
            // Copies the FullToString dump, with both the unmerged and the merged trees, to the
            // clipboard.
            Clipboard.SetDataObject(FullToString());
        }

        public void MainMenuToCzech(object Sender, EventArgs e)
        {
            // Sets the thread's UI culture and then publishes it as the Application_CultureInfo
            // state. CultureInfoHandler is subscribed to that state, so the menus and toolbars are
            // relabelled.
            Thread.CurrentThread.CurrentUICulture = new CultureInfo("cs");
            GetStateService().SetState(new Application_CultureInfo(Thread.CurrentThread.CurrentUICulture));
        }

        public void MainMenuToEnglish(object Sender, EventArgs e)
        {
            // Same as the Czech handler, with the "en" culture.
            Thread.CurrentThread.CurrentUICulture = new CultureInfo("en");
            GetStateService().SetState(new Application_CultureInfo(Thread.CurrentThread.CurrentUICulture));
        }
        
        //*******************************************************************
        //******************************************************************* 
        //private implementation

        private MenuItemMSP MenuItemByID(string MenuItemID)
        {
            // Searches the unmerged tree depth-first, with roots in load order. The first item
            // whose FullID matches wins, and null means no match.
            MenuItemMSP tmp = null;
            
            foreach (MenuItemMSP mi in _MenuItems)
            {
                tmp = MenuItemByID(MenuItemID, mi); 
                if (tmp != null) return tmp;
            }
            
            return null;
        }

        private MenuItemMSP MenuItemByID(string MenuItemID, MenuItemMSP MnuCommand)
        {
            MenuItemMSP tmp = null;
            
            // Matches on FullID, not on ID.
            if (MnuCommand.FullID == MenuItemID)
                return MnuCommand;

            foreach (MenuItemMSP mi in MnuCommand.MenuItems)
            {
                tmp = MenuItemByID(MenuItemID, mi); 
                if (tmp != null) return tmp;
            }
            return null;
        }

        internal void UpdateSubitemsStatus(MenuItemEx ParentItem)
        {
            // For each child, updates its own state, then its subtree, then its separators, so
            // FilterSeparators sees the final visibility of that child's items.
            foreach (MenuItemEx MnuItem in ParentItem.MenuItems)
            {
                UpdateMenuItemStatus(MnuItem);
                UpdateSubitemsStatus(MnuItem);
                FilterSeparators(MnuItem);
            }
        }

        /// <summary>
        /// Clones the unmerged item found by FullID and evaluates the clone's states. Unlike
        /// GetContextItemByKey, a missing ID throws.
        /// </summary>
        public MenuItemEx CloneMainMenuItem(string menuItemKey)
        {
            MenuItemEx menuItem = null;
            MenuItemEx menuItemMain = MenuItemByID(menuItemKey);

            if (menuItemMain != null)
            {
                menuItem = (MenuItemMSP)menuItemMain.Clone();
                // We will be Checking by registry ID however we need full depth ID afterwards.
                menuItem.ID = menuItemKey;
                UpdateMenuItemStatus(menuItem);
                UpdateSubitemsStatus(menuItem);
            }
            else
                throw new Exception("Can't locate MainMenu item ID=\"" + menuItemKey + "\" referred by ContextMenu item");

            return menuItem;
        }

        public ToolStripItem GetContextItemByKey(string menuItemKey, bool isDefault = false)
        {
            // Returns null when the key is not found. With isDefault, the item's font is made
            // bold.
            ToolStripItem toolStripItem = null;
            MenuItemMSP menuItemMain = MenuItemByID(menuItemKey);
            if (menuItemMain != null)
            {
                toolStripItem = menuItemMain.CreateToolStripItem();
                if (isDefault)
                {
                    toolStripItem.Font = new Font(toolStripItem.Font, FontStyle.Bold);
                }
            }
            return toolStripItem;
        }
        /// <summary>
        /// Builds the menu items that show or hide the application and package toolbars
        /// </summary>
        [MenuItemListAttribute(
            "View/ToolBars", "Tool&bars", 14000,
            MenuItemMergeType.Merge, null)
        ]
        public MenuItemEx[] GetListOfToolBars()
        {
            // The application toolbar entry is added first, then one entry per matching package
            // toolbar. Each entry's ID is the toolbar's type name, which is the band key
            // OnToolBarMenuItemClick uses, and Checked mirrors the band's visibility.
            ArrayList subitems = new ArrayList();
            // A missing resource falls back to a fixed English label.
            string label = _ResHelp.GetString("ApplicationToolbar");
            if (string.IsNullOrEmpty(label))
                label = "APPLICATION TOOLBAR";

            MenuItemEx newItem = new MenuItemEx(label, OnToolBarMenuItemClick);
            newItem.MergeOrder = 50010;
            newItem.ID = _ApplicationToolbar.GetType().Name;
            if (_ApplicationToolbar.Band != null)
                newItem.Checked = _ApplicationToolbar.Band.Visible;
            else
                newItem.Checked = false;
            subitems.Add(newItem);

            // Placeholder {0} is the toolbar context, and {1} and {2} are the document and
            // integration package IDs. The query matches toolbar nodes with contextID "_PACKAGE"
            // under a non-Application package loaded in either port.
            foreach (CRegistryNode pckg in CRegistryServiceProvider.Instance.SelectNodes(String.Format("//package[@id!='Application' and (@id='{1}' or @id='{2}')]/toolbar[@contextID='{0}']", "_PACKAGE",
                GetDataAccessService().DocumentPort.DocumentPackageID, GetDataAccessService().IntegrationPort.DocumentPackageID)))
            {
                string pckgId = pckg.ParentNode.Attributes["id"];
                // The "Solution" package maps to the solution toolbar, and any other package to
                // the active-package toolbar, labelled by the resource string for its package ID.
                if (pckgId == "Solution")
                {
                    label = _ResHelp.GetString("SolutionToolbar");
                    if (string.IsNullOrEmpty(label))
                        label = "SOLUTION TOOLBAR";

                    MenuItemEx item = new MenuItemEx(label, OnToolBarMenuItemClick);
                    item.ID = _SolutionToolbar.GetType().Name;
                    item.MergeOrder = 50020;
                    if (_SolutionToolbar.Band != null)
                        item.Checked = _SolutionToolbar.Band.Visible;
                    else
                        item.Checked = false;

                    // An empty toolbar gives a disabled entry.
                    if (_SolutionToolbar.Controls.Count == 0) item.Enabled = false;
                    subitems.Add(item);
                }
                else
                {
                    label = _ResHelp.GetString(pckgId);
                    if (string.IsNullOrEmpty(label))
                        label = "PACKAGE TOOLBAR";

                    MenuItemEx item = new MenuItemEx(label, OnToolBarMenuItemClick);
                    item.ID = _PackageToolbar.GetType().Name;
                    item.MergeOrder = 50030;
                    if (_PackageToolbar.Band != null)
                        item.Checked = _PackageToolbar.Band.Visible;
                    else
                        item.Checked = false;
                    // The package entry is disabled when the document port holds the application
                    // package or when the package toolbar is empty.
                    if (GetDataAccessService().DocumentPort.DocumentPackageID == "Application") item.Enabled = false;
                    if (_PackageToolbar.Controls.Count == 0) item.Enabled = false;
                    subitems.Add(item);
                }
            }
            return (MenuItemEx[])subitems.ToArray(typeof(MenuItemEx));
        }

        //*******************************************************************
        //*******************************************************************
        internal void UpdateMenuItemStatus(MenuItemEx MnuItem)
        {
            // For ItemList items, regenerates the dynamic children. Previously generated children
            // are removed, the target is resolved as for a click, and ActionMember is invoked with
            // no arguments and is cast to MenuItemEx[]. Every item then re-evaluates its own
            // state, and errors are reported.
            try
            {
                if ((MnuItem.ItemType & MenuItemEx.ItemTypeValues.ItemList) != 0)
                {
                    int i;
                    //remove all auto generated items, so only unique recently obtained items are regenerated
                    for (i = MnuItem.MenuItems.Count - 1; i >= 0; i--)
                    {
                        if (MnuItem.MenuItems[i].AutoGeneratedItem)
                            MnuItem.MenuItems.RemoveAt(i);
                    }

                    object MyService = InvokeActionClassInstance(MnuItem, _SManager);
                    MenuItemEx[] subItems = (MenuItemEx[])MenuReflectionHelper.InvokeMethod(MyService, MnuItem.ActionMember, null);

                    if (subItems != null && subItems.Length > 0)
                    {
                        // Separators are added only when static children exist. Example: generated
                        // orders 50010 and 50030 give separators at 50009 and 50031, so after
                        // sorting the generated block sits between them.
                        if (MnuItem.MenuItems.Count > 0)
                        {
                            //min merge order
                            int minOrd = 1000000;
                            int maxOrd = -1000000;
                            foreach (MenuItemEx temp in subItems)
                            {
                                if (temp.MergeOrder < minOrd) minOrd = temp.MergeOrder;
                                if (temp.MergeOrder > maxOrd) maxOrd = temp.MergeOrder;
                            }
                            //Separator item
                            MenuItemMSP separatorItemTop = MenuItemMSP.CreateSeparatorItem(minOrd - 1);
                            MenuItemMSP separatorItemBottom = MenuItemMSP.CreateSeparatorItem(maxOrd + 1);
                            separatorItemTop.AutoGeneratedItem = true;
                            separatorItemBottom.AutoGeneratedItem = true;

                            MnuItem.MenuItems.Add(separatorItemTop);
                            MnuItem.MenuItems.Add(separatorItemBottom);
                        }

                        foreach (MenuItemEx temp in subItems)
                        {
                            // The flag lets the next update remove exactly these items.
                            temp.AutoGeneratedItem = true;
                        }
                        MnuItem.MenuItems.AddRange(subItems);
                        // Sorting orders the static, generated and separator items together.
                        MnuItem.MenuItems.Sort();


                    }

                }

                // Only MenuItemMSP items re-evaluate their own state here; plain MenuItemEx items
                // skip this step.
                if (MnuItem is MenuItemMSP)
                    ((MenuItemMSP)MnuItem).UpdateItemState();
            }
            catch (Exception e) { CReports.ReportError(this, e); }

        }

        /// <summary>
        /// Makes every separator visible, hides any separator whose previous visible item is also a
        /// separator, then hides a leading and a trailing separator. Example: [A, -, -, B, -]
        /// leaves A, -, B visible.
        /// </summary>
        internal void FilterSeparators(MenuItemEx subitem)
        {
            foreach (MenuItemEx item in subitem.MenuItems)
            {
                if (item != null
                    && item.Text == "-")
                {
                    item.Visible = true;
                }
            }

            if (subitem.MenuItems.Count > 0)
            {
                // Runs from the end down to index 1; index 0 has no previous item and is handled
                // by the leading check below.
                for (int i = subitem.MenuItems.Count - 1; i >= 1; i--)
                {
                    if (subitem.MenuItems[i].Text == "-")
                    {
                        MenuItemEx item = subitem.MenuItems.PreviousVisibleItemTo(i);
                        if (item != null
                            && item.Text == "-")
                        {
                            item.Visible = false;
                        }

                    }

                }
            }

            // A result of -1 skips these checks.
            int number = subitem.MenuItems.FirstVisibleItemIndex();
            if (number > -1 && subitem.MenuItems[number].Text == "-") subitem.MenuItems[number].Visible = false;

            number = subitem.MenuItems.LastVisibleItemIndex();
            if (number > -1 && subitem.MenuItems[number].Text == "-") subitem.MenuItems[number].Visible = false;
        }
        //*******************************************************************
        //debugging tool
        public override string ToString()
        {
            // Gives only the type name; FullToString builds the full item dump.
            string result = "";
            try
            {
                result += this.GetType().Name;
                return result;
            }
            catch (Exception e) { CReports.ReportError("ToStringError ", e, "ToStringError"); return result; }
        }

        /// <summary>
        /// Lists the unmerged per-package tree, then the merged visible one, with each root
        /// followed by an EOL marker.
        /// </summary>
        public string FullToString()
        {
            string result = "";
            try
            {
                result += this.GetType().Name;
                result += "\r\n--- Internal Menu items structure\r\n";
                foreach (MenuItemMSP mi in _MenuItems)
                {
                    result += mi.ToString(1, true) + "EOL\r\n";
                }

                result += "--- Visible merged Menu items structure\r\n";
                foreach (MenuItemMSP mi in _MainMenu.MenuItems)
                {
                    result += mi.ToString(1, true) + "EOL\r\n";
                }

                return result;
            }
            catch (Exception e) { CReports.ReportError("ToStringError ", e, "ToStringError"); return result; }
        }

        //*******************************************************************
        private void SetStateBool(StateBoolean newState)
        {
            // Publishes the state only when none exists or its value differs. An existing state of
            // another type makes the cast throw.
            StateBoolean state = (StateBoolean)GetStateService().GetState(newState.GetType());

            if (state != null)
            {
                if (state.Value != newState.Value)
                    GetStateService().SetState(newState);
            }
            else
            {
                GetStateService().SetState(newState);
            }
        }

        /// <summary>
        /// Searches the given items depth-first. The first item with the shortcut that is visible
        /// and enabled after re-evaluation is clicked, and true is returned. A matching item that
        /// is hidden or disabled is skipped together with its children.
        /// </summary>
        protected bool GenerateShortcut(Shortcut sc, MenuCommandCollection mcc)
        {
            foreach (MenuItemEx mi in mcc)
            {
                if (mi.Shortcut == sc)
                {
                    UpdateMenuItemStatus(mi); //check if visibility changed
                    if (mi.Visible && mi.Enabled) //act only on visible and enabled
                    {
                        mi.OnClick(EventArgs.Empty);
                        return true;
                    }
                    else
                        continue;
                }

                if (mi.MenuItems.Count > 0)
                {
                    if (GenerateShortcut(sc, mi.MenuItems)) return true;
                }
            }
            return false;
        }

        private void MenuServiceProvider_LocalSettingsReset(object sender, EventArgs e)
        {
            // A reset reapplies the stored layout for the current packages.
            LoadToolbarsLayout();
        }


        /// <summary>
        /// Builds a context menu from the node's menuItem children, each of which refers to a
        /// main-menu item. A child that fails is reported and skipped, and null is returned for a
        /// null node or when no items result.
        /// </summary>
        public static ContextMenuStrip ContextMenuFromRegistryNode(CRegistryNode RegNode)
        {
            try
            {
                if (RegNode != null)
                {
                    ContextMenuStrip ctxMnu = new ContextMenuStrip();
                    ctxMnu.ImageList = GraphicsServiceProvider.Instance.ImageList;
                    // References are resolved through the registered instance.
                    MenuServiceProvider _MenuSrvc = MenuServiceProvider.Instance;

                    ToolStripItem tmpItem;
                    foreach (CRegistryNode node in RegNode.SelectNodes("menuItem"))
                    {
                        try
                        {
                            tmpItem = CreateReferentContextItemFromRegistryNode(node, _MenuSrvc);
                            if (tmpItem != null)
                            {
                                ctxMnu.Items.Add(tmpItem);
                            }
                        }
                        catch (Exception e) { CReports.ReportError(e); }
                    }
                    return (ctxMnu.Items.Count == 0) ? null : ctxMnu;
                }
            }
            catch (Exception e) { CReports.ReportError(e); }
            return null;
        }
        /// <summary>
        /// Resolves the node itself, not its children, to a clone of the referenced main-menu item
        /// and clicks that clone. Failures are reported.
        /// </summary>
        static public void PerformClickOnContextMenuItemFromRegistryNode(CRegistryNode RegNode)
        {
            try
            {
                if (RegNode != null)
                {
                    MenuServiceProvider _MenuSrvc = MenuServiceProvider.Instance;

                    MenuItemMSP result;
                    try
                    {
                        result = CreateReferentFromRegistryNode(RegNode, _MenuSrvc);
                        if (result != null)
                        {
                            result.PerformClick();
                        }
                    }
                    catch (Exception e) { CReports.ReportError(e); }
                }
            }
            catch (Exception e) { CReports.ReportError(e); }
        }

        //*******************************************************************
        static private MenuItemMSP CreateReferentFromRegistryNode(CRegistryNode RegNode, MenuServiceProvider MenuSrvc)
        {
            // Builds a detached MenuItemMSP for a registry node. A separator is built from its
            // order and visibility attributes; otherwise the result is a clone of the referenced
            // main-menu item with the default flag, order and recursively built children sorted by
            // merge order. A non-separator with no reference gives null, and an unknown reference
            // throws.
            MenuItemMSP result = null;

            if (RegNode != null)
            {
                if (RegNode.Attributes["itemType"] == "Separator")
                {
                    string visibilityState = RegNode.Attributes[MenuGlobals.c_visibleStateAtt];
                    // Convert.ToInt32 turns a missing order attribute, which is null, into 0.
                    result = MenuItemMSP.CreateSeparatorItem(
                        Convert.ToInt32(RegNode.Attributes["order"]),
                        visibilityState);
                    result.UpdateVisibleState();
                }
                string cid = RegNode.Attributes["reference"];
                if (result != null)
                    result.ID = cid;
                else if (cid != null && cid != "")
                {
                    MenuItemMSP refItem = MenuSrvc.MenuItemByID(cid);
                    if (refItem != null)
                    {
                        result = (MenuItemMSP)refItem.Clone();
                        // We will be Checking by registry ID however we need full depth ID afterwards.
                        result.ID = cid;
                        // The compare ignores case, so "true" also marks the default item.
                        result.IsContextDefault = String.Compare(bool.TrueString, RegNode.Attributes["default"], true) == 0;
                        result.MergeOrder = Convert.ToInt32(RegNode.Attributes["order"]);


                        // Child nodes are resolved the same way and attached to the clone.
                        foreach (CRegistryNode subCMnode in RegNode.SelectNodes("menuItem"))
                        {
                            MenuItemMSP tempResult = CreateReferentFromRegistryNode(subCMnode, MenuSrvc);
                            if (tempResult != null)
                                result.MenuItems.Add(tempResult);

                        }
                        if (result.MenuItems.Count > 0)
                        {
                            result.MenuItems.Sort(new ComCtrlsNet.MenuItemComparerByMergeOrder(false));
                        }
                    }
                    else
                        throw new Exception("Can't locate MainMenu item ID=\"" + cid + "\" referred by ContextMenu item");
                }
                return result;
            }
            return null;
        }

        static private ToolStripItem CreateReferentContextItemFromRegistryNode(CRegistryNode RegNode, MenuServiceProvider MenuSrvc)
        {
            ToolStripItem result = null; 

            if (RegNode != null)
            {
                // Works like CreateReferentFromRegistryNode but yields a ToolStripItem. A
                // separator is created only if its visibility expression evaluates true. A
                // referenced item becomes a ToolStripItem, made bold when its default attribute is
                // "True" in any case.
                string cid = RegNode.Attributes["reference"];
                if (RegNode.Attributes["itemType"] == "Separator")
                {
                    string visibilityState = RegNode.Attributes[MenuGlobals.c_visibleStateAtt];
                    if (ExpressionHelper.Evaluate(visibilityState, true, true))
                    {
                        result = new ToolStripSeparator();
                    }
                }
                else if (!String.IsNullOrEmpty(cid))
                {
                    MenuItemMSP refItem = MenuSrvc.MenuItemByID(cid);
                    if (refItem != null)
                    {
                        result = refItem.CreateToolStripItem();

                        //if you want to change default Menu Item than you should pass it so
                        string Default = RegNode.Attributes["default"];
                        if( Default != null)
                        {
                            if(String.Compare(bool.TrueString,Default,true) == 0)
                            {
                                result.Font = new Font(result.Font, FontStyle.Bold);
                            }
                        }
                    }
                    else
                        throw new Exception("Can't locate MainMenu item ID=\"" + cid + "\" referred by ContextMenu item");
                }
                return result;
            }
            return null;
        }

        /// <summary>
        /// Acts only while the main form is the active form and holds focus, and returning true
        /// consumes the message because a menu item handled it. Example: Ctrl+C arrives as
        /// WM_KEYDOWN with WParam Keys.C (67); adding Keys.Control (131072) gives 131139, which is
        /// Shortcut.CtrlC.
        /// </summary>
        public bool PreFilterMessage(ref Message msg)
        {
                if (_mdiParentForm != null && 
                    _mdiParentForm == Form.ActiveForm && 
                    _mdiParentForm.ContainsFocus)
                {
                    switch (msg.Msg)
                    {
                        case NativeMethods.WM_KEYDOWN:
                            Keys modifierKeys = Control.ModifierKeys;
                            // Return false if Alt + Ctrl is down for gestures.
                            if ((modifierKeys & (Keys.Control | Keys.Alt)) == (Keys.Control | Keys.Alt)) return false;
                            // Alt + Shift for gestures
                            if ((modifierKeys & (Keys.Shift | Keys.Alt)) == (Keys.Shift | Keys.Alt)) return false;
                            
                            // Convert non-modifier key to modified one.
                            int keyNum = (int)msg.WParam;
                            // Modifiers are added to the raw key code because Shortcut values
                            // share the Keys bit layout.
                            if ((modifierKeys & Keys.Shift) != 0) keyNum += (int)Keys.Shift;
                            if ((modifierKeys & Keys.Control) != 0) keyNum += (int)Keys.Control;

                            Shortcut sc = (Shortcut)keyNum;
                            return GenerateShortcut(sc, _MainMenu.MenuItems);
                        // The Alt key alone (Keys.Menu) is ignored; otherwise Keys.Alt is added,
                        // so Alt+F4 gives 262144 + 115 = 262259, which is Shortcut.AltF4.
                        // Unhandled messages fall through to false.
                        case NativeMethods.WM_SYSKEYDOWN:
                            if ((int)msg.WParam != (int)Keys.Menu)
                            {
                                Shortcut AltShortcut = (Shortcut)((int)Keys.Alt + (int)msg.WParam);
                                if (GenerateShortcut(AltShortcut, _MainMenu.MenuItems)) return true;
                            }
                            break;
                    }
                }
            return false;
        }

        /// <summary>
        /// Activation refreshes the cut, copy and paste states in the clipboard helper.
        /// </summary>
        void Parent_Activated(object sender, EventArgs e)
        {
            _menuClipboardHelper.RefreshCutCopyStates();
            _menuClipboardHelper.RefreshPasteState();
        }
    }
}
