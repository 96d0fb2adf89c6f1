/*
 * Keeps a native document paired with an integration document and drives the package state changes
 * around opening, creating and closing documents. Before a native file opens, the integration port
 * is checked: an integration document that does not list the file is closed, the file's folder is
 * searched for one that does, and if none is found the user may create one, which then gets the
 * native file inserted. After a new or opened document, the package's states, mode definitions and
 * services are loaded first, then the edit-mode, loaded and opened events are raised, and the
 * services are initialized last. A small dialog lets a user pick an edit mode and package type,
 * writes the choice into the matching port and raises that port's edit-mode event.
 */
using System;
using System.IO;
using System.Reflection;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

using ELDENIA.ADK;
using ELDENIA.ADK.UI;
using ELDENIA.ADK.UI.Services;
using ELDENIA.ADK.UI.States;
using ELDENIA.ADK.UI.BusinessClasses;
using ELDENIA.ADK.UI.Diagnostics;
using ELDENIA.ADK.UI.Registration;

namespace ELDENIA.ADK.UI.Services
{
	#region DocumentDataAccessPort

	/// <summary>
	/// Native-document port built on DataAccessPort with PackageType.Document; it reaches the
	/// integration port through CDataAccessServiceProvider while opening.
	/// </summary>
	public class DocumentDataAccessPort : DataAccessPort
	{
		#region Constructor

		public DocumentDataAccessPort() : base(PackageType.Document) { }

		#endregion

		#region IDataAccessPort Members

		/// <summary>
		/// The dirty state is set to true only when it is missing or false, so calls made while
		/// already dirty change nothing.
		/// </summary>
		public void SetDocumentDirty()
		{
			CStateServiceProvider oStateService = CStateServiceProvider.Instance;
			DataAccess_Dirty oDataAccessDirty = (DataAccess_Dirty)oStateService.GetState(typeof(DataAccess_Dirty));
			if (oDataAccessDirty == null || oDataAccessDirty.Value == false)
				oStateService.SetState(new DataAccess_Dirty(true));
		}

		protected override void AfterNewDocument()
		{
			// Package states, mode definitions and services are loaded before any state event is
			// raised, so listeners can find them; the services are initialized only after the
			// loaded and opened events.
			m_StateService.LoadPackageStates(this.DocumentPackageID);
			m_ModeService.LoadModeDefinitions(this.DocumentPackageID);
			m_Manager.LoadPackageServices(this.DocumentPackageID);

			// A new document is always writable, whereas AfterOpenDocument takes the edit mode
			// from m_WriteAccess.
			m_DocumentEditMode = EditMode.ReadWrite;
			this.OnChangeDocumentEditModeState(new StateEventArgs(
				new DataAccess_DocumentEditMode(m_PackageType, this.DocumentPackageID, m_DocumentEditMode)));

			this.OnChangeDocumentLoadedState(new StateEventArgs(
				new DataAccess_DocumentLoaded(m_PackageType, this.DocumentPackageID, true)));			
			this.OnChangeDocumentOpenedState(new StateEventArgs(
				new DataAccess_DocumentOpened(true)));
			m_Manager.InitializePackageServices(this.DocumentPackageID);

			DiagnosticLogItem newLogItem = 
				new DiagnosticLogItem("New \"" + this.DocumentFullName + "\" document was created", DiagSeverity.Debug, DiagAudience.Trace);
			DiagnosticsService.Instance.LogItem(newLogItem);
		}

		/// <summary>
		/// Counts up from 1 until no file with the name exists. "D"+2 gives the format "D2", so the
		/// index is zero-padded to two digits and the extension is lowercased. Example: prefix
		/// "Proj", extension "IDX", with Proj_01.idx present, returns the path of Proj_02.idx; at
		/// 100 the index grows to three digits.
		/// </summary>
		private static string GetIntegrationDocumentUniqueName(DirectoryInfo directory, string idocPrefix, string idocExtension)
		{
			Int32 index = 1;
			String name = Path.Combine(directory.FullName, idocPrefix + @"_" + index.ToString("D"+2) + @"."+idocExtension.ToLower());
			while(File.Exists(name))
			{
				index++;
				name = Path.Combine(directory.FullName, idocPrefix + @"_" + index.ToString("D"+2) + @"."+idocExtension.ToLower());
			}
			return name;
		}

		/// <summary>
		/// Returns null when the registry has no integration extension for the document's
		/// extension, which is passed without its dot. Otherwise a new integration document is
		/// created in the native file's folder and named from the integration type name. Its root
		/// data is disposed and a garbage collection forced, so the file exists but is not held
		/// open; the caller opens it.
		/// </summary>
		public static FileInfo CreateIntegrationDocument(FileInfo document)
		{
			FileInfo integrationDocument = null;
			String integrationExtension = GetIntegrationDocumentExtension(document.Extension.Substring(1));
			if (integrationExtension != null)
			{
				IntegrationManagementBase integration = (IntegrationManagementBase)DocumentManagementBase.FromFileExtension(integrationExtension);
				
				integrationDocument = new FileInfo(GetIntegrationDocumentUniqueName(document.Directory, integration.DocumentExtensions[integrationExtension].DocumentTypeName, integrationExtension));
				BCRootBase newRoot = integration.CreateDocument(integrationDocument.FullName, null, null);
				if (newRoot != null && newRoot.Data != null)
					newRoot.Data.Dispose();
				GC.Collect();
			}
			return integrationDocument;
		}

		/// <summary>
		/// Gathers every file in the directory whose extension matches one of the given dotted
		/// extensions, ignoring case. Returns null for null extensions or when nothing matches,
		/// never an empty array.
		/// </summary>
		private FileInfo[] GetIntegrationDocumentsByFolder(DocumentExtensionInfo[] integrationExtensions, DirectoryInfo directory)
		{
			FileInfo[] result = null;
			if (integrationExtensions != null)
			{
				ArrayList integrationFiles = new ArrayList(2);
				foreach(DocumentExtensionInfo extension in integrationExtensions)
				{
					FileInfo[] files = directory.GetFiles();
					foreach(FileInfo file in files)
					{
						if (String.Compare(file.Extension, extension.FileExtensionWithDot, true)==0)
						{
							integrationFiles.Add(file);
						}
					}
				}

				if (integrationFiles.Count > 0) 
					result = (FileInfo[])integrationFiles.ToArray(typeof(FileInfo));
			}
			return result;
		}

		/// <summary>
		/// Finds the registry entry for the uppercased source extension and climbs two parents to
		/// its document management node. Its integrationPackage attribute selects the package whose
		/// Integration-category extension is returned. Example: "doc" is looked up as
		/// fileExtension='DOC'. Any missing step yields null.
		/// </summary>
		private static string GetIntegrationDocumentExtension(string sourceDocumentExtension)
		{
			string result = null;
			if (sourceDocumentExtension != null)
			{
				CRegistryServiceProvider registryService = CRegistryServiceProvider.Instance;
				CRegistryNode nativeDocumentExtensionNode = registryService.SelectSingleNode(@"//documentExtensions/documentExtension[@fileExtension='" + sourceDocumentExtension.ToUpper() + @"']");	
				if (nativeDocumentExtensionNode!=null)
				{
					CRegistryNode nativeDocumentManagementNode = nativeDocumentExtensionNode.ParentNode.ParentNode;
					CRegistryNode integrationDocumentExtensionNode = registryService.SelectSingleNode(@"//package[@id='" + nativeDocumentManagementNode.Attributes["integrationPackage"] + 
						@"']/documentManagements/documentManagement/documentExtensions/documentExtension[@documentCategory='" + DocumentExtensionCategory.Integration.ToString() + @"']");
					if (integrationDocumentExtensionNode != null)
						result = integrationDocumentExtensionNode.Attributes["fileExtension"];
				}
			}
			return result;
		}

		/// <summary>
		/// True only when one of the root's native documents for the package has the same full
		/// path, ignoring case, and its stored DocumentID property equals the ID read from the file
		/// itself; a path match alone is not enough.
		/// </summary>
		private bool ContainsNativeDocument(IntegrationManagementBase integrationManagement, BCRootBase integrationRoot, FileInfo document, string documentPackageID)
		{
			bool result = false;

			string fileName = document.FullName;

			BCDocumentBase[] nativeDocuments = integrationManagement.GetNativeDocuments(integrationRoot, documentPackageID);
			if (nativeDocuments!=null)
			{
				string objectID;
				string documentID = DocumentManagementBase.GetDocumentID(fileName);
				foreach(BCDocumentBase nativeDocument in nativeDocuments)
				{
					if (String.Compare(fileName, nativeDocument.File.FullName, true) == 0)
					{
						objectID = integrationManagement.GetDocumentProperty(integrationRoot, nativeDocument.ID, PropertyName.DocumentID);
						if (objectID != null && String.Compare(documentID, objectID, true) == 0)
						{
							result = true;
							break;
						}
					}
				}
			}
			return result;
		}

		protected override bool BeforeOpenDocument(ref FileInfo openDocument, object[] args, bool indicateProgress)
		{
			// The && short-circuits, so the integration step runs only when the base check
			// succeeds.
			bool result = base.BeforeOpenDocument(ref openDocument, args, indicateProgress);
			return result && OpenIntegrationDocument(openDocument, args, indicateProgress);
		}

		/// <summary>
		/// Opens the integration document that lists the native document, or creates one for it.
		/// </summary>
		protected bool OpenIntegrationDocument(FileInfo openDocument, object[] args, bool indicateProgress)
		{
			// Stays true when the integration port already holds a document listing openDocument,
			// or when no integration extension is registered for its extension; in that case
			// nothing is opened.
			bool result = true;
			{
				// Shortcuts
				IntegrationDataAccessPort integrationDPort = CDataAccessServiceProvider.Instance.IntegrationPort;

				// Close opened integration document first, if not containing the openDocument	
				if (integrationDPort.IsLoaded && !ContainsNativeDocument((IntegrationManagementBase)integrationDPort.DocumentManagement,
					integrationDPort.DocumentRoot, openDocument, m_dm.PackageID))
				{
					// An integration document that does not list this file is closed so that the
					// right one can be loaded below.
					integrationDPort.CloseDocument(true);
				}

				// Load and open related integration document, if not opened
				if (!integrationDPort.IsLoaded)
				{	
					IntegrationManagementBase integrationManagement = null;
					// The extension is passed without its leading dot, as the registry lookup
					// expects.
					string integrationExtension = GetIntegrationDocumentExtension(openDocument.Extension.Substring(1));
					if (integrationExtension != null)
					{
						integrationManagement = (IntegrationManagementBase)DocumentManagementBase.FromFileExtension(integrationExtension);
						if (integrationManagement != null)
						{
							// Open document integration file or create new if not found
							FileInfo integrationDocument = null;
							// Only files in the native document's own folder are candidates.
							FileInfo[] files = GetIntegrationDocumentsByFolder(integrationManagement.DocumentExtensions.Values, openDocument.Directory);
							if (files != null)
							{
								foreach(FileInfo file in files)
								{
									// Load idoc root node					
									BCRootBase integrationRoot;
									// A candidate that fails to load counts as not matching, and
									// the search goes on.
									try
									{
										integrationRoot = integrationManagement.LoadDocument(file.FullName, args, false);
									}
									catch
									{
										integrationRoot = null;
									}

									// Test, if the found idoc document contains the openDocument handled as native document
									bool containsNative = integrationRoot!=null && ContainsNativeDocument(integrationManagement, integrationRoot, openDocument, m_dm.PackageID);
									// the root loaded for the test is released, as CreateIntegrationDocument releases the one it creates
									if (integrationRoot != null && integrationRoot.Data != null)
										integrationRoot.Data.Dispose();
									// The first candidate that lists the native file wins; the
									// remaining files are not loaded.
									if (containsNative)
									{
										integrationDocument = file;
										break;
									}
								}
							}
					
							if (integrationDocument != null)
							{
								integrationDPort.OpenDocument(integrationDocument, args, indicateProgress, false);
								// A null DocumentFullName after OpenDocument is how a failed open
								// is detected.
								if (integrationDPort.DocumentFullName == null)
								{
									result = false;
								}
							}
							else
							{
								// With no matching integration document, the user is asked; only
								// Yes creates one. The message is the integration package ID
								// followed by a resource string.
								if (CReports.ReportInfoEx(integrationManagement.PackageID + CServiceManager.Instance.ApplicationResourceReader.GetString("", "DataAccessServiceProvider.DocumentNotFound"),
									InfoFormButtons.YesNo, ReportIcon.Question) == DialogResult.Yes)
								{
									integrationDocument = CreateIntegrationDocument(openDocument);
								}

								// Null here means the user declined or creation found no
								// integration extension, and the open fails.
								if (integrationDocument != null)
								{
									integrationDPort.OpenDocument(integrationDocument, args, indicateProgress, false);

									// A newly created file that still does not open is reported
									// with its path.
									if (integrationDPort.DocumentFullName == null)
									{				
										CReports.ReportInfoEx(string.Format(
											CServiceManager.Instance.ApplicationResourceReader.GetString("", "DocumentDataAccessPort.ApplicationNotLoaded"), integrationDocument.FullName), InfoFormButtons.Ok, ReportIcon.Stop);
										result = false;
									}
									else
									{
										// Open document has always about Native Extension Category
										DocumentExtensionInfo nativeExtension = DocumentManagementBase.GetDocumentExtension(openDocument.Extension.Substring(1));
												
										// The insertion is bracketed by BeginUpdate and EndUpdate.
										// If the insert throws, CancelUpdate runs first, EndUpdate
										// still runs in finally, and the open fails. The native
										// file is registered by its name only, not its full path,
										// together with its package ID and category.
										integrationDPort.BeginUpdate();
										try
										{
											try
											{
												((IntegrationManagementBase)integrationDPort.DocumentManagement).InsertNativeDocument(nativeExtension.PackageID, openDocument.Name, nativeExtension.DocumentCategory.ToString());
											}
											catch
											{
												integrationDPort.CancelUpdate();
												result = false;
											}
										}
										finally
										{
											integrationDPort.EndUpdate();
										}
									}
								}
								else
								{
									result = false;
								}
							}
						}
						else
						{
							// A null result from FromFileExtension fails the open and reports the
							// extension.
							result = false;
							CReports.ReportInfoEx(string.Format("Failed to instantiate integration document management for '{0}' file extension.", integrationExtension), InfoFormButtons.Ok, ReportIcon.Stop);
						}
					}
				}
			}

			return result;
		}

		protected override void AfterOpenDocument(bool statesNotification)
		{	
			m_StateService.LoadPackageStates(this.DocumentPackageID);
			m_ModeService.LoadModeDefinitions(this.DocumentPackageID);
			m_Manager.LoadPackageServices(this.DocumentPackageID);
			// Unlike a new document, an opened one is read-only unless write access was granted.
			m_DocumentEditMode = m_WriteAccess? EditMode.ReadWrite : EditMode.ReadOnly;
			this.OnChangeDocumentEditModeState(new StateEventArgs(
				new DataAccess_DocumentEditMode(m_PackageType, this.DocumentPackageID, m_DocumentEditMode)));
			this.OnChangeDocumentLoadedState(new StateEventArgs(
				new DataAccess_DocumentLoaded(m_PackageType, this.DocumentPackageID, true)));
			this.OnChangeDocumentOpenedState(new StateEventArgs(
				new DataAccess_DocumentOpened(true)));
			m_Manager.InitializePackageServices(this.DocumentPackageID);

			DiagnosticLogItem newLogItem = 
				new DiagnosticLogItem("Document \"" + this.DocumentFullName + "\" was opened", DiagSeverity.Information, DiagAudience.Trace);
			DiagnosticsService.Instance.LogItem(newLogItem);
		}
	
		/// <summary>
		/// Events are raised only when a path was given and statesNotification is set. The
		/// diagnostic entry is always logged, even for a null path. Package states, modes and
		/// services are unloaded only after the events, and only when statesNotification is set.
		/// </summary>
		protected override void AfterCloseDocument(string closedPackageID, string documentPath, bool statesNotification)
		{
			if (documentPath!=null)
			{
				if (statesNotification)
				{
					this.OnChangeDocumentLoadedState(new StateEventArgs(
						new DataAccess_DocumentLoaded(m_PackageType, closedPackageID, false) ));
					// The edit-mode event reuses the current m_DocumentEditMode with the closed
					// package ID.
					this.OnChangeDocumentEditModeState(new StateEventArgs(
						new DataAccess_DocumentEditMode(m_PackageType, closedPackageID, m_DocumentEditMode) ));

					#region Dirty State Execution

					StateBoolean dirtyState = (StateBoolean)m_StateService.GetState(typeof(DataAccess_Dirty));
					// The dirty reset is raised only when the document is currently dirty.
					if (dirtyState != null && dirtyState.Value)
						this.OnChangeDirtyState(new StateEventArgs(new DataAccess_Dirty(false)));			

					#endregion 
				}
			}

			DiagnosticLogItem newLogItem = 
				new DiagnosticLogItem("Document \"" + documentPath + "\" was closed", DiagSeverity.Information, DiagAudience.Trace);
			DiagnosticsService.Instance.LogItem(newLogItem);

			if (statesNotification)
			{
				m_StateService.UnloadPackageStates(closedPackageID);
				m_ModeService.UnloadModeDefinitions(closedPackageID);
				m_Manager.UnloadPackageServices(closedPackageID);
			}
		}

		#endregion
	}
	
	#endregion
}

namespace ELDENIA.ADK.UI.States
{

	#region DocumentEditModeEditor

	/// <summary>
	/// Dialog that edits a DataAccess_DocumentEditMode state; the chosen value reaches the ports
	/// through the StateValue setter.
	/// </summary>
	public class DocumentEditModeEditor : StateEditorWindow
	{
		#region Fields
		
		private EditMode m_EditMode;
		private PackageType m_PackageType;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.ComboBox m_EditModeCombo;
		private System.Windows.Forms.Button m_OK;
		private System.Windows.Forms.ComboBox m_PackageTypeCombo;
		private System.Windows.Forms.Label label2;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		#endregion

		#region Constructors

		public DocumentEditModeEditor()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Localization
			this.Localize();
		}

		/// <summary>
		/// A null state falls back to Undefined and Document. FillList runs after the fields are
		/// set so that the combos preselect them.
		/// </summary>
		public DocumentEditModeEditor(CStateServiceProvider oStateService, DataAccess_DocumentEditMode oDocumentEditMode) 
			: base(oStateService, oDocumentEditMode)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Localization
			this.Localize();

			// document mode initialization
			if (oDocumentEditMode == null)
			{
				m_EditMode = EditMode.Undefined;
				m_PackageType = PackageType.Document;
			}
			else
			{
				m_EditMode = oDocumentEditMode.Value;
				m_PackageType = oDocumentEditMode.PackageType;
			}
			this.FillList();
		}

		#endregion

		#region Methods

		/// <summary>
		/// Runs after InitializeComponent, replacing the designer texts with localized ones.
		/// </summary>
		private void Localize()
		{
			this.label1.Text = CServiceManager.Instance.ApplicationResourceReader.GetString("", "DocumentEditModeEditor.label1.Text");
			this.m_OK.Text = CServiceManager.Instance.ApplicationResourceReader.GetString("", "General.Ok");
			this.label2.Text = CServiceManager.Instance.ApplicationResourceReader.GetString("", "DocumentEditModeEditor.label2.Text");
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.m_EditModeCombo = new System.Windows.Forms.ComboBox();
			this.m_OK = new System.Windows.Forms.Button();
			this.m_PackageTypeCombo = new System.Windows.Forms.ComboBox();
			this.label2 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 8);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(128, 23);
			this.label1.TabIndex = 0;
			this.label1.Text = "Select Document Mode:";
			// 
			// m_EditModeCombo
			// 
			this.m_EditModeCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.m_EditModeCombo.Location = new System.Drawing.Point(8, 32);
			this.m_EditModeCombo.Name = "m_EditModeCombo";
			this.m_EditModeCombo.Size = new System.Drawing.Size(144, 21);
			this.m_EditModeCombo.TabIndex = 1;
			// 
			// m_OK
			// 
			this.m_OK.Location = new System.Drawing.Point(40, 120);
			this.m_OK.Name = "m_OK";
			this.m_OK.TabIndex = 2;
			this.m_OK.Text = "OK";
			this.m_OK.Click += new System.EventHandler(this.m_OK_Click);
			// 
			// m_PackageTypeCombo
			// 
			this.m_PackageTypeCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.m_PackageTypeCombo.Location = new System.Drawing.Point(8, 88);
			this.m_PackageTypeCombo.Name = "m_PackageTypeCombo";
			this.m_PackageTypeCombo.Size = new System.Drawing.Size(144, 21);
			this.m_PackageTypeCombo.TabIndex = 4;
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(8, 64);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(128, 23);
			this.label2.TabIndex = 3;
			this.label2.Text = "Select Package Type:";
			// 
			// DocumentEditModeEditor
			// 
			this.AcceptButton = this.m_OK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(162, 151);
			this.Controls.Add(this.m_PackageTypeCombo);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.m_OK);
			this.Controls.Add(this.m_EditModeCombo);
			this.Controls.Add(this.label1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DocumentEditModeEditor";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "DocumentModeEditor";
			this.ResumeLayout(false);

		}
		#endregion

		#region FillList

		/// <summary>
		/// Lists the EditMode members by reflection. Only public fields typed as EditMode are kept;
		/// the enum's instance value field has the underlying integer type and is dropped. If no
		/// name matches the current mode, nothing is selected.
		/// </summary>
		private void FillList()
		{
			Int32 comboIndex;
			// DocumentMode combobox
			Type enumType = typeof(EditMode); 
			FieldInfo[] enumEntries = enumType.GetFields();
			foreach(FieldInfo enumEntry in enumEntries)
			{
				if (enumEntry.IsPublic && enumEntry.FieldType.FullName == enumType.FullName)
				{
					comboIndex = m_EditModeCombo.Items.Add(enumEntry.Name);
					if (enumEntry.Name == m_EditMode.ToString())
						m_EditModeCombo.SelectedIndex = comboIndex;
				}
			}
			// PackageType combobox
			m_PackageTypeCombo.Items.Add(PackageType.Document.ToString());
			m_PackageTypeCombo.Items.Add(PackageType.Integration.ToString());
			// The package combo has exactly two entries, so Integration maps to index 1 and every
			// other type to 0.
			if (m_PackageType == PackageType.Integration)
				m_PackageTypeCombo.SelectedIndex = 1;
			else
				m_PackageTypeCombo.SelectedIndex = 0;
		}

		#endregion

		#region Accessibility

		#region StateValue

		/// <summary>
		/// The getter is the base value. The setter ignores null and other state types. It writes
		/// the edit mode straight into the Document or Integration port by PackageType and raises
		/// that port's event, then stores the state and refreshes the caption.
		/// </summary>
		protected override StateBase StateValue
		{
			get
			{
				return base.StateValue;
			}
			set
			{
				if (value != null && value is DataAccess_DocumentEditMode)
				{
					DataAccess_DocumentEditMode dm = (DataAccess_DocumentEditMode)value;
					CDataAccessServiceProvider daService = CDataAccessServiceProvider.Instance;
					StateEventArgs args = new StateEventArgs(dm);
					
					if (dm.PackageType == PackageType.Document)
					{		
						daService.DocumentPort.m_DocumentEditMode = dm.Value;
						daService.DocumentPort.OnChangeDocumentEditModeState(args);
					}
					else
					{
						daService.IntegrationPort.m_DocumentEditMode = dm.Value;
						daService.IntegrationPort.OnChangeDocumentEditModeState(args);
					}					

					base.m_StateValue = dm;
					UpdateCaption();
				}
			}
		}

		#endregion

		#endregion

		#region Event handling

		private void m_OK_Click(object sender, System.EventArgs e)
		{
			// Acts only when either combo differs from the initial values; otherwise the dialog
			// just closes. Parse or port errors are reported, and the dialog closes either way.
			if (m_EditModeCombo.Text != m_EditMode.ToString() || m_PackageTypeCombo.Text != m_PackageType.ToString())
			{
				try
				{
					PackageType pt = (PackageType)System.Enum.Parse(typeof(PackageType),m_PackageTypeCombo.Text);
					EditMode em = (EditMode)System.Enum.Parse(typeof(EditMode),m_EditModeCombo.Text);

					CDataAccessServiceProvider oDataAccess = CDataAccessServiceProvider.Instance;
					// The package ID comes from the port that matches the chosen package type.
					String PackageID = (pt == PackageType.Document) ? oDataAccess.DocumentPort.DocumentPackageID : oDataAccess.IntegrationPort.DocumentPackageID;
					
					this.StateValue = new DataAccess_DocumentEditMode(pt, PackageID, em);
				}
				catch(Exception ex)
				{
					CReports.ReportError(ex);
				}
			}
			this.Close();
		}

		#endregion

		#endregion
	}

	#endregion 
}
