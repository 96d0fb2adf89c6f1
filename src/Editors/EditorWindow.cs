/*
 * Serves as the base form for editors of one business object: Create builds the concrete subclass
 * by reflection, assigns the editor metadata and edit mode, runs the BeforeInitialize hook and
 * then InvokeInitialize, which sets up controls, culture text, focus tracking and the saved
 * layout. A dirty flag drives the title text, state notifications sent through
 * CStateServiceProvider and the DirtyChange event. ApplyChanges asks, validates and commits
 * pending edits, and closing the window runs it and saves the layout only if the close goes ahead.
 * m_editor must be set before anything reads Editor, so Create assigns it before initialization
 * runs.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;
using ELDENIA.ADK.UI;
using ELDENIA.ADK.UI.Services;
using ELDENIA.ADK.UI.States;
using System.Runtime.InteropServices;
using ELDENIA.ADK.UI.Layouts;


namespace ELDENIA.ADK.UI.Editors
{
    /// <summary>
    /// EditorWindow is a base class for editors. Editors provide the ability
    /// to display/manage/edit data objects instance(s).
    /// </summary>
    public class EditorWindow : System.Windows.Forms.Form
    {
        #region EditorWindow statics

        /// <summary>
        /// Raised by OnDirtyChange after the title and the shared state are updated, carrying the
        /// value Dirty had before the change.
        /// </summary>
        public event DirtyEventHandler DirtyChange;
        public event EventHandler EditorModeChange;
        /// <summary>
        /// Appended to the title in brackets by DisplayNameString when it is not empty.
        /// </summary>
        private string m_displayName = "";

        #endregion

        #region EditorWindow members

        /// <summary>
        /// Fallback prompt text; EditorWindowConstruct replaces it with the application resource
        /// string during construction.
        /// </summary>
        private string c_applychanges = "Save changes?";
        protected ELDENIA.ADK.UI.Services.EditorWindowsServiceProvider m_serviceprovider;
        protected ELDENIA.ADK.UI.BusinessClasses.BCObjectBase m_instance;
        private ELDENIA.ADK.UI.EditMode m_editorMode = EditMode.ReadWrite;
        private bool m_dirty;
        /// <summary>
        /// Set only while OnDirtyChange runs so that reading Dirty inside change handlers, for
        /// example through DirtyStatusString, does not call Validate again.
        /// </summary>
        private bool m_noValidate;
        private bool m_IsHierarchical;
        private bool m_autoApply;
        /// <summary>
        /// Re-entry guard for ApplyChanges; a nested call made while one is already running returns
        /// false without doing anything.
        /// </summary>
        private bool m_applyingChanges;
        /// <summary>
        /// Read by OnClosing to decide whether pending changes are applied; CloseEditor sets it for
        /// one Close call and then restores true.
        /// </summary>
        protected bool m_closePrompt = true;
        /// <summary>
        /// Outcome of the most recent close attempt, returned by CloseEditor.
        /// </summary>
        private bool m_closeChanges;
        private ELDENIA.ADK.UI.Services.EditorWrapper m_editor;
        private System.Resources.ResourceManager m_resman;
        /// <summary>
        /// Controls whose Enter and Leave events this form subscribes to; it stays null until
        /// RefreshActiveControlSetMonitoring first runs.
        /// </summary>
        private List<Control> m_acs;
        private System.ComponentModel.Container components = null;

        #endregion

        #region EditorWindow construction

        /// <summary>
        /// For VS.NET use only, this constructor is explicitly defined to got around an
        /// issue in the VS.NET designer that generates the Main() method invalidating
        /// the EditorWindow's accessibility of ShowEditorWindow() method (as it 
        /// calls a new instance EditorWindow()).
        /// </summary>
        [Obsolete("Do not use this constructor. For VS.NET designer use only.", true)]
        public EditorWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="instance"></param>
        protected EditorWindow(ELDENIA.ADK.UI.Services.EditorWindowsServiceProvider ewsp,
                               ELDENIA.ADK.UI.BusinessClasses.BCObjectBase instance)
        {
            InitializeComponent();

            // Both fields must be stored before EditorWindowConstruct, because SetEditorWindowIcon
            // reads DataObject.
            m_serviceprovider = ewsp;
            m_instance = instance;

            EditorWindowConstruct();
        }

        private void EditorWindowConstruct()
        {
            c_applychanges = ELDENIA.ADK.UI.Services.ResourcesServiceProvider.Instance.ApplicationResourcesString("EditorWindow.ApplyChangesPrompt");
            // May be null when creation fails, in which case InvokeInitializeCulture skips
            // InitializeCulture.
            m_resman = CreateResourceManagerInstance();
            this.SetEditorWindowIcon();
        }

        /// <summary>
        /// Uses the "windowdefault" icon unless the data object is a BCExplorerBase whose IconKey
        /// is non-null and has a 16x16 image in the graphics provider; an IconKey with no
        /// registered image falls back to the default.
        /// </summary>
        protected virtual void SetEditorWindowIcon()
        {
            GraphicsServiceProvider gsp = GraphicsServiceProvider.Instance;
            string key = "windowdefault";

            if ( this.DataObject is  ELDENIA.ADK.UI.BusinessClasses.BCExplorerBase)
            {
                string icon = ((ELDENIA.ADK.UI.BusinessClasses.BCExplorerBase)this.DataObject).IconKey;
                if (icon != null && gsp.ContainsImage16x16(icon))
                    key = icon;
            }
            this.Icon = gsp.GetIcon(key);
        }

        /// <summary>
        /// Empty hook that Create calls before m_editor is assigned, so overrides must not read
        /// Editor.
        /// </summary>
        protected virtual void RefreshEditorWindowIcon()
        {
        }

        /// <summary>
        /// Returns null when wrapper is null, when the reflected instance is null, or when
        /// BeforeInitialize returns false; the reflected type must derive from EditorWindow or the
        /// cast throws.
        /// </summary>
        public static EditorWindow Create(ELDENIA.ADK.UI.Services.EditorWrapper wrapper,
                                          ELDENIA.ADK.UI.Services.EditorWindowsServiceProvider ewsp,
                                          ELDENIA.ADK.UI.BusinessClasses.BCObjectBase instance,
                                          EditMode mode)
        {
            if (wrapper != null)
            {
                Type t = ReflectionHelper.GetTypeFromAssembly(wrapper.Assembly, wrapper.Class);
                EditorWindow ewin = (EditorWindow)ReflectionHelper.CreateInstance(t, new object[] { ewsp, instance});

                if (ewin != null)
                {
                    ewin.RefreshEditorWindowIcon();
                    // m_editor is assigned before InvokeInitialize because RestoreLayout reads
                    // Editor.ID; setting EditorMode only raises the change path when mode differs
                    // from the ReadWrite default.
                    ewin.m_editor = wrapper;
                    ewin.EditorMode = mode;

                    if (!ewin.BeforeInitialize())
                        return null;

                    ewin.InvokeInitialize();
                

                    return ewin;
                }
            }
            return null;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }

                // Unsubscribes the Enter and Leave handlers from the active control set so the
                // form no longer reacts to focus changes in those controls.
                this.ClearActiveControlSet();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Walks the tree from the last child to the first because it removes children from the
        /// collection it is iterating; it detaches each AxHost and recurses only into controls that
        /// are not AxHost.
        /// </summary>
        protected void RemoveActiveXControlsRecursive(Control fromCtrl)
        {
            for (int i=fromCtrl.Controls.Count-1; i>=0; i--)
            {
                Control c = fromCtrl.Controls[i];

                if (c != null)
                {
                    if (c is AxHost)
                    {
                        fromCtrl.Controls.Remove(c);

                        if (c.Visible)
                            c.Visible = false;

                        c.Parent = null;

                        ((AxHost)c).ContainingControl = null;
                    } 
                    else
                    {
                        RemoveActiveXControlsRecursive(c);
                    }
                }
            }
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(292, 273);
            this.Name = "EditorWindow";
            this.Text = "EditorWindow";
            this.Activated += new System.EventHandler(this.EditorWindow_Activated);
            this.ResumeLayout(false);
        }

        #endregion

        #region EditorWindow general properties

        /// <summary>
        /// Get the editor wrapper that stores the metadata for this editor.
        /// </summary>
        [System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public ELDENIA.ADK.UI.Services.EditorWrapper Editor
        {
            get
            {
                // Throws when the window was built without going through Create, since only Create
                // assigns the wrapper.
                if (m_editor == null)
                    throw new System.ArgumentException("Property Editor not set. Illegal instantiation.");

                return m_editor;
            }
        }


        /// <summary>
        /// Return the data object being managed by this editor window.
        /// </summary>
        [System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public ELDENIA.ADK.UI.BusinessClasses.BCObjectBase DataObject
        {
            get { return this.m_instance; }
        }
        
        internal void SetDataObject(ELDENIA.ADK.UI.BusinessClasses.BCObjectBase dataObject)
        {
            // Compares references, so passing the current object causes no notification or title
            // refresh.
            if (dataObject != m_instance)
            {
                ELDENIA.ADK.UI.BusinessClasses.BCObjectBase oldObject = m_instance;
                m_instance = dataObject;
                OnDataObjectChanged(oldObject);
            }
        }

        protected virtual void OnDataObjectChanged(ELDENIA.ADK.UI.BusinessClasses.BCObjectBase oldDataObject)
        {
            // Publishes both the old and the new object before the title is rebuilt from the new
            // one.
            CStateServiceProvider.Instance.SetState(new EditorWindows_LastEditorChange(Editor.ID, oldDataObject, m_instance, EditorChangeAction.DataContext));
            RefreshDataContext();
        }

        [Browsable(false)]
        [System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public EditMode EditorMode
        {
            get { return this.m_editorMode; }
            set { 
                // Only a real change updates the title and raises EditorModeChange.
                if (value != this.m_editorMode)
                {
                    this.m_editorMode = value;
                    OnAfterEditorModeChange();
                }
            }
        }

        public string DisplayName
        {
            get { return m_displayName; }
            // Refreshes the title on every assignment, even when the value is unchanged.
            set { m_displayName = value; OnDisplayNameChange(); }
        }

        public bool IsHierarchical
        {
            get { return this.m_IsHierarchical; }
            set { this.m_IsHierarchical = value; }
        }

        #endregion

        #region EditorWindow editor management properties

        [System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public bool Dirty
        {
            // Calls Form.Validate first so pending control validation, which can set Dirty, is
            // applied before the flag is returned, unless a dirty change is in progress.
            get { if (!m_noValidate) this.Validate(); return m_dirty; }

            set {
                // The old value is kept so OnDirtyChange and DirtyChange handlers can tell what
                // the flag was; the event fires even when the value is unchanged.
                bool ov = m_dirty;
                
                m_dirty = value;
                
                try 
                {
                    m_noValidate = true;
                    OnDirtyChange(ov);
                }
                finally
                {
                    m_noValidate = false;
                }
            }
        }

        public bool AutoApply
        {
            get { return m_autoApply; }
            set { this.m_autoApply = value; }
        }

        #endregion

        #region EditorWindow data management methods

        /// <summary>
        /// Applies without asking the user; a dirty editor is validated and saved directly.
        /// </summary>
        public bool ApplyChanges()
        {
            return ApplyChanges(true);
        }

        /// <summary>
        /// Traces: not dirty leaves result at Save, so the call returns true; dirty with auto
        /// validates, returning false on failure and true after OnApplyChanges otherwise; without
        /// auto, Cancel reaches OnApplyChanges unchanged and returns false, and Discard skips
        /// validation and returns true; any exception is reported and gives false.
        /// </summary>
        protected bool ApplyChanges(bool auto)
        {
            bool success = false;
            bool validfailuredetected = false;

            if (!this.m_applyingChanges)
            {
                this.m_applyingChanges = true;
                try
                {
                    PromptResult result = PromptResult.Save;

                    if (this.Dirty)
                    {
                        if (!auto)
                        {
                            this.Activate();
                            result = this.ApplyChangesPrompt();
                        }
                        
                        // Validation runs only for Save, so a Discard answer is never blocked by
                        // invalid data.
                        if (result == PromptResult.Save && !ValidateWithPrompt()) // editor specific validation
                        {
                            validfailuredetected = true;
                        }
                        else
                        {
                            // Passed by reference so an override can change the outcome, for
                            // example to Cancel, which makes ApplyChanges return false.
                            this.OnApplyChanges(ref result);
                        }
                    }

                    if (!validfailuredetected)
                    {
                        switch (result)
                        {
                            // Save falls through to Discard, so both count as success and every
                            // other result fails.
                            case PromptResult.Save:

                            case PromptResult.Discard:

                                success = true;

                                break;

                            default:
                                
                                break;
                        }
                    }
                } 
                catch (Exception ex)
                {
                    CReports.ReportError(ex);
                }
                finally
                {
                    this.m_applyingChanges = false;
                }
            }

            return success;
        }

        protected bool ValidateWithPrompt()
        {
            string m;

            // The base ValidateData always succeeds, so only subclasses that override it can make
            // this return false.
            if (!ValidateData(out m))
            {
                ValidateDataPrompt(m);
                return false;
            }

            return true;
        }

        protected virtual DialogResult ValidateDataPrompt(string reason)
        {
            // A null reason shows no message and simply returns OK.
            if (reason != null)
            {
                string s = string.Format("Editor \"[{0}]\" validation failed.\r\nReason:{1}", this.Text, reason);
                MessageBoxButtons buttons = MessageBoxButtons.OK;

                return ELDENIA.ADK.UI.CReports.ReportInfo(s, buttons);
            }
            return DialogResult.OK;
        }

        protected virtual bool ValidateData(out string message)
        {
            message = null;
            
            return true;
        }

        protected virtual PromptResult ApplyChangesPrompt()
        {
            DialogResult d = System.Windows.Forms.MessageBox.Show(this.c_applychanges,
                                                            ELDENIA.ADK.UI.GeneralProperties.Instance.ProductName,
                                                            MessageBoxButtons.YesNoCancel);
            // Yes maps to Save and Cancel to Cancel; any other answer, such as No, maps to
            // Discard.
            switch (d)
            {
                case System.Windows.Forms.DialogResult.Yes:

                    return PromptResult.Save;

                case System.Windows.Forms.DialogResult.Cancel:

                    return PromptResult.Cancel;

                default:

                    return PromptResult.Discard;
            }
        }

        /// <summary>
        /// Save also marks the application data as dirty, Discard just clears the editor flag, and
        /// any other result returns leaving Dirty as it was.
        /// </summary>
        protected virtual void OnApplyChanges(ref PromptResult result)
        {
            switch (result)
            {
                case PromptResult.Save:
                    // Mark dirty flag on the application
                    CStateServiceProvider.Instance.SetState(new DataAccess_Dirty(true));
                    break;
                case PromptResult.Discard:
                    break;
                default:
                    return;
            }

            // Goes through the Dirty setter, so the title, shared state and DirtyChange all see
            // the cleared flag.
            this.Dirty = false;
        }

        /// <summary>
        /// With a service provider the window is registered, made an MDI child and opened maximized
        /// when the provider recorded a maximized state, which OnClosed stores from the last closed
        /// editor; without one it is shown as a standalone form.
        /// </summary>
        public virtual void ShowEditorWindow()
        {
            if (m_serviceprovider != null)
            {
                m_serviceprovider.EditorWindows.Add(this);
                this.WindowState = (m_serviceprovider.MDIWindowState == FormWindowState.Maximized) ? FormWindowState.Maximized : FormWindowState.Normal;
                this.MdiParent = ELDENIA.ADK.UI.CServiceManager.Instance.Parent;
            }
            this.Show();
            AfterShowEditor();
        }

        public virtual void RefreshDataContext()
        {
            ChangeEditorText();
        }

		/// <summary>
		/// Order matters: Initialize builds the controls, culture text and title follow, focus
		/// monitoring then covers whatever controls the subclass created, and the layout is
		/// restored last onto the finished controls.
		/// </summary>
		protected void InvokeInitialize()
		{
			this.Initialize();
			this.InvokeInitializeCulture();
            this.RefreshActiveControlSetMonitoring();
            this.RestoreLayout();
		}

        protected void RefreshActiveControlSetMonitoring()
        {
            this.ClearActiveControlSet();
            // Copies the enumerable into a list so the same controls are later unsubscribed; by
            // default the set holds only the form itself.
            m_acs = new List<Control>(this.ProvideActiveControlSet());
            this.MonitorActiveControlSet(true);
        }

        protected virtual bool BeforeInitialize()
        {
            return true;
        }

		protected virtual void Initialize()
		{
		}

        protected virtual void AfterShowEditor()
        {}

		public void InvokeInitializeCulture()
		{
			if (null != m_resman)
			{
				InitializeCulture();
			}

			ChangeEditorText();
		}

		protected System.Resources.ResourceManager ResManager
		{
			get
			{
				return this.m_resman;
			}
		}

        protected virtual System.Resources.ResourceManager CreateResourceManagerInstance()
        {
            try 
            {
                // Any failure while locating the resource file or building the manager yields null
                // instead of an exception.
                return new System.Resources.ResourceManager(ELDENIA.ADK.UI.ResourceHelper.SearchAssemblyResourceFile(this.GetType().Assembly), this.GetType().Assembly); 
            }
            catch (Exception)    
            { 
                return null; 
            }
        }

		protected virtual void InitializeCulture()
		{
		}

        protected virtual IEnumerable<Control> ProvideActiveControlSet()
        {
            yield return this;
        }

        private void MonitorActiveControlSet(bool monitor)
        {
            foreach (Control c in m_acs)
            {
                if (monitor)
                {
                    c.Enter += this.ActiveControlSetControl_GotFocus;
                    c.Leave += this.ActiveControlSetControl_LostFocus;
                }
                else
                {
                    c.Enter -= this.ActiveControlSetControl_GotFocus;
                    c.Leave -= this.ActiveControlSetControl_LostFocus;
                }
            }
        }

        private void ClearActiveControlSet()
        {
            if (m_acs != null)
            {
                this.MonitorActiveControlSet(false);
                m_acs.Clear();
            }
        }

        /// <summary>
        /// Descends through the first child that contains focus at each level until reaching a
        /// control with no focused child.
        /// </summary>
        private Control FocusedControl(Control fromCtrl)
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

        /// <summary>
        /// Climbs from the deepest focused control to the nearest ancestor in the active set, or to
        /// null if none is found; with the default set {form}, focus in a text box inside a panel
        /// resolves to the form, and a sender that is not a Control is returned unchanged.
        /// </summary>
        private object FindActiveControlSetFocusedControl(object topCtrl)
        {
            Control c = topCtrl as Control;
            if (c != null) 
            {
                c = FocusedControl(c);

                while ((c != null) && (!m_acs.Contains(c)))
                {
                    c = c.Parent;
                }
                return c;
            }
            return topCtrl;
        }

        /// <summary>
        /// Republishes the focused control only when focus is inside this form; the Activated
        /// handler defers it with BeginInvoke so focus has settled first.
        /// </summary>
        public void ValidateApplicationFocusedControl()
        {
            if (this.ContainsFocus)
                this.ActiveControlSetControl_GotFocus(this.ActiveControl, EventArgs.Empty);
        }

        private void ActiveControlSetControl_GotFocus(object sender, EventArgs e)
        {
            if (this.m_serviceprovider != null)
            {
                CStateServiceProvider.Instance.SetState(
                    new Application_FocusedControl(FindActiveControlSetFocusedControl(sender)));
            }
        }

        private void ActiveControlSetControl_LostFocus(object sender, EventArgs e)
        {
            if (this.m_serviceprovider != null)
            {
                // Leaving a monitored control clears the application-wide focused control.
                CStateServiceProvider.Instance.SetState(
                    new Application_FocusedControl(null));
            }
        }

        #region Layout load/save

        /// <summary>
        /// By default only the form's own layout is persisted, and the data-state list is empty.
        /// </summary>
        protected virtual IEnumerable<ControlLayout> ProvidePersistentLayout()
        {
            yield return new FormLayout(this);
        }

        protected virtual IEnumerable<ControlLayout> ProvidePersistentDataState()
        {
            yield break;
        }

        /// <summary>
        /// Uses two keys, Editor.ID and Editor.ID with "_DS" appended, so an ID "Orders" stores
        /// data state under "Orders_DS"; it needs a service provider and an assigned Editor.
        /// </summary>
        public void RestoreLayout()
        {
            m_serviceprovider.Layouts.RestoreLayout(this.Editor.ID, this.ProvidePersistentLayout());
            m_serviceprovider.Layouts.RestoreLayout(this.Editor.ID + "_DS", this.ProvidePersistentDataState());
        }

        public void PersistLayout()
        {
            m_serviceprovider.Layouts.PersistLayout(this.Editor.ID, LayoutType.Editor, this.ProvidePersistentLayout());
            m_serviceprovider.Layouts.PersistLayout(this.Editor.ID + "_DS", LayoutType.DataState, this.ProvidePersistentDataState());
        }

        #endregion

        #endregion

        #region EditorWindow events/delegates

		protected virtual void OnDirtyChange(bool oldValue)
        {
            ChangeEditorText();
            // The state is published after the title refresh but before DirtyChange listeners run.
            CStateServiceProvider.Instance.SetState(new EditorWindows_LastEditorChange(this.Editor.ID, DataObject, EditorChangeAction.Dirty));

            if (this.DirtyChange != null)
            {
                DirtyEventArgs e = new DirtyEventArgs(oldValue);
                this.DirtyChange(this, e);
            }
        }

        protected virtual void OnAfterEditorModeChange()
        {
            ChangeEditorText();
            if (this.EditorModeChange != null)
            {
                this.EditorModeChange(this, EventArgs.Empty);
            }
        }

        protected virtual void OnDisplayNameChange()
        {
            ChangeEditorText();
        }

        #endregion

        #region EditorWindow string helper methods

        protected virtual string DataObjectString()
        {
            // Only reached through ChangeEditorText when DataObject is non-null, though overrides
            // called elsewhere must handle null themselves.
            return DataObject.Name;
        }

        protected virtual string DirtyStatusString()
        {
            return (this.Dirty) ? "*" : "";
        }

        protected virtual string EditorModeString()
        {
            switch (EditorMode)
            {
                case EditMode.ReadOnly:
                    return " (Read-only)";

                default:
                    return "";
            }
        }

        protected virtual string DisplayNameString()
        {
            if (!SH.IsEmpty(DisplayName))
            {
                return " [" + DisplayName + "]";
            }
            return "";
        }

        #endregion

        #region EditorWindow helper child methods

        protected virtual void ChangeEditorText()
        {

            if (DataObject != null)
            {
                // Example: Name "Order 5", DisplayName "Draft", read-only and dirty gives "Order 5
                // [Draft] (Read-only)*"; with no data object the title is left unchanged.
                this.Text = DataObjectString() + DisplayNameString() + EditorModeString() + DirtyStatusString();
            }
        }

        #endregion

        #region EditorWindow - window management

        /// <summary>
        /// With prompt false the form closes without applying changes and reports success; the
        /// return value is whatever OnClosing decided.
        /// </summary>
        public virtual bool CloseEditor(bool prompt)
        {
            try
            {
                this.m_closePrompt = prompt;
                this.Close();

                return m_closeChanges;
            }
            finally
            {
                this.m_closePrompt = true;
            }
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // Base handlers run first so they can cancel; only a close that is still going ahead
            // applies changes, without asking when AutoApply is set, and a failed apply cancels
            // the close.
            base.OnClosing(e);

            if (!e.Cancel)
            {
                if (m_closePrompt)
                    this.m_closeChanges = this.ApplyChanges(this.AutoApply);
                else
                    this.m_closeChanges = true;
            
                e.Cancel = !this.m_closeChanges;
            }

            if (!e.Cancel)
            {
                // The layout is saved only when the window really closes, not when the close was
                // cancelled.
                this.PersistLayout();
            }
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed (e);

            if (this.m_serviceprovider != null)
            {
                // Records this window's state so the next editor opened through ShowEditorWindow
                // matches it, then clears the shared focused control.
                this.m_serviceprovider.MDIWindowState = WindowState;
                this.m_serviceprovider.EditorWindows.Remove(this);
                CStateServiceProvider.Instance.SetState(new Application_FocusedControl(null));
            }            
        }

        private void EditorWindow_Activated(object sender, System.EventArgs e)
        {
            this.BeginInvoke(new MethodInvoker(this.ValidateApplicationFocusedControl));
        }

        protected override void OnHelpRequested(HelpEventArgs hevent)
        {
            // Context help opens only when no earlier handler took the request and the data object
            // has a help topic; Handled takes the open result.
            if (!hevent.Handled && this.m_instance != null && this.m_instance.HelpTopic != null)
            {
                hevent.Handled = CHelpServiceProvider.Instance.OpenContextHelp(this.m_instance.HelpTopic);
            }
 
            base.OnHelpRequested (hevent);
        }

        protected override void WndProc(ref Message m)
        {
            const int WM_WINDOWPOSCHANGING      = 0x0046;

            // Clamps the proposed size to MinimumSize before the window applies it; with
            // MinimumSize 400x300, a proposed 350x500 becomes 400x500, and the change is written
            // back into LParam.
            if (m.Msg == WM_WINDOWPOSCHANGING)
            {
                WINDOWPOS wp = (WINDOWPOS)m.GetLParam(typeof(WINDOWPOS));

                if (wp.cx < this.MinimumSize.Width || wp.cy < this.MinimumSize.Height)
                {
                    if (wp.cx < this.MinimumSize.Width)
                        wp.cx = this.MinimumSize.Width;

                    if (wp.cy < this.MinimumSize.Height)
                        wp.cy = this.MinimumSize.Height;

                    Marshal.StructureToPtr(wp, m.LParam, true);
                }
            }

            base.WndProc (ref m);
        }
        #endregion
    }
}
