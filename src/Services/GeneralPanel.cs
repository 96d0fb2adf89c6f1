/*
 * Builds a WinForms options page, registered under the "Environment/Settings" topic, that pairs
 * its controls with named option keys and default values. The constructor creates the controls and
 * replaces their captions with strings from the application resource reader. It then sets the
 * default folder name and fills the startup combo. The OptionItems property builds the
 * control-to-key table once, creating a product-named folder under the user's personal folder to
 * serve as the default project location. Button handlers clear and reseed the recent files list,
 * restore the window layouts, or reset local settings after the user confirms.
 */
#region Namespaces

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

using ELDENIA.ADK.UI.Registration;
using System.ComponentModel;
using System.IO;

#endregion Namespaces

namespace ELDENIA.ADK.UI.Services
{
    /// <summary>
    /// This class allows the user to modify aspects of the ADK behavior.
    /// </summary>
    [OptionTopicAttribute(OPTION_PANEL_PATH)]
    public class GeneralPanel : OptionsPanel
    {
        #region Fields

        private const String DEFAULT_LOCATION = @"C:\";
        private System.Windows.Forms.CheckBox m_OpenEditorAfterInsert;
        private Label m_DefaultDataDocumentPathLabel;
        private TextBox m_DefaultDocumentsLocation;
        private Button m_DefaultDocumentLocationBrowse;
        private Button m_ResetRecentDocuments;
        private TextBox m_RecentDocuments;
        private Label m_RecentDocumentsLabel2;
        private System.ComponentModel.IContainer components;
        private CheckBox m_ShowStatusBar;
        private ComboBox m_AtStartupCombo;
        private Label m_AtStartupLabel;
        /// <summary>
        /// Holds a folder name relative to the personal folder, set by InitializeData. OptionItems
        /// reads it, so it must be set before that property is first read.
        /// </summary>
        private String m_DefaultDocumentLocation;
        private CheckBox m_CreateProjectFolder;
        private Button m_ResetLayouts;
        private GroupBox groupOptions;
        private GroupBox groupRecentFiles;
        private GroupBox groupToolWindows;
        private Button m_ResetLocalSettings;
        /// <summary>
        /// Stays null until OptionItems is first read; after that the same array is returned on
        /// every read.
        /// </summary>
        private OptionItemInfo[] m_OptionItems;
        #endregion

        #region Constructors/Destructors

        /// <summary>
        /// Initializes a new instance of the GeneralPanel class.
        /// </summary>
        public GeneralPanel()
        {
            // Must run before the caption assignments below, because they dereference the controls
            // this call creates.
            InitializeComponent();
            // Set form fields
            m_OpenEditorAfterInsert.Text = CServiceManager.Instance.ApplicationResourceReader.GetString("", "GeneralPanel.m_OpenEditorAfterInsert.Text");
            m_DefaultDataDocumentPathLabel.Text = CServiceManager.Instance.ApplicationResourceReader.GetString("", "GeneralPanel.m_DefaultDataDocumentPathLabel.Text");
            m_ResetRecentDocuments.Text = CServiceManager.Instance.ApplicationResourceReader.GetString("", "GeneralPanel.m_ResetRecentDocuments.Text");
            m_RecentDocumentsLabel2.Text = CServiceManager.Instance.ApplicationResourceReader.GetString("", "GeneralPanel.m_RecentDocumentsLabel2.Text");
            m_ShowStatusBar.Text = CServiceManager.Instance.ApplicationResourceReader.GetString("", "GeneralPanel.m_ShowStatusBar.Text");
            m_AtStartupLabel.Text = CServiceManager.Instance.ApplicationResourceReader.GetString("", "GeneralPanel.m_AtStartupLabel.Text");
            m_CreateProjectFolder.Text = CServiceManager.Instance.ApplicationResourceReader.GetString("", "GeneralPanel.m_CreateProjectFolder.Text");
            m_ResetLayouts.Text = CServiceManager.Instance.ApplicationResourceReader.GetString("", "GeneralPanel.m_ResetLayouts.Text");
            // The two group boxes use shared "General." resource keys, while the other controls
            // use keys prefixed with the panel name.
            groupOptions.Text = CServiceManager.Instance.ApplicationResourceReader.GetString("", "General.Options");
            groupRecentFiles.Text = CServiceManager.Instance.ApplicationResourceReader.GetString("", "General.RecentFiles");
            groupToolWindows.Text = CServiceManager.Instance.ApplicationResourceReader.GetString("", "GeneralPanel.groupToolWindows.Text");
            m_ResetLocalSettings.Text = CServiceManager.Instance.ApplicationResourceReader.GetString("", "GeneralPanel.m_ResetLocalSettings.Text");

            // Initialize form data
            InitializeData();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Methods

        #region Public Methods
        #endregion

        #region Protected Methods

        /// <summary>
        /// Builds the folder name, so a product named "Foo" gives "Foo Projects". It also loads the
        /// four startup choices in a fixed order. The constructor calls it once; calling it again
        /// would add the combo items a second time.
        /// </summary>
        protected void InitializeData()
        {
            m_DefaultDocumentLocation = GeneralProperties.Instance.ProductName + " Projects";

            // setup combo boxes when the form initializes
            m_AtStartupCombo.Items.AddRange(new String[] { OPTION_VALUE_OPEN_LAST_LOADED_DOCUMENT, OPTION_VALUE_SHOW_EMPTY_ENVIRONMENT, OPTION_VALUE_SHOW_OPEN_DOCUMENT_DIALOG, OPTION_VALUE_SHOW_START_PAGE });

        }
        #endregion

        #region Private Methods

        /// <summary>
        /// The open-editor and status-bar checkboxes and the startup label and combo are created
        /// hidden near the bottom edge. The two checkboxes and the combo still appear in
        /// OptionItems.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_OpenEditorAfterInsert = new System.Windows.Forms.CheckBox();
            this.m_DefaultDataDocumentPathLabel = new System.Windows.Forms.Label();
            this.m_DefaultDocumentsLocation = new System.Windows.Forms.TextBox();
            this.m_DefaultDocumentLocationBrowse = new System.Windows.Forms.Button();
            this.m_ResetRecentDocuments = new System.Windows.Forms.Button();
            this.m_RecentDocuments = new System.Windows.Forms.TextBox();
            this.m_RecentDocumentsLabel2 = new System.Windows.Forms.Label();
            this.m_ShowStatusBar = new System.Windows.Forms.CheckBox();
            this.m_AtStartupLabel = new System.Windows.Forms.Label();
            this.m_AtStartupCombo = new System.Windows.Forms.ComboBox();
            this.m_CreateProjectFolder = new System.Windows.Forms.CheckBox();
            this.m_ResetLayouts = new System.Windows.Forms.Button();
            this.groupOptions = new System.Windows.Forms.GroupBox();
            this.groupRecentFiles = new System.Windows.Forms.GroupBox();
            this.groupToolWindows = new System.Windows.Forms.GroupBox();
            this.m_ResetLocalSettings = new System.Windows.Forms.Button();
            this.groupOptions.SuspendLayout();
            this.groupRecentFiles.SuspendLayout();
            this.groupToolWindows.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_OpenEditorAfterInsert
            // 
            this.m_OpenEditorAfterInsert.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.m_OpenEditorAfterInsert.Location = new System.Drawing.Point(-11, 238);
            this.m_OpenEditorAfterInsert.Name = "m_OpenEditorAfterInsert";
            this.m_OpenEditorAfterInsert.Size = new System.Drawing.Size(45, 24);
            this.m_OpenEditorAfterInsert.TabIndex = 5;
            this.m_OpenEditorAfterInsert.Text = "Open editor automatically after inserting new object";
            this.m_OpenEditorAfterInsert.Visible = false;
            // 
            // m_DefaultDataDocumentPathLabel
            // 
            this.m_DefaultDataDocumentPathLabel.Location = new System.Drawing.Point(16, 16);
            this.m_DefaultDataDocumentPathLabel.Name = "m_DefaultDataDocumentPathLabel";
            this.m_DefaultDataDocumentPathLabel.Size = new System.Drawing.Size(264, 19);
            this.m_DefaultDataDocumentPathLabel.TabIndex = 1;
            this.m_DefaultDataDocumentPathLabel.Text = "Default Project Location:";
            this.m_DefaultDataDocumentPathLabel.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // m_DefaultDocumentsLocation
            // 
            this.m_DefaultDocumentsLocation.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.m_DefaultDocumentsLocation.Location = new System.Drawing.Point(19, 35);
            this.m_DefaultDocumentsLocation.Name = "m_DefaultDocumentsLocation";
            this.m_DefaultDocumentsLocation.Size = new System.Drawing.Size(290, 20);
            this.m_DefaultDocumentsLocation.TabIndex = 2;
            // 
            // m_DefaultDocumentLocationBrowse
            // 
            this.m_DefaultDocumentLocationBrowse.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.m_DefaultDocumentLocationBrowse.Location = new System.Drawing.Point(309, 34);
            this.m_DefaultDocumentLocationBrowse.Name = "m_DefaultDocumentLocationBrowse";
            this.m_DefaultDocumentLocationBrowse.Size = new System.Drawing.Size(24, 23);
            this.m_DefaultDocumentLocationBrowse.TabIndex = 3;
            this.m_DefaultDocumentLocationBrowse.Text = "...";
            this.m_DefaultDocumentLocationBrowse.Click += new System.EventHandler(this.m_DefaultDocumentLocationBrowse_Click);
            // 
            // m_ResetRecentDocuments
            // 
            this.m_ResetRecentDocuments.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.m_ResetRecentDocuments.Location = new System.Drawing.Point(6, 42);
            this.m_ResetRecentDocuments.Name = "m_ResetRecentDocuments";
            this.m_ResetRecentDocuments.Size = new System.Drawing.Size(145, 24);
            this.m_ResetRecentDocuments.TabIndex = 12;
            this.m_ResetRecentDocuments.Text = "Reset Recent List";
            this.m_ResetRecentDocuments.Click += new System.EventHandler(this.m_ResetRecentDocuments_Click);
            // 
            // m_RecentDocuments
            // 
            this.m_RecentDocuments.Location = new System.Drawing.Point(17, 19);
            this.m_RecentDocuments.Name = "m_RecentDocuments";
            this.m_RecentDocuments.Size = new System.Drawing.Size(24, 20);
            this.m_RecentDocuments.TabIndex = 8;
            this.m_RecentDocuments.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // m_RecentDocumentsLabel2
            // 
            this.m_RecentDocumentsLabel2.Location = new System.Drawing.Point(43, 22);
            this.m_RecentDocumentsLabel2.Name = "m_RecentDocumentsLabel2";
            this.m_RecentDocumentsLabel2.Size = new System.Drawing.Size(199, 17);
            this.m_RecentDocumentsLabel2.TabIndex = 11;
            this.m_RecentDocumentsLabel2.Text = "items shown in Recent Projects list";
            // 
            // m_ShowStatusBar
            // 
            this.m_ShowStatusBar.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.m_ShowStatusBar.Location = new System.Drawing.Point(40, 238);
            this.m_ShowStatusBar.Name = "m_ShowStatusBar";
            this.m_ShowStatusBar.Size = new System.Drawing.Size(45, 24);
            this.m_ShowStatusBar.TabIndex = 6;
            this.m_ShowStatusBar.Text = "Show status bar";
            this.m_ShowStatusBar.Visible = false;
            // 
            // m_AtStartupLabel
            // 
            this.m_AtStartupLabel.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.m_AtStartupLabel.Location = new System.Drawing.Point(91, 238);
            this.m_AtStartupLabel.Name = "m_AtStartupLabel";
            this.m_AtStartupLabel.Size = new System.Drawing.Size(45, 24);
            this.m_AtStartupLabel.TabIndex = 14;
            this.m_AtStartupLabel.Text = "At startup:";
            this.m_AtStartupLabel.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            this.m_AtStartupLabel.Visible = false;
            // 
            // m_AtStartupCombo
            // 
            this.m_AtStartupCombo.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.m_AtStartupCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_AtStartupCombo.Location = new System.Drawing.Point(110, 238);
            this.m_AtStartupCombo.Name = "m_AtStartupCombo";
            this.m_AtStartupCombo.Size = new System.Drawing.Size(29, 21);
            this.m_AtStartupCombo.TabIndex = 7;
            this.m_AtStartupCombo.Visible = false;
            // 
            // m_CreateProjectFolder
            // 
            this.m_CreateProjectFolder.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.m_CreateProjectFolder.Location = new System.Drawing.Point(19, 61);
            this.m_CreateProjectFolder.Name = "m_CreateProjectFolder";
            this.m_CreateProjectFolder.Size = new System.Drawing.Size(290, 22);
            this.m_CreateProjectFolder.TabIndex = 4;
            this.m_CreateProjectFolder.Text = "Create folder for new project";
            // 
            // m_ResetLayouts
            // 
            this.m_ResetLayouts.Location = new System.Drawing.Point(6, 19);
            this.m_ResetLayouts.Name = "m_ResetLayouts";
            this.m_ResetLayouts.Size = new System.Drawing.Size(145, 24);
            this.m_ResetLayouts.TabIndex = 15;
            this.m_ResetLayouts.Text = "Restore Windows Layout";
            this.m_ResetLayouts.Click += new System.EventHandler(this.m_ResetLayouts_Click);
            // 
            // groupOptions
            // 
            this.groupOptions.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.groupOptions.Controls.Add(this.m_DefaultDocumentsLocation);
            this.groupOptions.Controls.Add(this.m_DefaultDataDocumentPathLabel);
            this.groupOptions.Controls.Add(this.m_DefaultDocumentLocationBrowse);
            this.groupOptions.Controls.Add(this.m_CreateProjectFolder);
            this.groupOptions.ForeColor = System.Drawing.SystemColors.ControlText;
            this.groupOptions.Location = new System.Drawing.Point(19, 4);
            this.groupOptions.Name = "groupOptions";
            this.groupOptions.Size = new System.Drawing.Size(345, 86);
            this.groupOptions.TabIndex = 16;
            this.groupOptions.TabStop = false;
            this.groupOptions.Text = "Options";
            // 
            // groupRecentFiles
            // 
            this.groupRecentFiles.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.groupRecentFiles.Controls.Add(this.m_RecentDocuments);
            this.groupRecentFiles.Controls.Add(this.m_RecentDocumentsLabel2);
            this.groupRecentFiles.Controls.Add(this.m_ResetRecentDocuments);
            this.groupRecentFiles.ForeColor = System.Drawing.SystemColors.ControlText;
            this.groupRecentFiles.Location = new System.Drawing.Point(19, 97);
            this.groupRecentFiles.Name = "groupRecentFiles";
            this.groupRecentFiles.Size = new System.Drawing.Size(345, 71);
            this.groupRecentFiles.TabIndex = 17;
            this.groupRecentFiles.TabStop = false;
            this.groupRecentFiles.Text = "Recent Files";
            // 
            // groupToolWindows
            // 
            this.groupToolWindows.Controls.Add(this.m_ResetLayouts);
            this.groupToolWindows.ForeColor = System.Drawing.SystemColors.ControlText;
            this.groupToolWindows.Location = new System.Drawing.Point(19, 175);
            this.groupToolWindows.Name = "groupToolWindows";
            this.groupToolWindows.Size = new System.Drawing.Size(345, 48);
            this.groupToolWindows.TabIndex = 18;
            this.groupToolWindows.TabStop = false;
            this.groupToolWindows.Text = "Tool Windows";
            // 
            // m_ResetLocalSettings
            // 
            this.m_ResetLocalSettings.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.m_ResetLocalSettings.Location = new System.Drawing.Point(25, 235);
            this.m_ResetLocalSettings.Name = "m_ResetLocalSettings";
            this.m_ResetLocalSettings.Size = new System.Drawing.Size(145, 24);
            this.m_ResetLocalSettings.TabIndex = 16;
            this.m_ResetLocalSettings.Text = "Restore Default Settings";
            this.m_ResetLocalSettings.Click += new System.EventHandler(this.m_ResetLocalSettings_Click);
            // 
            // GeneralPanel
            // 
            this.AutoScroll = true;
            this.AutoScrollMinSize = new System.Drawing.Size(387, 220);
            this.Controls.Add(this.m_ResetLocalSettings);
            this.Controls.Add(this.groupToolWindows);
            this.Controls.Add(this.groupRecentFiles);
            this.Controls.Add(this.groupOptions);
            this.Controls.Add(this.m_AtStartupCombo);
            this.Controls.Add(this.m_AtStartupLabel);
            this.Controls.Add(this.m_ShowStatusBar);
            this.Controls.Add(this.m_OpenEditorAfterInsert);
            this.MinimumSize = new System.Drawing.Size(387, 220);
            this.Name = "GeneralPanel";
            this.Size = new System.Drawing.Size(387, 276);
            this.groupOptions.ResumeLayout(false);
            this.groupOptions.PerformLayout();
            this.groupRecentFiles.ResumeLayout(false);
            this.groupRecentFiles.PerformLayout();
            this.groupToolWindows.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        private void m_DefaultDocumentLocationBrowse_Click(object sender, System.EventArgs e)
        {
            // The dialog starts at the path already typed, if there is one. The text box changes
            // only when the user confirms with OK, so Cancel leaves the old path in place.
            using (FolderBrowserDialog f = new FolderBrowserDialog())
            {
                if (m_DefaultDocumentsLocation.Text != null && m_DefaultDocumentsLocation.Text != "")
                {
                    f.SelectedPath = m_DefaultDocumentsLocation.Text;
                }

                if (f.ShowDialog() == DialogResult.OK)
                {
                    m_DefaultDocumentsLocation.Text = f.SelectedPath;
                }
            }
        }

        /// <summary>
        /// Empties the recent list, then adds back the documents currently loaded in the
        /// integration port and the document port, so open documents stay listed. Any exception is
        /// passed to CReports.ReportError and is not rethrown.
        /// </summary>
        private void m_ResetRecentDocuments_Click(object sender, System.EventArgs e)
        {
            try
            {
                RecentFilesList rf = ApplicationServiceProvider.Instance.RecentFiles;
                rf.Clear();

                CDataAccessServiceProvider dap = CDataAccessServiceProvider.Instance;
                if (dap.IntegrationPort.IsLoaded)
                {
                    rf.AddRecentFile(new RecentFile(dap.IntegrationPort.DocumentFullName));
                }

                if (dap.DocumentPort.IsLoaded)
                {
                    rf.AddRecentFile(new RecentFile(dap.DocumentPort.DocumentFullName));
                }

                // Focus is moved off the button first, so that disabling it does not leave
                // keyboard focus on a disabled control. The button then stays disabled.
                SelectNextControl(m_ResetRecentDocuments, true, true, true, true);
                SetEnabledStatusForPanelControl(m_ResetRecentDocuments, false);
            }
            catch (Exception error)
            {
                CReports.ReportError(error);
            }
        }

        /// <summary>
        /// Restores the workspace layouts and then confirms with an information message. A failure
        /// shows an error report instead of the message.
        /// </summary>
        private void m_ResetLayouts_Click(object sender, System.EventArgs e)
        {
            try
            {
                WorkspaceServiceProvider.Instance.ResetWorkspaces();
                CReports.ReportInfo("Original windows layout was restored.", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            catch (Exception error)
            {
                CReports.ReportError(error);
            }
        }

        private void m_ResetLocalSettings_Click(object sender, System.EventArgs e)
        {
            // The resource string receives the product name as its {0} argument.
            String warningMessage = String.Format(CServiceManager.Instance.ApplicationResourceReader.GetString("", "GeneralPanel.Warning"), GeneralProperties.Instance.ProductName);
            
            // The reset runs only when the user chooses OK. As with the recent list, focus is
            // moved off the button and the button is disabled before the settings are reset.
            if (MessageBox.Show(warningMessage, "Reset Confirmation", MessageBoxButtons.OKCancel,
                        MessageBoxIcon.Exclamation) == DialogResult.OK)
            {
                SelectNextControl(m_ResetLocalSettings, true, true, true, true);
                SetEnabledStatusForPanelControl(m_ResetLocalSettings, false);
                
                LocalSettingsServiceProvider.Instance.ResetLocalSettings();
            }
        }
        #endregion

        #endregion

        #region Properties

        #region Public Properties

        /// <summary>
        /// Each entry pairs a control with an option key and a default value. The property caches
        /// the array and also creates the default folder on first read, even if nothing is ever
        /// saved.
        /// </summary>
        public override OptionItemInfo[] OptionItems
        {
            get
            {
                if (m_OptionItems != null)
                    return m_OptionItems;
                // For example, this gives the personal folder joined with "Foo Projects".
                String documentsLocation = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), m_DefaultDocumentLocation);

                try
                {
                    DirectoryInfo di = new DirectoryInfo(documentsLocation);
                    if (!di.Exists)
                    {
                        di.Create();
                    }
                }
                catch
                {
                    // If checking or creating the folder throws for any reason, the default falls
                    // back to the personal folder itself.
                    documentsLocation = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                }

                // The last-loaded-document entry has no control, so that option is stored with no
                // field on this page. The list depth defaults to 5, and the startup choice
                // defaults to showing an empty environment.
                return m_OptionItems = new OptionItemInfo[] {
				new OptionItemInfo(m_OpenEditorAfterInsert, OPTION_OPEN_EDITOR_AFTER_INSERT, true),
				new OptionItemInfo(m_CreateProjectFolder, OPTION_CREATE_NEW_PROJECT_FOLDER, false),
				new OptionItemInfo(m_DefaultDocumentsLocation, OPTION_DEFAULT_DOCUMENT_LOCATION, documentsLocation),
				new OptionItemInfo(m_AtStartupCombo, OPTION_AT_STARTUP, GeneralPanel.OPTION_VALUE_SHOW_EMPTY_ENVIRONMENT),
				new OptionItemInfo((Control)null, GeneralPanel.OPTION_LAST_LOADED_DOCUMENT_PATH, (String)null),
                new OptionItemInfo(m_ShowStatusBar, OPTION_SHOW_STATUS_BAR, true),
				new OptionItemInfo(m_RecentDocuments, OPTION_RECENT_DOCUMENTS_LIST_DEPTH, 5)
			};
            }
        }

        /// <summary>
        /// The class-level OptionTopicAttribute uses this path to place the panel.
        /// </summary>
        public const String OPTION_PANEL_PATH = "Environment/Settings";

        /// <summary>
        /// These strings are the keys under which each option value is stored.
        /// </summary>
        public const String OPTION_OPEN_EDITOR_AFTER_INSERT = "OpenEditorAfterInsert";
        public const String OPTION_CREATE_NEW_PROJECT_FOLDER = "CreateNewProjectFolder";
        public const String OPTION_DEFAULT_DOCUMENT_LOCATION = "DefaultDocumentsLocation";
        public const String OPTION_AT_STARTUP = "AtStartup";
        public const String OPTION_LAST_LOADED_DOCUMENT_PATH = "LastLoadedDocumentPath";
        public const String OPTION_SHOW_STATUS_BAR = "ShowStatusBar";
		public const String OPTION_RECENT_DOCUMENTS_LIST_DEPTH = "RecentDocumentsListDepth";

        /// <summary>
        /// The combo holds these exact strings, so the stored startup option is the displayed text
        /// itself. Changing any of these strings changes which stored value matches it.
        /// </summary>
        public const String OPTION_VALUE_SHOW_START_PAGE = "Show Start Page";
        public const String OPTION_VALUE_OPEN_LAST_LOADED_DOCUMENT = "Open Last Loaded Document";
        public const String OPTION_VALUE_SHOW_EMPTY_ENVIRONMENT = "Show Empty Environment";
        public const String OPTION_VALUE_SHOW_OPEN_DOCUMENT_DIALOG = "Show Open Document Dialog";

        #endregion

        #endregion
    }
}
