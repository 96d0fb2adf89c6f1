using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using ELDENIA.DataStore.Engine;
using ELDENIA.ADK.UI;
using ELDENIA.ADK.UI.BusinessClasses;
using ELDENIA.ADK.UI.Commands;
using ELDENIA.ADK.UI.Dialogs;
using ELDENIA.ADK.UI.Registration;
using ELDENIA.ADK.UI.States;
using ELDENIA.ADK.UI.VirtualDataClasses;

namespace ELDENIA.ADK.UI.Services
{
    /// <summary>
    /// Started with the application, after the registry, state, mode and resources services it
    /// names.
    /// </summary>
    [ServiceProviderAttribute(ServiceStartup.Application,
        new string[] { "CRegistryServiceProvider", "CStateServiceProvider", "ModeServiceProvider", "ResourcesServiceProvider" })]
    public class CDataAccessServiceProvider : IDisposable
	{
		#region Private constants

		private const string	OPTION_DEFAULT_DOCUMENT_PATH		= "DefaultDocumentsLocation";

		#endregion

		// members --------------------------------------------
		private CServiceManager					m_Manager;
		private CRegistryServiceProvider	m_RegistryService;
		private CStateServiceProvider	m_StateService;
		private ResourcesServiceProvider m_Resources;
		private SaveAsDialog m_SaveDialog;

		private DocumentDataAccessPort m_port;
		private IntegrationDataAccessPort m_integrationPort;
		// Maps a data class name to its business class Type. CreateBusinessClass and
		// CreateBusinessClasses both read and fill it, so a name used by both shares one entry.
		private Hashtable m_SCTypeDictionary;

		#region Events
        /// <summary>
        /// Indicates that document is going to be closed.
        /// </summary>
        public event EventHandler CloseDocumentCommand;
		#endregion

		#region Constructors

		public CDataAccessServiceProvider() : base()
		{
			m_Manager					= CServiceManager.Instance;
			// 30 is only the starting capacity; the table grows as needed.
			m_SCTypeDictionary			= new Hashtable(30);
			m_RegistryService	= CRegistryServiceProvider.Instance;
			m_StateService	= CStateServiceProvider.Instance;
			m_Resources = ResourcesServiceProvider.Instance;

			// create and register document data access port
			m_port = new DocumentDataAccessPort();
			m_port.ChangeDocumentEditModeState += new StateEventHandler(m_port_ChangeDocumentEditModeState);
			m_port.ChangeDocumentLoadedState += new StateEventHandler(m_port_ChangeDocumentLoadedState);
			m_port.ChangeDocumentOpenedState += new StateEventHandler(m_port_ChangeDocumentOpenedState);
			m_port.ChangeSavingState += new StateEventHandler(m_port_ChangeSavingState);
			m_port.ChangeObjectModifiedState += new StateEventHandler(m_port_ChangeObjectModifiedState);
			m_port.ChangeDirtyState += new StateEventHandler(m_port_ChangeDirtyState);

			// create and register Integration data access port
			m_integrationPort = new IntegrationDataAccessPort();
			m_integrationPort.ChangeDocumentEditModeState += new StateEventHandler(m_integrationPort_ChangeDocumentEditModeState);
			m_integrationPort.ChangeDocumentLoadedState += new StateEventHandler(m_integrationPort_ChangeDocumentLoadedState);
			m_integrationPort.ChangeDocumentOpenedState += new StateEventHandler(m_integrationPort_ChangeDocumentOpenedState);
			m_integrationPort.ChangeSavingState += new StateEventHandler(m_integrationPort_ChangeSavingState);
			m_integrationPort.ChangeObjectModifiedState += new StateEventHandler(m_integrationPort_ChangeObjectModifiedState);
			m_integrationPort.ChangeDirtyState += new StateEventHandler(m_integrationPort_ChangeDirtyState);

			// Subscribes to its own service wrapper so the initial data access states are set once
			// the service has started.
			m_Manager.ServiceWrappers[this.GetType()].ServiceUpdate +=new ServiceEventHandler(ServiceUpdatedHandler);
		}

		void IDisposable.Dispose()
		{
			// remove data access port
			m_port.ChangeDocumentEditModeState -= new StateEventHandler(m_port_ChangeDocumentEditModeState);
			m_port.ChangeDocumentLoadedState -= new StateEventHandler(m_port_ChangeDocumentLoadedState);
			m_port.ChangeDocumentOpenedState -= new StateEventHandler(m_port_ChangeDocumentOpenedState);
			m_port.ChangeSavingState -= new StateEventHandler(m_port_ChangeSavingState);
			m_port.ChangeObjectModifiedState -= new StateEventHandler(m_port_ChangeObjectModifiedState);
			m_port.ChangeDirtyState -= new StateEventHandler(m_port_ChangeDirtyState);
			// From here on both ports are null, and members that use them must not be called.
			m_port = null;

			// remove integration data access port
			m_integrationPort.ChangeDocumentEditModeState -= new StateEventHandler(m_integrationPort_ChangeDocumentEditModeState);
			m_integrationPort.ChangeDocumentLoadedState -= new StateEventHandler(m_integrationPort_ChangeDocumentLoadedState);
			m_integrationPort.ChangeDocumentOpenedState -= new StateEventHandler(m_integrationPort_ChangeDocumentOpenedState);
			m_integrationPort.ChangeSavingState -= new StateEventHandler(m_integrationPort_ChangeSavingState);
			m_integrationPort.ChangeObjectModifiedState -= new StateEventHandler(m_integrationPort_ChangeObjectModifiedState);
			m_integrationPort.ChangeDirtyState -= new StateEventHandler(m_integrationPort_ChangeDirtyState);
			m_integrationPort = null;
		}

		#endregion

		#region Public properties

		/// <summary>
		/// The CDataAccessServiceProvider singleton.
		/// </summary>
		public static CDataAccessServiceProvider Instance
		{
			get 
			{ 
				// A lookup failure is reported, and callers then get null instead of an exception.
				try
				{
					return (CDataAccessServiceProvider)CServiceManager.Instance.Services[ typeof( CDataAccessServiceProvider ) ];
				}
				catch( Exception error )
				{
					CReports.ReportError( error );
					return null;
				}
			}
		}

		/// <summary>
		/// The current document data access integration port.
		/// </summary>
		public IntegrationDataAccessPort IntegrationPort
		{
			get 
			{
				return m_integrationPort;
			}
		}

		/// <summary>
		/// The current document data access port.
		/// </summary>
		public DocumentDataAccessPort DocumentPort
		{
			get 
			{
				return m_port;
			}
		}

		/// <summary>
		/// Determines whether any document is loaded - integration package and specialized document package.
		/// </summary>
		public bool IsLoaded
		{
			get
			{
				return m_integrationPort.IsLoaded || m_port.IsLoaded;
			}
		}

		/// <summary>
		/// Gets names of loaded data packages.
		/// </summary>
		public string[] DocumentPackages
		{
			get
			{
				// The integration package comes first when both are loaded. With no document root
				// at all, the result is still the document port's package ID, whatever it holds.
				if (m_integrationPort.DocumentRoot != null
					&& m_port.DocumentRoot != null)
					return new string[] { m_integrationPort.DocumentPackageID, m_port.DocumentPackageID };
				else
					if (m_integrationPort.DocumentRoot != null)
					return new string[] { m_integrationPort.DocumentPackageID };

				return new string[] { m_port.DocumentPackageID };
			}
		}
		
		#endregion

		#region Public methods

		public bool SaveDocument()
		{
			return m_port.SaveDocument();
		}

        [MenuItemServiceProviderMethodAttribute("File/Save",
            "&Save", 12000, "Save", "Save project", Shortcut.CtrlS, "service.CDataAccessServiceProvider.SaveDocumentEnabled", null, null, MenuItemMergeType.Add, null, null)]
        public void SaveDocument(object sender, System.EventArgs args)
		{
			SaveDocument();
		}

		public void SaveDocumentAs(string documentPath)
		{
			// save the document
			m_port.SaveDocumentAs(documentPath);
		}

		[MenuItemServiceProviderMethodAttribute("File/SaveAs",
			"Save &As...", 13000, null, "Save project under a different name.", Shortcut.None, "service.CDataAccessServiceProvider.DocumentPort.IsLoaded", null, null, MenuItemMergeType.Add, null, null)]
		public void SaveDocumentAs(object sender, EventArgs args)
		{
			try
			{
				// ask for the new location and save the document
				SaveDocumentAs();
			}
			catch (Exception e)
			{
				CReports.ReportError( e );
			}
		}

		public DialogResult SaveDocumentAs()
		{
			// The result stays Cancel unless the dialog returns something else. It becomes Abort
			// when an exception is reported.
			DialogResult result = DialogResult.Cancel;

			StatusBarServiceProvider sbService = null;

			try
			{
				//Use the Save As Dialog to get the new FileName and Path
				sbService = StatusBarServiceProvider.Instance;
				sbService.StatusPanel.Text = m_Resources.ApplicationResources.GetString("StatusBar.SavingDocument");
				m_SaveDialog = SaveAsDialog.GetInstance("DASaveAs");
				result = m_SaveDialog.ShowDialog();

				//if the user hit OK in the save as dialog: process the result
				if (result == DialogResult.OK)
				{
					//capture the new file path and name
					string documentPath = m_SaveDialog.FileName;

					//If a new path and filename were provided, save the document
					if (documentPath != "")
					{
						this.SaveDocumentAs(documentPath);
						result = DialogResult.OK;
						// refresh title bar and files defined in file history list
						ApplicationServiceProvider.Instance.RefreshTitleAndRecentList();
					}
				}
			}
			catch (Exception e)
			{
				CReports.ReportError( e );
				result = DialogResult.Abort;
			}
			finally
			{
                // After an OK result with an integration document loaded, a hierarchical
                // modification of the integration root is published. This runs in finally, after
                // the save and the title refresh.
                if (result == DialogResult.OK && IntegrationPort.DocumentRoot != null)
                {
                    DataAccess_ObjectModified oState = new DataAccess_ObjectModified(IntegrationPort.DocumentRoot, ModificationType.UpdateHierarchical, true);
                    CStateServiceProvider.Instance.SetState(oState);
                }
				// sbService is null when getting the status bar service threw, so there is no
				// status to reset.
				if (sbService != null)
				{
					sbService.ResetStatus();
				}
			}
			
			return result;
		}

		public PackageType GetPackageTypeByPackageId(string packageId)
		{
			// package registry node
			CRegistryNode rNode = m_RegistryService.SelectSingleNode("//package[@id='" + packageId + "']/documentManagements/documentManagement/documentExtensions/documentExtension[@documentCategory='Integration']" ) ;
			if (rNode != null)
				return PackageType.Integration;

			return PackageType.Document;
		}

		public string	GetPackageIdByDataClass( string dataClassFullName )
		{
			// data class registry node
			CRegistryNode classNode = m_RegistryService.SelectSingleNode("//dataClass[@name='" + dataClassFullName + "']") ;
			if ( classNode != null )
				return classNode.ParentNode.ParentNode.Attributes["id"];

			return null;
		}

		private DocumentExtensionCategory GetExtensionCategory(string ext)
		{
			if (ext != null)
			{
				// document registry node
				CRegistryNode rNode = m_RegistryService.SelectSingleNode("//documentExtension[@fileExtension='" + ext.ToUpper() + "']") ;
				if (rNode != null)
					return (DocumentExtensionCategory)Enum.Parse(typeof(DocumentExtensionCategory), rNode.Attributes["documentCategory"]);
			}
		
			return DocumentExtensionCategory.Unknown;
		}

		public void NewDocument(FileInfo newDocument, FileInfo sourceDocument, object[] args)
		{
			// based on document type, call appropriate data access port
			switch (GetExtensionCategory(newDocument.Extension.Substring(1)))
			{
				// if integration document, call integration data access port
				case DocumentExtensionCategory.Integration:
					m_integrationPort.NewDocument(newDocument, sourceDocument, args);
					break;

				// otherwise call domain data access port
				default:
					m_port.NewDocument(newDocument, sourceDocument, args);
					break;
			}
		}

		public void OpenDocument(FileInfo openDocument, object[] args, bool indicateProgress)
		{
			// if document doesn't exist, post a message and return
			if (!openDocument.Exists)
			{
				// fill message strings
				string message = m_Resources.ApplicationResources.GetString("DataAccess.CannotOpenDocument")
					.Replace("$document$", openDocument.FullName);

				// show the message
                CReports.UniReport(message, ReportIcon.Error);
				return;
			}

			// if document has no extension, post a message and return
			if (openDocument.Extension == null || openDocument.Extension == "")
			{				
				// fill message strings
				string message = m_Resources.ApplicationResources.GetString("DataAccess.UnrecognizedDocumentExtension")
					.Replace("$document$", openDocument.FullName);

				// show the message
                CReports.UniReport(message, ReportIcon.Error);
				return;
			}
		
			// based on document type, call appropriate data access port
			switch (GetExtensionCategory(openDocument.Extension.Substring(1)))
			{
				// if integration document, call integration data access port
				case DocumentExtensionCategory.Integration:
					m_integrationPort.OpenDocument(openDocument, args, indicateProgress, true);
					break;

				// otherwise call domain data access port
				default:
					m_port.OpenDocument(openDocument, args, indicateProgress, true);
					break;
			}
		}

	    [MenuItemServiceProviderMethodAttribute("File/Close",
			"&Close", 8000, "Close", "Close project", Shortcut.None, "!EqualStr(service.CDataAccessServiceProvider.DocumentPort.DocumentName, \"\")", null, null)]
		public void CloseDocument(object sender, EventArgs args)
		{
			// CloseDocumentCommand is raised only when CloseDocument returns true.
			if (DocumentPort.CloseDocument())
				OnCloseDocumentCommand();
		}

		[MenuItemServiceProviderMethodAttribute("File/ConvertDocument",
			"Convert Document...", 50, null, "Convert a document to the current format.", Shortcut.None)]
		public void ConvertDocument(object sender, EventArgs args)
		{
			// the menu command of the /convert command
			((CommandAction)ApplicationCommands.Instance.Commands.GetCommandByType(typeof(ConvertCommand))).GetMenuCommand().Click(sender, args);
		}

		// Visible when no document is loaded, or when its package has no documentManagement node.
		// Otherwise visible only if that node names an integrationPackage.
		public bool CloseSolutionVisible()
		{
			if (DocumentPort.IsLoaded)
			{
				CRegistryNode usedPackageNode =
					m_RegistryService.SelectSingleNode("//package[@id='" + DocumentPort.DocumentPackageID + "']/documentManagements/documentManagement");

				if (usedPackageNode != null)
					return !String.IsNullOrEmpty(usedPackageNode.Attributes["integrationPackage"]);
			}

			return true;
		}

		public void CloseSolution(object sender, EventArgs args)
		{
			IntegrationPort.CloseDocument();
			OnCloseDocumentCommand();
		}

		public VirtualDataClass CreateVirtualDataClass(string className, object relatedDataObject)
		{
			VirtualDataClass result = null;

			// data class registry node
			CRegistryNode dataClassNode = m_RegistryService.SelectSingleNode("//dataClass[@name='" + className + "']") ;
			if (dataClassNode != null)
			{
				// create instance for provided result object
				try
				{
					// The type is resolved from the class name alone, and relatedDataObject is the
					// single constructor argument. On failure the error is reported and null is
					// returned.
					System.Type oType = ReflectionHelper.GetTypeFromAssembly(dataClassNode.Attributes["name"]);
					result = ReflectionHelper.CreateInstance(oType, new object[] { relatedDataObject } ) as VirtualDataClass;
				}
				catch( Exception error )
				{
					CReports.ReportError( error );
				}
			}
			else
			{
				CReports.ReportError( new Exception( m_Resources.ApplicationResources.GetString("DataAccess.DataClassRegistrationNotFound").Replace("$class$", className)) );
 		}

			return result;
		}

		public BCBase CreateBusinessClass(object oDataObject)
		{
			// if data object supports IMember interface, it's DataMemberInfo
			if (oDataObject is IMember)
				return CreateBusinessClass(new DataMemberInfo(oDataObject as IMember));

			// if no return value was returned, just wrap DataObjectInfo
			return CreateBusinessClass(new DataObjectInfo(oDataObject));
		}

		/// <summary>
		/// Creates the business class for the data member.
		/// </summary>
		public BCBase CreateBusinessClass(IMember oDataObject)
		{
			return CreateBusinessClass(new DataMemberInfo(oDataObject));
		}

		public BCBase CreateBusinessClass(DataObjectInfo oDataObjectInfo)
		{
			BCBase bcObject = null;
            System.Type classType = null;
            
			// A null info returns null without any report.
			if (oDataObjectInfo != null)
			{
				string dataClassFullName = oDataObjectInfo.GetRegistryName();

				// if we already read the type, reuse it instead of using reflection again
				if (m_SCTypeDictionary.ContainsKey(dataClassFullName))
					classType = (System.Type)m_SCTypeDictionary[dataClassFullName];
				else
				{
					// data source config registry node
					CRegistryNode classNode = m_RegistryService.SelectSingleNode("//dataClass[@name='" + dataClassFullName + "']") ;

					if (classNode != null)
					{
						// Whatever type this returns, including null, is cached, so a failed
						// resolution is not retried for this name.
						classType = ReflectionHelper.GetTypeFromAssembly(classNode.Attributes["BusinessClassAssembly"], classNode.Attributes["BusinessClass"]);

						// cache the type to avoid reflection delays
						m_SCTypeDictionary.Add(dataClassFullName, classType);
					}
					else
					{
						// Unlike CreateBusinessClasses, a missing registration is thrown to the
						// caller rather than reported.
						throw new Exception( m_Resources.ApplicationResources.GetString("DataAccess.DataClassRegistrationNotFound").Replace("$class$", dataClassFullName));
					}
				}
                
                if (classType != null)
				{
					// create instance for provided data object
					try
					{
						bcObject = ReflectionHelper.CreateInstance(classType, new object[] {oDataObjectInfo}) as BCBase;
					}
					catch (Exception error)
					{
						CReports.ReportError( error );
					}
				}
			}
            return bcObject;
        }
        
		public BCExplorerBase[] CreateBusinessClasses(ICollection dataObjectsICollection)
		{            
			// A null or empty collection returns null, not an empty array.
			if( dataObjectsICollection != null && dataObjectsICollection.Count > 0 )
			{
				// creates sandbox object, which will later hold the result
				ArrayList resultList = new ArrayList();

				// create array of objects
				object[] items = new object[dataObjectsICollection.Count];
				int index = 0;
				IECCollection iecDataObjectsICollection = dataObjectsICollection as IECCollection;
				if (iecDataObjectsICollection != null)
				{
					foreach (object item in iecDataObjectsICollection)
						items[index++] = item;
				}
				else
					dataObjectsICollection.CopyTo(items, 0);

				try
				{
					System.Type classType = null;
					System.Type lastDataType = null;
					foreach (object obj in items)
					{
						try
						{
							// A null item is reported and skipped, and the remaining items are
							// still wrapped.
							if (obj == null)
								throw new NullReferenceException("Item in collection to be wrapped by corresponding BusinessClass is null");

							// we reflect either for all objects while current is null
							// or in case there is different type than the current one
							if (obj.GetType() != lastDataType)
							{
								lastDataType = obj.GetType();

								// Cached type can be used only for current instance, cause 
								// memory profiler reports big memory leak when .type is used within
								// foreach loop's body as causing reflection caching details.
								string dataClassFullName	= lastDataType.FullName;

								// if we already read the type, reuse it instead of using reflection again
								if (m_SCTypeDictionary.ContainsKey(dataClassFullName))
									classType = (System.Type)m_SCTypeDictionary[dataClassFullName];
								else
								{
									// data source config registry node
									CRegistryNode classNode = m_RegistryService.SelectSingleNode("//package/dataClasses/dataClass[@name='" + dataClassFullName + "']") ;

									if (classNode != null)
									{
										classType = ReflectionHelper.GetTypeFromAssembly(classNode.Attributes["BusinessClassAssembly"], classNode.Attributes["BusinessClass"]);

										// cache the type to avoid reflection delays
										m_SCTypeDictionary.Add(dataClassFullName, classType);
									}
									else
									{
										// An unregistered type is not cached. It is looked up
										// again on the next type change and reported for each
										// item.
										classType = null;
									}
								}
							}
                        
							if (classType != null)
							{
                                // IsSubclassOf is false for BCExplorerBase itself, so the business
                                // class must derive from it.
                                if (classType.IsSubclassOf(typeof(BCExplorerBase)))
                                {
                                    // create instance for provided data object
                                    BCExplorerBase businessObject = ReflectionHelper.CreateInstance(classType,
                                                                                                    new object[] {new DataMemberInfo(obj as IMember)}) as BCExplorerBase;
                                    // add only created instances
                                    if (businessObject != null)
                                    {
                                        resultList.Add(businessObject);
                                    }
                                    else
                                    {
                                        CReports.ReportError(new Exception("Constructor of BusinessClass (" + classType.FullName+ ") related to DataClass (" + obj.ToString() + ") returns null! Object can't be displayed in the Explorer tool window."));
                                    }
                                }
								else
                                {
                                    CReports.ReportError(new Exception("The type of related BusinessClass (" + classType.FullName + ") to DataClass (" + lastDataType.FullName + ") does not inherit from BCExplorerBase class and can't be displayed in the Explorer tool window."));
                                }
							}
							else
							{
                                CReports.ReportError(new Exception("Can't get type of related BusinessClass to DataClass " + lastDataType.FullName));
							}
						}
						catch (Exception error)
						{
                            CReports.ReportError(error);
						}
					}

					// Items keep their input order, and failed items are left out, so the array
					// can be empty.
					return (resultList.ToArray(typeof(BCExplorerBase)) as BCExplorerBase[]);
				}
				catch (Exception error)
				{
					CReports.ReportError(error);
				}
			}
			return null;
		}

		#endregion

		#region Auxiliary event handlers

		void ServiceUpdatedHandler(object sender, ServiceEventArgs args)
		{
			// if this service is being started, set initial state to defaults
			if (args.ServiceWrapper.IsStarted)
			{
				// set initial data access states
				m_StateService.SetState(new DataAccess_Saving(false));
				m_StateService.SetState(new DataAccess_DocumentEditMode(PackageType.Document, null, EditMode.Undefined));
				m_StateService.SetState(new DataAccess_DocumentLoaded(PackageType.Document, null, false));
				m_StateService.SetState(new DataAccess_DocumentOpened(false));
				m_StateService.SetState(new DataAccess_Dirty(false));

				// unregister service wrapper notification handler
				args.ServiceWrapper.ServiceUpdate -= new ServiceEventHandler(ServiceUpdatedHandler);
			}
		}

		#endregion

		#region Protected methods

		protected void OnCloseDocumentCommand()
		{
			if (CloseDocumentCommand != null)
				CloseDocumentCommand(this, EventArgs.Empty);
		}
		#endregion
		#region Auxiliary event handlers

		private void m_port_ChangeDocumentEditModeState(object sender, StateEventArgs e)
		{
			// Every port state change is passed on unchanged. Subscribers such as
			// ApplicationServiceProvider react to DataAccess_DocumentLoaded.
			m_StateService.SetState(e.State);
		}

		private void m_port_ChangeDocumentLoadedState(object sender, StateEventArgs e)
		{
			m_StateService.SetState(e.State);
		}

		private void m_port_ChangeSavingState(object sender, StateEventArgs e)
		{
			m_StateService.SetState(e.State);
		}

		private void m_port_ChangeObjectModifiedState(object sender, StateEventArgs e)
		{
			m_StateService.SetState(e.State);
		}

		private void m_port_ChangeDirtyState(object sender, StateEventArgs e)
		{
			m_StateService.SetState(e.State);
		}

		private void m_integrationPort_ChangeDocumentEditModeState(object sender, StateEventArgs e)
		{
			m_StateService.SetState(e.State);
		}

		private void m_integrationPort_ChangeDocumentLoadedState(object sender, StateEventArgs e)
		{
			m_StateService.SetState(e.State);
		}

		private void m_integrationPort_ChangeSavingState(object sender, StateEventArgs e)
		{
			m_StateService.SetState(e.State);
		}

		private void m_integrationPort_ChangeObjectModifiedState(object sender, StateEventArgs e)
		{
			m_StateService.SetState(e.State);
		}

		private void m_integrationPort_ChangeDirtyState(object sender, StateEventArgs e)
		{
			m_StateService.SetState(e.State);
		}
		#endregion

		private void m_port_ChangeDocumentOpenedState(object sender, StateEventArgs e)
		{
			m_StateService.SetState(e.State);
		}

		private void m_integrationPort_ChangeDocumentOpenedState(object sender, StateEventArgs e)
		{
			m_StateService.SetState(e.State);
		}

        public bool SaveDocumentEnabled()
        {
            return DocumentPort.DocumentEditMode == EditMode.ReadWrite;
        }

    }
}
