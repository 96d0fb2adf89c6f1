using System;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Reflection;

using ELDENIA.ADK.UI;
using ELDENIA.ADK.UI.Constants;
using ELDENIA.ADK.UI.Layouts;
using ELDENIA.ADK.UI.Registration;
using ELDENIA.ADK.UI.Services;
using WindowStyles;

namespace ELDENIA.ADK.UI.ToolWindows
{
    /// <summary>
    /// This is the base for all tool-windows.
    /// Register tool window from this class.
    /// </summary>
	public class ToolWindow : System.Windows.Forms.UserControl
	{
        private System.ComponentModel.Container components = null;

        protected ToolWindowsServiceProvider m_serviceprovider;
        protected WindowArea m_area;
        private Bitmap m_icon;
        private bool m_toolVisible = false;
        private bool m_forcedInAccessibility = false;
        private ToolWrapper m_wrapper;
        private ResourceManager m_resman;
        private List<Control> m_acs = null;
        private Form m_parent = null;

        /// <summary>
        /// Marked obsolete with error set to true, so any compiled call fails to build. This path
        /// leaves m_serviceprovider null, and the focus handlers check for that and do nothing.
        /// </summary>
        [System.Obsolete( "Do not use this constructor. For VS.NET designer use only.", true )]
        public ToolWindow()
        {
            InitializeComponent();
            this.Localize();
        }

        /// <summary>
        /// CreateResourceManagerInstance is virtual and runs here, before a derived constructor
        /// body. An override must not depend on fields the derived constructor sets.
        /// </summary>
        protected ToolWindow( ToolWindowsServiceProvider twsp )
        {
            InitializeComponent();
            this.Localize();
            m_serviceprovider = twsp;

            ToolWindowConstruct();
        }

        private void Localize()
        {
        }

        private void ToolWindowConstruct()
        {
            m_resman = this.CreateResourceManagerInstance();
        }

        /// <summary>
        /// Creates the tool window described by the wrapper and finishes its initialization.
        /// </summary>
        public static ToolWindow Create( ToolWrapper wrapper, ToolWindowsServiceProvider twsp )
        {
            // Returns null when there is no wrapper or CreateInstance yields null. The cast throws
            // if the created type is not a ToolWindow.
            if (wrapper != null)
            {
                Type type = ReflectionHelper.GetTypeFromAssembly(wrapper.Assembly, wrapper.Class);
                ToolWindow tool = (ToolWindow)ReflectionHelper.CreateInstance(type, new Object[] { twsp });

                if (tool != null)
                {
                    // The wrapper must be in place before InvokeInitialize, which reads its IconId
                    // and PackageId. ID also switches from the type name to the wrapper's ID at
                    // this point.
                    tool.m_wrapper = wrapper;
                    tool.InvokeInitialize();
                    return tool;
                }
            }
            return null;
        }

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
                // Detach from the area's events so a closed or shown area stops calling into a
                // disposed window.
                if (m_area != null)
                {
                    UnSubscribeArea();
                    m_area = null;
                }
                // Safe before initialization, because MonitorActiveControlSet returns at once
                // while m_acs is null.
                MonitorActiveControlSet(false);
                if (m_parent != null) m_parent.Activated -= ParentForm_Activated;
			}
			base.Dispose( disposing );
		}

        protected override void OnHelpRequested(HelpEventArgs hevent)
        {
            if (!hevent.Handled)
            {
                hevent.Handled = CHelpServiceProvider.Instance.OpenContextHelpForWindowType(HelpTopicContextType.TOOL, this.GetType());
            }

            base.OnHelpRequested(hevent);
        }

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.Name = "ToolWindow";
		}
		#endregion

        /// <summary>
        /// This property must be overridden by a derived class to return
        /// the unique name of the window type.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual string ID
        {
            get
            {
                // Without a wrapper, such as during construction, the ID is the type name.
                // IsToolSelected compares this value with the area's AreaId.
                return m_wrapper != null ? m_wrapper.ID : this.GetType().Name;
            }
        }

        /// <summary>
        /// The Caption property to give the new tool window.
        /// </summary>
        public string Caption
        {
            get
            {
                return (m_areaCaption);
            }
            set
            {
                m_areaCaption = value;
                // Reaches the area only once m_area is set. InvokeInitializeCulture pushes the
                // caption again after initialization.
                this.OnToolCaptionChanged();
            }
        }
        string m_areaCaption = "";

        /// <summary>
        /// This property must be set by a derived class as early as possible
        /// The name will be the one placed in the Windows menu.
        /// </summary>
        public string DisplayName
        {
            get
            {
                return (m_displayName);
            }
            set
            {
                m_displayName = value;
                // The value must not be null, since Replace is called on it. For example, "&State
                // Viewer" becomes "State Viewer" for the area name.
                m_displayNameWithoutAmpKey = m_displayName.Replace("&", string.Empty);
                this.OnToolDisplayNameChanged();
            }
        }
        string m_displayName = "";
        string m_displayNameWithoutAmpKey = "";

        [Browsable(false)]
        public string DisplayNameWithoutAmpKey
        {
            get
            {
                return m_displayNameWithoutAmpKey;
            }
        }

        [Browsable(false)]
        public ToolWrapper Wrapper
        {
            get
            {
                return (m_wrapper);
            }
        }

        [Browsable(false)]
        public Bitmap Icon
        {
            get
            {
                return (m_icon);
            }
        }

        [Browsable(false)]
        public bool IsToolAccessible
        {
            get
            {
                return (m_accessible);
            }
        }
        private bool m_accessible = true;

        [Browsable(false)]
        public bool IsToolVisible
        {
            get
            {
                return (m_toolVisible);
            }
        }

        [Browsable(false)]
        public bool ForcedInaccessibility
        {
            get
            {
                return (m_forcedInAccessibility);
            }
            set
            {
                m_forcedInAccessibility = value;
            }
        }

        [Browsable(false)]
        public bool IsToolSelected
        {
            get
            {
                // Always false until InvokeInitialize has looked up the area.
                if (m_area == null) return false;

                if (IsToolVisible &&
                    m_area.ParentTabArea.SelectedArea.AreaId == this.ID)
                    return true;

                return false;
            }
        }

        public void ActivateTool( bool focus = true )
        {
            // Accessibility is true by default until InvokePackageDocumentInitialize changes it.
            // m_area must already be assigned.
            if (IsToolAccessible)
            {
                m_area.ActivateArea();
                if ( focus )
                    this.Focus();
            }
            else
            {
                throw new ApplicationException( "Cannot activate tool. Tool is not accessible." );
            }
        }

        public void ShowTool()
        {
            if (IsToolAccessible)
            {
                m_area.ShowArea();
            }
            else
            {
                throw new ApplicationException("Cannot show tool. Tool is not accessible.");
            }
        }

        public void HideTool()
        {
            // Has no accessibility check, unlike ActivateTool and ShowTool.
            m_area.HideArea();
        }

        public virtual bool ApplyChanges( bool auto )
        {
            return( true );
        }

        /// <summary>
        /// With prompt, a false result from ApplyChanges cancels the close and returns false.
        /// Without prompt, the tool closes and ApplyChanges is not called.
        /// </summary>
        public virtual bool CloseTool( bool prompt )
        {
            // Apply changes.
            if (prompt)
            {
                // Apply changes.
                if (ApplyChanges(false) == false)
                    return false;
            }

            Close();
            return true;
        }

        /// <summary>
        /// Finishes the creation of the ToolWindow: sets its icon, registers it
        /// and its area, and initializes it.
        /// </summary>
        protected void InvokeInitialize()
        {
            GraphicsServiceProvider gsp = GraphicsServiceProvider.Instance;

            // provide icon
            string iconID = m_wrapper.IconId;
            int index = 0;
            // Falls back to the "windowdefault" picture when the icon ID is not in the 16x16 set.
            if (gsp.ContainsImage16x16(iconID))
            {
                index = gsp.GetPictureIndex(iconID);
            }
            else
            {
                index = gsp.GetPictureIndex("windowdefault");
            }
            // The icon stays null if the image is not a Bitmap.
            this.m_icon = gsp.ImageList.Images[index] as Bitmap;

            // register new tool window
            m_serviceprovider.ToolWindows.Add(this, m_wrapper.PackageId);

            // register new area
            m_area = m_serviceprovider.DockingManager.AllAreas[this.ID];
            // SubscribeArea dereferences m_area, so the lookup above must find an area for this
            // ID.
            SubscribeArea();

            // Initialize runs after the area is known and before localized strings are applied.
            Initialize();
            InvokeInitializeCulture();

            // Built last, so derived classes can return controls created in Initialize.
            RefreshActiveControlSetMonitoring();
        }

        protected void RefreshActiveControlSetMonitoring()
        {
            // Unhook the previous set first. Controls dropped from the set then lose their
            // handlers, and controls still in it are not subscribed twice.
            MonitorActiveControlSet(false);
            m_acs = new List<Control>(ProvideActiveControlSet());
            MonitorActiveControlSet(true);
        }

        /// <summary>
        /// Do tool window initializations before the tool window gets activated.
        /// </summary>
        protected virtual void Initialize()
        {
        }

        /// <summary>
        /// This func initializes or re-initializes the any localized strings.
        /// </summary>
        public void InvokeInitializeCulture()
        {
            // m_resman is null when CreateResourceManagerInstance failed. In that case
            // InitializeCulture is skipped, but the caption is still pushed to the area.
            if (m_resman != null)
            {
                // Clients can choose to fail to find the strings at their resource location
                InitializeCulture();
            }

            //ToolWindows.Add() method lets the Framework set an invariant
            //caption and display name. All hosts may not want this.
            OnToolCaptionChanged();
        }

        /// <summary>
        /// This func initializes or re-initializes the access and arguments of any tool
        /// windows running as a part of an in-process package document (i.e. an SDK that
        /// is loaded and activated by this process.
        /// 
        /// This func is usually initiate by the Document Windows.
        /// </summary>
        public void InvokePackageDocumentInitialize( bool accessible, string args )
        {
            // Accessibility is updated even when args is null. PackageDocumentInitialize only runs
            // for non-null args.
            m_accessible = accessible;
            if (args != null) PackageDocumentInitialize(args);
        }

        protected virtual void PackageDocumentInitialize(string args)
        {
        }

        protected virtual void Close()
        {
            if (m_serviceprovider.ToolWindows.Contains(this))
                m_serviceprovider.ToolWindows.Remove(this);

            // Checking IsDisposed lets Close be reached more than once without a second disposal.
            if (!IsDisposed)
                base.Dispose();
        }

        protected ResourceManager ResManager
        {
            get
            {
                return m_resman;
            }
        }

        protected virtual ResourceManager CreateResourceManagerInstance()
        {
            try
            {
                Assembly assembly = this.GetType().Assembly;
                // Looks in this window's own assembly first. Otherwise it searches the application
                // resource assembly under this assembly's name. If both fail, the null name makes
                // the ResourceManager constructor throw, and the method returns null.
                string resourceName = ResourceHelper.SearchAssemblyResourceFile(this.GetType().Assembly);
                if (resourceName == null)
                {
                    resourceName = ResourceHelper.SearchAssemblyResourceFile(CServiceManager.Instance.ApplicationResourceAssembly, assembly.GetName().Name);
                    if (resourceName != null)
                        assembly = CServiceManager.Instance.ApplicationResourceAssembly;
                }
                return (new ResourceManager(resourceName, assembly));
            }
            catch (Exception)
            {
            }
            return (null);
        }

        protected bool InitializeCultureFromPackageResources()
        {
            // Leaves Caption and DisplayName untouched and returns false when there is no wrapper
            // or import package ID.
            if (Wrapper != null && Wrapper.ImportPackageId != null)
            {
                Caption = ResourcesServiceProvider.Instance.PackageResourcesString(
                    Wrapper.ImportPackageId, "ToolWindow." + ID + ".Caption");
                DisplayName = ResourcesServiceProvider.Instance.PackageResourcesString(
                    Wrapper.ImportPackageId, "ToolWindow." + ID + ".DisplayName");
                return true;
            }
            return false;
        }

        /// <summary>
        /// This func initializes or re-initializes the any localized strings.
        /// Generally not overridden (unless your tool window has localized strings).
        /// </summary>
        protected virtual void InitializeCulture()
        {
        }

        protected virtual IEnumerable<ControlLayout> ProvidePersistentLayout()
        {
            // By default, no layout is persisted.
            yield break;
        }

        protected virtual IEnumerable<Control> ProvideActiveControlSet()
        {
            // By default, no controls are in the set.
            yield break;
        }

        private void MonitorActiveControlSet( bool monitor )
        {
            if ( m_acs == null )
                return;

            foreach ( Control con in m_acs )
            {
                if ( monitor )
                {
                    con.Enter += ActiveControlSetControl_GotFocus;
                    con.Leave += ActiveControlSetControl_LostFocus;
                }
                else
                {
                    con.Enter -= ActiveControlSetControl_GotFocus;
                    con.Leave -= ActiveControlSetControl_LostFocus;
                }
            }
        }
        
        private void ParentForm_Activated( object sender, EventArgs e )
        {
            // When the parent form is activated again with focus inside this window, the focused
            // control is reported again.
            if ( ContainsFocus )
                ActiveControlSetControl_GotFocus( ActiveControl, EventArgs.Empty );
        }

        /// <summary>
        /// Descends to the deepest child containing focus. It returns fromCtrl itself when no child
        /// does.
        /// </summary>
        private Control FocusedControl( Control fromCtrl )
        {
            foreach (Control c in fromCtrl.Controls)
            {
                if (c.ContainsFocus)
                {
                    return FocusedControl(c);
                }
            }
            return fromCtrl;
        }

        private object FindActiveControlSetFocusedControl( object topCtrl )
        {
            Control ctrl = topCtrl as Control;
            if ( ctrl != null )
            {
                ctrl = FocusedControl(ctrl);

                // Climbs from the focused control to the nearest member of the active control set.
                // The result is null when none of its ancestors is in the set.
                while ( ctrl != null && !m_acs.Contains(ctrl) )
                    ctrl = ctrl.Parent;
                return ctrl;
            }
            // A sender that is not a Control is reported unchanged.
            return topCtrl;
        }

        private void ActiveControlSetControl_GotFocus(object sender, EventArgs e)
        {
            // m_serviceprovider is only null when the designer constructor was used.
            if ( m_serviceprovider != null )
                CStateServiceProvider.Instance.SetState( new States.Application_FocusedControl( FindActiveControlSetFocusedControl( sender ) ) );
        }

        private void ActiveControlSetControl_LostFocus(object sender, EventArgs e)
        {
            if (m_serviceprovider != null)
                CStateServiceProvider.Instance.SetState(new States.Application_FocusedControl(null));
        }

        /// <summary>
        /// Subscribes to the appropriate events of WindowArea.
        /// </summary>
        protected void SubscribeArea()
        {
            m_area.AreaClosed += AreaClosed;
            m_area.AreaShown += AreaShown;
            m_area.ParentBoardChanged += m_area_ParentBoardChanged;
        }

        /// <summary>
        /// Unsubscribes to the appropriate events of WindowArea.
        /// </summary>
        protected void UnSubscribeArea()
        {
            m_area.AreaClosed -= AreaClosed;
            m_area.AreaShown -= AreaShown;
            m_area.ParentBoardChanged -= m_area_ParentBoardChanged;
        }

        /// <summary>
        /// Raised when the area is closed.
        /// </summary>
        /// <param name="sender">The area that was closed</param>
        /// <param name="e">System.EventArgs</param>
        protected void AreaClosed(object sender, EventArgs e)
        {
            // ToolVisibleChanged is raised only on a real transition, so repeated close or show
            // events do not raise it twice.
            if (m_toolVisible)
            {
                m_toolVisible = false;
                OnToolVisibleChanged();
            }
        }

        /// <summary>
        /// Raised when the tool window is made visible (opened or brought 
        /// to front).
        /// </summary>
        protected void AreaShown(object sender, EventArgs e)
        {
            if (!m_toolVisible)
            {
                m_toolVisible = true;
                OnToolVisibleChanged();
            }
        }

        private void m_area_ParentBoardChanged(object sender, EventArgs e)
        {
            // Unhook the old form before hooking the new one, so at most one form's Activated
            // event calls into this window. A board without a parent form leaves m_parent null.
            if ( m_parent != null ) m_parent.Activated -= ParentForm_Activated;
            
            m_parent = ( m_area.ParentBoard != null ? m_area.ParentBoard.ParentForm : null );
            if ( m_parent != null ) m_parent.Activated += ParentForm_Activated;
        }

        /// <summary>
        /// Event listener property.
        /// </summary>
        public event EventHandler ToolVisibleChanged;

        /// <summary>
        /// This callback method is fired when the visibility of the underlying
        /// window changes. This can be overridden by any derived class.
        /// </summary>
        protected virtual void OnToolVisibleChanged()
        {
            if (ToolVisibleChanged != null)
                ToolVisibleChanged(this, System.EventArgs.Empty);
        }

        protected virtual void OnToolCaptionChanged()
        {
            if (m_area != null)
                m_area.AreaCaption = m_areaCaption;
        }

        protected virtual void OnToolDisplayNameChanged()
        {
            if (m_area != null)
                m_area.AreaName = DisplayNameWithoutAmpKey;
        }

        /// <summary>
        /// Returns the collection of members that need to be persisted for
        /// persisting out tool window data. Default is no data.
        /// </summary>
        protected virtual IEnumerable<ControlLayout> ProvidePersistentDataState()
        {
            // By default this returns null, which is passed to the workspace service as is.
            return null;
        }

        protected virtual bool BeforePersistDataState()
        {
            return true;
        }

        protected virtual void AfterPersistDataState()
        {
        }

        public void PersistDataState()
        {
            if (BeforePersistDataState())
            {
                // The "_DS" suffix keeps data state apart from the layout stored under the bare
                // ID. For an ID of "X", data goes under "X_DS" and layout under "X". Wrapper must
                // not be null.
                WorkspaceServiceProvider.Instance.PersistDataStateLayout(Wrapper.ID + "_DS",
                    ProvidePersistentDataState());
                AfterPersistDataState();
            }
        }

        protected virtual bool BeforeRestoreDataState()
        {
            return true;
        }

        protected virtual void AfterRestoreDataState()
        {
        }

        public void RestoreDataState()
        {
            if (BeforeRestoreDataState())
            {
                // The same ProvidePersistentDataState result is used for both persisting and
                // restoring, so the returned layouts must read and write the same members.
                WorkspaceServiceProvider.Instance.RestoreLayout(Wrapper.ID + "_DS",
                    ProvidePersistentDataState());
                AfterRestoreDataState();
            }
        }

        protected virtual bool BeforePersistLayout()
        {
            return true;
        }

        protected virtual void AfterPersistLayout()
        {
        }

        public void PersistLayout()
        {
            if (BeforePersistLayout())
            {
                // Stored under the wrapper ID. Wrapper must not be null.
                WorkspaceServiceProvider.Instance.PersistToolWindowLayout(Wrapper.ID, ProvidePersistentLayout());
                AfterPersistLayout();
            }
        }

        protected virtual bool BeforeRestoreLayout()
        {
            return true;
        }

        protected virtual void AfterRestoreLayout()
        {
        }

        public void RestoreLayout()
        {
            if (BeforeRestoreLayout())
            {
                WorkspaceServiceProvider.Instance.RestoreLayout(Wrapper.ID, ProvidePersistentLayout());
                AfterRestoreLayout();
            }
        }

    }



}
