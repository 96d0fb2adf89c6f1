// Stand-in for a document package plug-in: the native document type "Sample Document" (.a23, package "Sample")
// and the integration document type "Solution" (.sol, package "Solution"), their business classes over the
// data store, a New dialog extension and an item editor. DocumentPackage.registry.xml registers them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using ELDENIA.ADK.UI;
using ELDENIA.ADK.UI.BusinessClasses;
using ELDENIA.ADK.UI.Dialogs;
using ELDENIA.ADK.UI.Editors;
using ELDENIA.ADK.UI.Registration;
using ELDENIA.ADK.UI.Services;
using ELDENIA.DataStore.Engine;

namespace DocumentPackage
{
	/// <summary>
	/// Data class of the root of a sample document.
	/// </summary>
	public class SampleRoot : RootMember
	{
	}

	/// <summary>
	/// Data class of the root of a solution.
	/// </summary>
	public class SolutionRoot : RootMember
	{
	}

	/// <summary>
	/// What both document types share: a document is a root of the data store, stored in format CURRENT_FORMAT.
	/// </summary>
	internal static class Store
	{
		internal const string CURRENT_FORMAT = "2.0";

		internal static BCRootBase Load<T>(string documentPath, bool writeAccess) where T : RootMember, new()
		{
			T root = new T();
			root.Load(documentPath, writeAccess);
			return (BCRootBase)CDataAccessServiceProvider.Instance.CreateBusinessClass(root);
		}

		/// <summary>
		/// Writes a new document (a copy of the template, if any, with a new DocumentID) and loads it.
		/// </summary>
		internal static BCRootBase Create<T>(string documentPath, string documentTemplate) where T : RootMember, new()
		{
			T root = new T();
			if (documentTemplate != null)
				root.Load(documentTemplate, false);
			else
				root.InitNew();
			root.SetPropertyValueByName(CommonHeaderPropertiesEnum.DocumentID, Guid.NewGuid().ToString());
			root.SetPropertyValueByName(CommonHeaderPropertiesEnum.DocumentFormat, CURRENT_FORMAT);
			root.Save(documentPath);
			return Load<T>(documentPath, true);
		}

		internal static string Header(string documentPath, CommonHeaderPropertiesEnum property)
		{
			RootMember root = new RootMember();
			root.Load(documentPath, false);
			return root.GetPropertyValueByName(property);
		}

		internal static string UpdateDocumentID(string documentPath)
		{
			RootMember root = new RootMember();
			root.Load(documentPath, true);
			string documentID = Guid.NewGuid().ToString();
			root.SetPropertyValueByName(CommonHeaderPropertiesEnum.DocumentID, documentID);
			root.Save(documentPath);
			return documentID;
		}

		/// <summary>
		/// The format of the document; invalid if the file cannot be read.
		/// </summary>
		internal static DocumentFormat Format(string documentPath)
		{
			try
			{
				return new DocumentFormat(Header(documentPath, CommonHeaderPropertiesEnum.DocumentFormat));
			}
			catch (Exception)
			{
				return DocumentFormat.InvalidDocumentFormat;
			}
		}

		/// <summary>
		/// Converts a document of format 1.x, which kept the memo in a "memo" element, to the current format,
		/// which keeps it in the header.
		/// </summary>
		internal static bool Convert(ConversionInfo info)
		{
			string documentPath = info.SourceDocumentPath.DocumentPath;
			XmlDocument document = new XmlDocument();
			document.Load(documentPath);
			Notify(info, "Reading the memo", 30);
			XmlElement memo = document.DocumentElement["memo"];
			if (memo != null)
			{
				document.DocumentElement.SetAttribute("memo", memo.InnerText);
				document.DocumentElement.RemoveChild(memo);
			}
			document.DocumentElement.SetAttribute(CommonHeaderPropertiesEnum.DocumentFormat.ToString(), CURRENT_FORMAT);
			Notify(info, "Writing the document", 70);
			document.Save(documentPath);
			info.ConversionLog = new string[] { "Converted \"" + documentPath + "\" to format " + CURRENT_FORMAT + "." };
			Notify(info, "Converted", 100);
			return true;
		}

		private static void Notify(ConversionInfo info, string message, int progress)
		{
			if (info.ProgressNotificationDelegate != null)
				info.ProgressNotificationDelegate(message, progress);
		}
	}

	/// <summary>
	/// The native document type "Sample Document" (.a23) of package "Sample".
	/// </summary>
	public class SampleManagement : DocumentManagementBase
	{
		public override CultureInfoEx CultureInfo
		{
			get { return new CultureInfoEx("ELDENIA.Sample", "1.0"); }
		}

		public override string GetDocumentIDInternal(string documentPath) { return Store.Header(documentPath, CommonHeaderPropertiesEnum.DocumentID); }
		public override string UpdateDocumentIDInternal(string documentPath) { return Store.UpdateDocumentID(documentPath); }
		public override DocumentFormat GetDocumentFormat(string documentPath) { return Store.Format(documentPath); }
		public override DocumentFormat GetCurrentDocumentFormat() { return new DocumentFormat(Store.CURRENT_FORMAT); }
		protected override BCRootBase CreateDocumentInternal(string documentPath, string documentTemplate, object[] args) { return Store.Create<SampleRoot>(documentPath, documentTemplate); }
		public override BCRootBase LoadDocument(string documentPath, object[] args, bool writeAccess) { return Store.Load<SampleRoot>(documentPath, writeAccess); }
		protected override bool AddForeignDocumentInternal(string targetPath, string sourcePath, string nativeDocumentRefPath, string role) { return false; }
		public override bool IsConversionAvailable(DocumentFormat version) { return version < GetCurrentDocumentFormat() || version == GetCurrentDocumentFormat(); }
		protected override bool ConvertDocumentInternal(ConversionInfo info) { return Store.Convert(info); }

		protected override BCRootBase AddExistingDocumentInternal(ref string targetPath, ref string sourcePath)
		{
			File.Copy(sourcePath, targetPath);
			return LoadDocument(targetPath, null, true);
		}

		/// <summary>
		/// The sample documents that the solution lists.
		/// </summary>
		public override BCExplorerBase[] GetPackageFolderChildren(BCRootBase integrationRoot)
		{
			return ((IntegrationManagementBase)FromPackageId("Solution")).GetNativeDocuments(integrationRoot, PackageID);
		}
	}

	/// <summary>
	/// The integration document type "Solution" (.sol) of package "Solution": a solution lists the native
	/// documents of its folder, each as a member named by its file with its package, category and DocumentID.
	/// </summary>
	public class SolutionManagement : IntegrationManagementBase
	{
		public override CultureInfoEx CultureInfo
		{
			get { return new CultureInfoEx("ELDENIA.Solution", "1.0"); }
		}

		public override string GetDocumentIDInternal(string documentPath) { return Store.Header(documentPath, CommonHeaderPropertiesEnum.DocumentID); }
		public override string UpdateDocumentIDInternal(string documentPath) { return Store.UpdateDocumentID(documentPath); }
		public override DocumentFormat GetDocumentFormat(string documentPath) { return Store.Format(documentPath); }
		public override DocumentFormat GetCurrentDocumentFormat() { return new DocumentFormat(Store.CURRENT_FORMAT); }
		protected override BCRootBase CreateDocumentInternal(string documentPath, string documentTemplate, object[] args) { return Store.Create<SolutionRoot>(documentPath, documentTemplate); }
		public override BCRootBase LoadDocument(string documentPath, object[] args, bool writeAccess) { return Store.Load<SolutionRoot>(documentPath, writeAccess); }
		protected override bool AddForeignDocumentInternal(string targetPath, string sourcePath, string nativeDocumentRefPath, string role) { return false; }
		protected override BCRootBase AddExistingDocumentInternal(ref string targetPath, ref string sourcePath) { return null; }
		public override BCExplorerBase[] GetPackageFolderChildren(BCRootBase integrationRoot) { return null; }

		protected override BCDocumentBase[] GetNativeDocumentsInternal(BCRootBase integrationRoot, string packageId)
		{
			RootMember root = (RootMember)integrationRoot.Data;
			return root.Members.Cast<Member>().Where(m => packageId == null || m["package"] == packageId)
				.Select(m => (BCDocumentBase)CDataAccessServiceProvider.Instance.CreateBusinessClass(
					new DocumentMemberInfo(m, new FileInfo(Path.Combine(Path.GetDirectoryName(root.FilePath), m.Name))))).ToArray();
		}

		protected override string GetDocumentPropertyInternal(BCRootBase integrationRoot, string objectId, PropertyName property)
		{
			Member member = integrationRoot.GetObjectByID(objectId) as Member;
			return member != null ? member[property.ToString()] : null;
		}

		protected override void InsertNativeDocumentInternal(BCRootBase writableRoot, string packageId, string fileName, string category, string documentID)
		{
			Member member = ((RootMember)writableRoot.Data).AddMember(fileName);
			member["package"] = packageId;
			member[PropertyName.Category.ToString()] = category;
			member[PropertyName.DocumentID.ToString()] = documentID;
		}
	}

	/// <summary>
	/// Business class of the root of both document types.
	/// </summary>
	public class RootBC : BCRootBase
	{
		public RootBC(DataMemberInfo data) : base(data) { }

		public override string ExplorerID
		{
			get { return ID; }
		}

		public override BCExplorerBase[] GetChildren()
		{
			return CDataAccessServiceProvider.Instance.CreateBusinessClasses(((Member)Data).Members);
		}

		public override void Save(string documentPath)
		{
			((RootMember)Data).Save(documentPath);
		}
	}

	/// <summary>
	/// Business class of a member below a root.
	/// </summary>
	public class ItemBC : BCExplorerBase
	{
		public ItemBC(DataMemberInfo data) : base(data) { }

		public override string ExplorerID
		{
			get { return ID; }
		}

		public override BCExplorerBase[] GetChildren()
		{
			return CDataAccessServiceProvider.Instance.CreateBusinessClasses(((Member)Data).Members);
		}
	}

	/// <summary>
	/// Business class of a sample document that a solution lists.
	/// </summary>
	public class SampleDocumentBC : BCDocumentBase
	{
		public SampleDocumentBC(DocumentMemberInfo data) : base(data) { }

		public override string ExplorerID
		{
			get { return ID; }
		}

		public override BCExplorerBase[] GetChildren()
		{
			return null;
		}

		protected override BCRootBase GetIntegrationRoot()
		{
			return CDataAccessServiceProvider.Instance.CreateBusinessClass(((IMember)UnderlyingData).Owner) as BCRootBase;
		}
	}

	/// <summary>
	/// The document types the New dialog offers: a sample document and a solution, in the default documents folder.
	/// </summary>
	public class SampleNewDialogExtension : NewDialogCustomExtension
	{
		public override IconType IconType
		{
			get { return IconType.M32x32; }
		}

		public override NewDialogCaptions DialogCaptions
		{
			get { return new NewDialogCaptions("New Document", "Name:", "Location:", "Document types:", "Description", "OK", "Cancel"); }
		}

		public override DocumentItem[] DocumentListItems()
		{
			return new DocumentItem[]
			{
				Item("A23", "Sample", DocumentExtensionCategory.Native, "A sample document: a memo and its items."),
				Item("SOL", "Solution", DocumentExtensionCategory.Integration, "A solution: lists the sample documents of its folder."),
			};
		}

		private DocumentItem Item(string extension, string packageId, DocumentExtensionCategory category, string description)
		{
			return new DocumentItem
			{
				FileExtension = extension,
				PackageId = packageId,
				Category = category,
				InitialName = packageId,
				Description = description,
				Location = CUserPreferencesService.Instance.GetOptionItem("Environment/Settings/DefaultDocumentsLocation") as string,
				LocationControl = new ThreeDotsEditExtension(this, FolderBrowserDialogEx.GetInstance("NewDocumentLocation")),
			};
		}

		public override void SetNewDialogMode()
		{
			ShowTypesDescriptions = true;
		}
	}

	/// <summary>
	/// Editor of the notes of an item.
	/// </summary>
	public class ItemEditor : EditorWindow
	{
		private readonly TextBox m_Notes = new TextBox { Multiline = true, Dock = DockStyle.Fill };

		public ItemEditor(EditorWindowsServiceProvider ewsp, BCObjectBase instance)
			: base(ewsp, instance)
		{
			m_Notes.Text = ((Member)instance.Data)["notes"];
			m_Notes.TextChanged += delegate { Dirty = true; };
			Controls.Add(m_Notes);
		}

		protected override IEnumerable<Control> ProvideActiveControlSet()
		{
			yield return m_Notes;
		}

		protected override void OnAfterEditorModeChange()
		{
			m_Notes.ReadOnly = EditorMode == EditMode.ReadOnly;
			base.OnAfterEditorModeChange();
		}

		protected override void OnApplyChanges(ref PromptResult result)
		{
			if (result == PromptResult.Save)
				((Member)DataObject.Data)["notes"] = m_Notes.Text;
			base.OnApplyChanges(ref result);
		}
	}
}
