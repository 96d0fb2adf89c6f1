/*
 * Represents a document file on disk as a Project Explorer entry whose data object lives in an
 * integration root. The status check combines the base status, whether the data object resolves,
 * whether the file exists, and whether the document ID stored in the root matches the one read
 * from the file. Editing, renaming and deleting depend on a valid status and a file without the
 * read-only attribute. Deleting removes the data member first and then the file.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

using ELDENIA.DataStore.Engine;
using ELDENIA.ADK.UI.BusinessClasses;
using ELDENIA.ADK.UI.Registration;

namespace ELDENIA.ADK.UI.BusinessClasses
{
	/// <summary>
	///	All classes aimed to be listed in Project Explorer should derive from this base.
	/// </summary>
	public abstract class BCDocumentBase : BCExplorerBase
	{

		/// <summary>
		/// Set once in the constructor and exposed through File.
		/// </summary>
		protected FileInfo m_file;

		/// <summary>
		/// Resolved on first use in GetDataObjectDocumentID. While it stays null, the registry
		/// lookup runs again on every call.
		/// </summary>
		private IntegrationManagementBase m_im;

		/// <summary>
		/// Returns integration parent root business class.
		/// </summary>
		protected abstract BCRootBase GetIntegrationRoot();

		protected BCDocumentBase(DocumentMemberInfo data) : base(data)
		{
			m_file = data.File;
		}

		protected string GetDataObjectDocumentID()
		{
			// A length above one skips files with no extension or a bare dot. For example, ".abc"
			// becomes "ABC" two lines below.
			if(m_im == null && File.Extension.Length > 1)
			{
				CRegistryServiceProvider registry = CRegistryServiceProvider.Instance;
				
				string extension = File.Extension.Substring(1).ToUpper();
				CRegistryNode de = null;
				// An extension containing an apostrophe skips the query and leaves de null, so no
				// management is found.
				if(extension.IndexOf('\'') < 0)
					de = registry.SelectSingleNode("//documentManagement/documentExtensions/documentExtension[@fileExtension='" + extension + "']");
				if(de != null)
				{
					// Two levels up from documentExtension is the documentManagement node, and its
					// integrationPackage attribute names the owning package.
					string ip = de.ParentNode.ParentNode.Attributes["integrationPackage"];

					// Takes the first documentExtension declared under that package, so the
					// management comes from the package's first extension, which need not be this
					// file's own extension.
					de = registry.SelectSingleNode("//package[@id='" + ip + "']/documentManagements/documentManagement/documentExtensions/documentExtension");
					if(de != null)
					{
						string fileExt = de.Attributes["fileExtension"];
                        // The as cast yields null for a management that is not an
                        // IntegrationManagementBase, so the lookup is retried on the next call.
                        m_im = DocumentManagementBase.FromFileExtension( fileExt ) as IntegrationManagementBase;
					}
				}
			}

			if(m_im != null)
			{
				BCRootBase root = GetIntegrationRoot();
				if(root != null)
					return m_im.GetDocumentProperty(root, this.ID, PropertyName.DocumentID);
			}

			return null;
		}

		public override BusinessClassStatus Status
		{
			get
			{
				//  ------------------------------------------ Check the status of underlying data
				BusinessClassStatus status = base.Status;

				//  ------------------------------------ Check if data is null
				if(this.Data == null)
					status |= BusinessClassStatus.InvalidDataReference;
				//  ------------------------------------------------ end

				//-------------------------------------- Check if document is exists
				File.Refresh();
				// Refresh is needed because FileInfo caches Exists from its first read; without it
				// a file deleted later would still report as present.
				if(!File.Exists)
					status |= BusinessClassStatus.InvalidDocumentReference;
				//-------------------------------------- end

				//-------------------------------------- Check if document ID matches.
				if(status == BusinessClassStatus.Valid)
				{
					// Runs only when no other flag is set, and it replaces the status rather than
					// adding to it. Any mismatch, including a null ID from
					// GetDataObjectDocumentID, gives InvalidIdentity.
					if(this.GetDataObjectDocumentID() != DocumentManagementBase.GetDocumentID(this.File.FullName))
						status = BusinessClassStatus.InvalidIdentity;
				}
				//-------------------------------------- end

				//-------------------------------------- Return status
				return status;
			}

			set
			{
				base.Status = value;
			}
		}

		public override string Name
		{
			get
			{
				return File.Name;
			}
		}

		/// <summary>
		/// Looks the object up by ID in the integration root on every read. A missing root or a
		/// throwing lookup writes InvalidDataReference into Status and yields null.
		/// </summary>
		public override IMember Data
		{
			get
			{
				object retObj = null;

				try
				{
					BCRootBase obRoot = this.GetIntegrationRoot();
					if(obRoot != null)
						retObj = obRoot.GetObjectByID(this.ID);
					else
						this.Status = BusinessClassStatus.InvalidDataReference;
				}
				catch
				{
					this.Status = BusinessClassStatus.InvalidDataReference;
					retObj = null;
				}

				return retObj as IMember;
			}
		}

		public FileInfo File
		{
			get
			{
				return m_file;
			}
		}

		public virtual DocumentExtensionCategory DocumentCategory
		{
			get
			{
				DocumentExtensionCategory category = DocumentExtensionCategory.Undefined;

				// Unlike GetDataObjectDocumentID, this queries any documentExtension node in the
				// registry, not just those under documentManagement.
				if( File != null && File.Extension != null && File.Extension.Length > 0 )
				{
					CRegistryServiceProvider registry = CRegistryServiceProvider.Instance;
					
					string extension = File.Extension.Substring(1).ToUpper();
					CRegistryNode de = null;
					if(extension.IndexOf('\'') < 0)
						de = registry.SelectSingleNode("//documentExtension[@fileExtension='" + extension + "']");
					if(de != null)
					{
						try
						{
							// Enum.Parse throws on a missing or unknown documentCategory value,
							// and the empty catch then leaves the category Undefined.
							category = (DocumentExtensionCategory)Enum.Parse( typeof( DocumentExtensionCategory ), de.Attributes["documentCategory"] );
						}
						catch
						{}
					}
				}

				return category;
			}
		}

		public override EditMode GetEditMode(EditMode documentEditMode)
		{
			// Gives ReadWrite only when the base allows it and the document is editable; every
			// other case is ReadOnly.
			if ( base.GetEditMode( documentEditMode ) == EditMode.ReadWrite && IsDocumentEditable )
				return EditMode.ReadWrite;
			else
				return EditMode.ReadOnly;
		}

		/// <summary>
		/// Returns true if document is ediable e.g. the file is not read-only and it is valid.
		/// </summary>
		private bool IsDocumentEditable
		{
			get
			{
				// Reading Status here runs the full check, including the file refresh and the ID
				// comparison.
				return (this.Status == BusinessClassStatus.Valid && (File.Attributes & FileAttributes.ReadOnly) == 0);
			}
		}

		public override bool IsRenameEnabled
		{
			get
			{
				return IsDocumentEditable;
			}
		}

		public override string RenameCommandToolTip
		{
			get
			{
				string strRet = null;
				// Returns null when renaming is possible. When the status is invalid, the
				// prefix-icon reason is appended to the message.
				if(this.Status != BusinessClassStatus.Valid)
					strRet = CServiceManager.Instance.ApplicationResourceReader.GetString("", "SCBases.DisabledInvalid") + this.PrefixIconToolTip;
				else if((File.Attributes & FileAttributes.ReadOnly) != 0)
					strRet = CServiceManager.Instance.ApplicationResourceReader.GetString("", "SCBases.DisabledReadOnly");

				return strRet;
			}
		}

		/// <summary>
		/// Default is false.
		/// </summary>
		public virtual bool IsExcludeEnabled
		{
			get
			{
				return false;
			}
		}

		public virtual bool ExcludeValidation()
		{
			return true;
		}

		public virtual string ExcludeCommandToolTip
		{
			get
			{
				return null;
			}
		}

		public virtual bool Exclude()
		{
			if(IsExcludeEnabled)
			{
				// Removing the data member is what takes the document out of the explorer.
				Data.Remove();
				// All required interface is already done through Engine.
				// The application will receive the notification from the underlying
				// Engine's member. That's all.
				return true;
			}

			return false;
		}

		public override bool IsDeleteEnabled
		{
			get
			{
				return IsDocumentEditable && IsExcludeEnabled;
			}
		}

		public override bool Delete(DeleteInfo info)
		{
			bool bRet = false;
			if(IsDeleteEnabled)
			{
				// The member is excluded before the file is deleted. If File.Delete then throws
				// IOException, the member stays removed, a warning is shown, and false is
				// returned.
				if( Exclude() )
				{
					try
					{
						File.Delete();		//Here we go with opened file.
						bRet = true;
					}
					catch(IOException)
					{
						// The format receives the file name and two line breaks.
						CReports.ReportInfo(string.Format(CServiceManager.Instance.ApplicationResourceReader.GetString("", "SCBases.CannontDelete"), 
							this.File.Name,Environment.NewLine + Environment.NewLine), 
							MessageBoxButtons.OK, MessageBoxIcon.Warning);
					}
				}
			}
			
			return bRet;
		}

		public override string DeleteCommandToolTip
        {
			get
			{
				// Delete is gated on the same valid, non-read-only conditions as rename, so the
				// same reason text applies.
				return RenameCommandToolTip;
			}
		}

		public virtual bool PrefferCreateNewProcess
		{
			get
			{
				return false;
			}
		}

		public virtual ProcessStartInfo StartApplicationInfo
		{
			get
			{
				// The path is quoted so that paths containing spaces reach the new process as a
				// single argument.
				string arguments = "\"" + File.FullName + "\" /nosplash";
				// under Mono an .exe is started by the runtime
				if (System.Type.GetType("Mono.Runtime") != null)
					return new ProcessStartInfo("mono", "\"" + Application.ExecutablePath + "\" " + arguments);
				return new ProcessStartInfo(Application.ExecutablePath, arguments);
			}
		}

		public virtual CustomPropertyInfo[] CustomProperties
		{
			get
			{
				return null;
			}
		}
	}
}
