/*
 * Provides the shared machinery for per-package document managers. Static factories locate a
 * registration in the registry by file extension, file name, package id or class name, load the
 * registered type by reflection, and set the new instance's package id. Subclasses supply
 * document-specific work through the abstract members. The public create and add methods run an
 * overridable validation hook before calling those members. The current document format and the
 * extension collection are resolved lazily and cached per instance. CultureInfoEx and
 * ManagementPack are small structs that pair two values.
 */
using System;

using System.IO;
using System.Resources;
using System.Runtime.InteropServices;


namespace ELDENIA.ADK.UI
{
    //------------------------------------------------------------------  
    public struct CultureInfoEx
    {
        internal string Version;
        internal string Key;

        public CultureInfoEx(string sKey, string sVersion) 
        {
            this.Key = sKey;
            this.Version = sVersion;
        }
    }
    /// <summary>
    /// Lets a manager and a root object it produced travel together as one value.
    /// </summary>
    public struct ManagementPack
    {
        public ELDENIA.ADK.UI.BusinessClasses.BCRootBase Root;
        public DocumentManagementBase DocumentManagement;

        public ManagementPack(DocumentManagementBase documentManagement, ELDENIA.ADK.UI.BusinessClasses.BCRootBase root)
        { 
            this.Root = root;
            this.DocumentManagement = documentManagement;
        }
    }
    //------------------------------------------------------------------  
    /// <summary>
    /// Base utility class for handling documents managed by generic EC Management Framework. Inherited classes should 
    /// implement logic for particualar document management (for example Flowsheets).
    /// </summary>
    public abstract class DocumentManagementBase
    {
        /// <summary>
        /// XPath template. GetCustomMenuItems replaces $packageID$ with this instance's package id.
        /// </summary>
        private const string REGISTRY_PATH_TO_MENU_ITEMS = "//package[@id='$packageID$']/documentManagements/documentManagement/menuItems/menuItem";
        private const string REGISTRY_PATH_TO_DOCUMENT_MANAGEMENT_BASE    = "//documentManagement";
        /// <summary>
        /// Both placeholders are replaced before use. With "class" and a type's full name it
        /// selects the documentManagement node registered for exactly that class.
        /// </summary>
        private const string REGISTRY_PATH_TO_DOCUMENT_MANAGEMENT          = "//documentManagement[@$classAttribute$='$typeName$']";
        
        internal const string REGISTRY_NODE_DOCUMENT_EXTENSION = "documentExtension";
        /// <summary>
        /// Relative path appended under a documentManagement node so that DocumentExtensions lists
        /// only that manager's native extensions.
        /// </summary>
        private const string REGISTRY_PATH_DOCUMENT_EXTENSION = "documentExtensions/documentExtension";

        internal const string REGISTRY_NODE_FOREIGN_DOCUMENT_EXTENSION = "foreignExtension";
        private const string REGISTRY_PATH_FOREIGN_DOCUMENT_EXTENSION    = "foreignExtensions/foreignExtension";

        private const string ERROR_MISSING_DATA_FORMAT_IN_REGISTRY = "Cannot locate current document format information in registry file";
        //--------------------------------------------------------------
        private string m_PackageID = "";
        /// <summary>
        /// Filled by the DocumentFormat getter on its first successful lookup, and null until then.
        /// </summary>
        private DocumentFormat m_CurrentDocumentFormat;
        /// <summary>
        /// Assigned only when ApplicationCommands.Register.IsEmpty is true. Otherwise it stays
        /// null, and DocumentExtensions then builds an empty collection.
        /// </summary>
        private CRegistryServiceProvider m_Registry;
        private DocumentExtensionsCollection m_DocumentExtensions;

        //--------------------------------------------------------------
        // Abstract methods
        //--------------------------------------------------------------
        public abstract CultureInfoEx CultureInfo
        {
            get;
        }
        
        public abstract string GetDocumentIDInternal(string documentPath);
        public abstract string UpdateDocumentIDInternal(string documentPath);
        public abstract DocumentFormat GetDocumentFormat(string documentPath);
        public abstract DocumentFormat GetCurrentDocumentFormat();

        /// <summary>
        /// Within this class, the three *Internal members are called only from CreateDocument,
        /// AddExistingDocument and AddForeignDocument, after the matching validation hook returns
        /// true.
        /// </summary>
        protected abstract ELDENIA.ADK.UI.BusinessClasses.BCRootBase CreateDocumentInternal(string documentPath, string documentTemplate, object[] args);
        protected abstract ELDENIA.ADK.UI.BusinessClasses.BCRootBase AddExistingDocumentInternal(ref string targetPath, ref string sourcePath);
        protected abstract bool AddForeignDocumentInternal(string targetPath, string sourcePath, string nativeDocumentRefPath, string role);
        public abstract ELDENIA.ADK.UI.BusinessClasses.BCRootBase LoadDocument(string documentPath, object[] args, bool writeAccess);
        public abstract ELDENIA.ADK.UI.BusinessClasses.BCExplorerBase[] GetPackageFolderChildren(ELDENIA.ADK.UI.BusinessClasses.BCRootBase integrationRoot);
        //--------------------------------------------------------------
        /// <summary>
        /// Protected constructor called only by inherited classes.
        /// </summary>
        protected DocumentManagementBase()
        {
            // Left null so the DocumentExtensions getter builds the collection on its first read.
            this.m_DocumentExtensions = null;

            // The same flag chooses the format source in DocumentFormat: a subclass call when the
            // flag is not empty, and a registry query when it is.
            if (ELDENIA.ADK.UI.Commands.ApplicationCommands.Register.IsEmpty)
                this.m_Registry = CRegistryServiceProvider.Instance;
        }

        //--------------------------------------------------------------
        public DocumentFormat DocumentFormat
        {
            get
            {
                // Resolved once per instance. When the registry node is missing, the field stays
                // null and the getter returns null, so a later read queries the registry again.
                if (m_CurrentDocumentFormat == null)
                {
                    if (!ELDENIA.ADK.UI.Commands.ApplicationCommands.Register.IsEmpty)
                    {
                        this.m_CurrentDocumentFormat = this.GetCurrentDocumentFormat();
                    }
                    else
                    {
                        // For a subclass Foo.BarManagement the query becomes
                        // //documentManagement[@class='Foo.BarManagement'], matched against this
                        // runtime type's full name.
                        string sQuery = REGISTRY_PATH_TO_DOCUMENT_MANAGEMENT.Replace("$classAttribute$", "class").Replace("$typeName$", this.GetType().FullName);

                        CRegistryNode oRegistryNode = this.m_Registry.SelectSingleNode(sQuery);
                        if (oRegistryNode != null)
                        {
                            this.m_CurrentDocumentFormat = new DocumentFormat(oRegistryNode.Attributes["documentFormat"]);
                            // An invalid format is still cached, so this error is reported only on
                            // the first read and later reads return the invalid format silently.
                            if (!this.m_CurrentDocumentFormat.IsValidFormat)
                                CReports.ReportError(new System.Exception(ERROR_MISSING_DATA_FORMAT_IN_REGISTRY));
                        }
                        else
                        {
                            // Data missing in EC registry file or property is called on the base class without overriding (should be treated as exception)
                            CReports.ReportError(new System.Exception(ERROR_MISSING_DATA_FORMAT_IN_REGISTRY));
                        }
                    }
                }

                return this.m_CurrentDocumentFormat;
            }
        }
        //--------------------------------------------------------------
        public DocumentExtensionsCollection DocumentExtensions
        {
            get
            {
                if (this.m_DocumentExtensions == null)
                {
                    ResourceManager resourceManager = null;
                    // Reuses the package resources already loaded when this manager belongs to the
                    // package of the current document port. Otherwise it loads the text resources
                    // of this manager's own package.
                    if (Services.CDataAccessServiceProvider.Instance.DocumentPort.DocumentPackageID == this.PackageID)
                    {
                        resourceManager = Services.ResourcesServiceProvider.Instance.PackageResources;
                    }
                    else
                    {
                        resourceManager = Services.ResourcesServiceProvider.Instance.LoadPackageTextResources(this.PackageID);
                    }

                    // For Foo.BarManagement this yields
                    // //documentManagement[@class='Foo.BarManagement']/documentExtensions/documentExtension,
                    // so only extensions registered under this manager's node are collected.
                    string sQuery = REGISTRY_PATH_TO_DOCUMENT_MANAGEMENT.Replace("$classAttribute$", "class").Replace("$typeName$", this.GetType().FullName) +
                                    "/"+ REGISTRY_PATH_DOCUMENT_EXTENSION;

 
                    // a registration run reads no registry, so it knows no extensions
                    this.m_DocumentExtensions = new DocumentExtensionsCollection(this.m_Registry != null ? this.m_Registry.SelectNodes(sQuery) : null, resourceManager);
                }

                return this.m_DocumentExtensions;
            }
        }
        //--------------------------------------------------------------
        public string PackageID
        {
            get
            {
                // Stays the empty string unless a static factory sets it. That empty id then feeds
                // the resource choice in DocumentExtensions and the menu item query in
                // GetCustomMenuItems.
                return this.m_PackageID;
            }
        }

        //--------------------------------------------------------------
        protected virtual bool CreateDocumentValidation(string documentPath, string documentTemplate, object[] args)
        {
            // Override hook. Returning false makes CreateDocument return null without calling
            // CreateDocumentInternal.
            return true;
        }

        public virtual void CallbackIntegrationCreateDocument (string documentPath)
        {
        }

        //--------------------------------------------------------------
        public virtual ELDENIA.ADK.UI.BusinessClasses.BCRootBase CreateDocument(string documentPath, string documentTemplate, object[] args)
        {
            // Core document management logic should be implemented in the overriden CreateDocumentInternal method
            if (this.CreateDocumentValidation(documentPath, documentTemplate, args))
                return this.CreateDocumentInternal(documentPath, documentTemplate, args);

            return null;
        }
        //--------------------------------------------------------------
        protected virtual bool AddExistingDocumentValidation(ref string targetPath, ref string sourcePath)
        {
            // The ref parameters let an override rewrite either path before
            // AddExistingDocumentInternal sees it. A changed targetPath also flows back to the
            // caller of AddExistingDocument, but a changed sourcePath does not.
            return true;
        }
        //--------------------------------------------------------------
        public virtual ELDENIA.ADK.UI.BusinessClasses.BCRootBase AddExistingDocument(ref string targetPath, string sourcePath)
        {
            // Core document management logic should be implemented in the overriden AddExistingDocumentInternal method
            if (this.AddExistingDocumentValidation(ref targetPath, ref sourcePath))
                return this.AddExistingDocumentInternal(ref targetPath, ref sourcePath);

            return null;
        }
        //--------------------------------------------------------------
        protected virtual bool AddForeignDocumentValidation(ref string targetPath, string sourcePath, string nativeDocumentRefPath, string role)
        {
            // Here targetPath is ref only locally. A rewritten value reaches
            // AddForeignDocumentInternal but not the caller, because AddForeignDocument takes it
            // by value. The && skips the internal call when validation fails.
            return true;
        }
        //--------------------------------------------------------------
        public virtual bool AddForeignDocument(string targetPath, string sourcePath, string nativeDocumentRefPath, string role)
        {
            // Core document management logic should be implemented in the overriden AddForeignDocumentInternal method
            return this.AddForeignDocumentValidation(ref targetPath, sourcePath, nativeDocumentRefPath, role) &&
                   this.AddForeignDocumentInternal(targetPath, sourcePath, nativeDocumentRefPath, role);
        }
        //--------------------------------------------------------------
        public static DocumentManagementBase FromFileExtension(string fileExtension)
        {
            // A null or empty extension returns null without any lookup. Any other extension
            // either yields an instance or throws.
            DocumentManagementBase documentManagement = null;

            if (fileExtension != null &&
                fileExtension != "")
            {
                // The extension is upper-cased and XPath equality is case-sensitive, so "xyz"
                // queries @fileExtension='XYZ' and only matches upper-case registry entries.
                string sQuery = "//documentExtensions/documentExtension[@fileExtension='" + fileExtension.ToUpper() + "']";
                CRegistryNode oRegistryNode = CRegistryServiceProvider.Instance.SelectSingleNode(sQuery);
                if (oRegistryNode != null)
                {
                    // Every failure inside this block, including a registered type that does not
                    // derive from this class (the as-cast yields null, so the package id
                    // assignment throws), is rethrown as one exception naming the extension.
                    try
                    {
                        // Two levels up from documentExtension is its documentManagement node,
                        // which holds assembly and class. Four levels up is the package node,
                        // which holds the id.
                        Type type = ReflectionHelper.GetTypeFromAssembly(oRegistryNode.ParentNode.ParentNode.Attributes["assembly"], oRegistryNode.ParentNode.ParentNode.Attributes["class"]);
                        documentManagement = ReflectionHelper.CreateInstance(type, null) as DocumentManagementBase;
                        documentManagement.m_PackageID = oRegistryNode.ParentNode.ParentNode.ParentNode.ParentNode.Attributes["id"];
                    }
                    catch
                    {
                        // Due to some previous exception (e.g. null object reference exception) document management object not created
                        throw new System.Exception("Method DocumentManagementBase.FromFileExtension failed due to invalid registration of '." + fileExtension + "' file extension in EC registry.");
                    }
                }
                else
                {
                    throw new System.Exception("Method DocumentManagementBase.FromFileExtension failed to locate information about '." + fileExtension + "' file extension in EC registry.");
                }
            }

            return documentManagement;
        }
        //--------------------------------------------------------------
        public static DocumentManagementBase FromFileName(string fileName)
        {
            // Null or empty input throws here, unlike FromFileExtension and FromPackageId, which
            // return null for it.
            if (fileName != null &&
                fileName != "")
            {
                // Takes the text after the last dot. "a.b.xyz" gives "xyz", while ".xyz" (dot at
                // index 0), "file." (dot at the end) and "file" (no dot, index -1) all throw.
                int iLastPosition = fileName.LastIndexOf(".");
                if (iLastPosition > 0 &&
                    iLastPosition < (fileName.Length-1))
                {
                    return DocumentManagementBase.FromFileExtension(fileName.Substring(iLastPosition+1));
                }
                else
                {
                    throw new System.Exception("Method DocumentManagementBase.FromFileName failed because '" + fileName + "' isn't valid file name or the file has invalid file extension.");                
                }
            }
            else
            {
                throw new System.Exception("Method DocumentManagementBase.FromFileName doesn't accept empty input parameter.");                
            }
        }
        //--------------------------------------------------------------
        public static DocumentManagementBase FromPackageId(string packageId)
        {
            DocumentManagementBase documentManagement = null;

            if (   packageId != null
                && packageId != ""
               )
            {
                // Selects a documentManagement node directly under the package with that id. The
                // class and assembly are read from that node itself rather than from an extension
                // node.
                string sQuery = "//package[@id='" + packageId + "']/documentManagements/documentManagement";
                CRegistryNode oRegistryNode = CRegistryServiceProvider.Instance.SelectSingleNode(sQuery);
                 
                if (oRegistryNode != null)
                {
                    try
                    {
                        Type type = ReflectionHelper.GetTypeFromAssembly(oRegistryNode.Attributes["assembly"], oRegistryNode.Attributes["class"]);
                        documentManagement = ReflectionHelper.CreateInstance(type, null) as DocumentManagementBase;
                        // The id comes from the argument instead of being read back from the
                        // registry.
                        documentManagement.m_PackageID = packageId;
                    }
                    catch
                    {
                        // Due to some previous exception (e.g. null object reference exception) document management object not created
                        throw new System.Exception("Method DocumentManagementBase.FromPackageId failed due to invalid registration of '" + packageId + "' package document management in EC registry.");
                    }
                }
                else
                {
                    throw new System.Exception("Method DocumentManagementBase.FromPackageId failed to locate information about '" + packageId + "' package document management in EC registry.");
                }
            }

            return documentManagement;
        }
        //--------------------------------------------------------------
        public static DocumentManagementBase Create(string className, bool fullNameMatch)
        {
            DocumentManagementBase documentManagement = null;

            if (   className != null 
                && className != ""
               )
            {
                string sQuery = "";
                // With fullNameMatch false the query uses XPath contains, so any class attribute
                // containing the given text as a substring matches, for example a short class
                // name.
                if (fullNameMatch)
                    sQuery = REGISTRY_PATH_TO_DOCUMENT_MANAGEMENT.Replace("$classAttribute$", "class").Replace("$typeName$", className);
                else
                    sQuery = "//documentManagement[contains(@class,'" + className + "')]";

                CRegistryNode oRegistryNode = null;
                // An error while evaluating the query is reported and becomes a null result.
                // Lookup failures below throw instead.
                try
                {
                    oRegistryNode = CRegistryServiceProvider.Instance.SelectSingleNode(sQuery);
                }
                catch (System.Exception exc)
                {
                    CReports.ReportError(exc);
                    return null;
                }
                if (oRegistryNode != null)
                {
                    // The assembly attribute is resolved relative to the application's startup
                    // folder. A file missing there is reported as an invalid registration and no
                    // load is attempted.
                    string sAssemblyPath = Path.Combine(System.Windows.Forms.Application.StartupPath, oRegistryNode.Attributes["assembly"]);
                    FileInfo oAssemblyInfo = new FileInfo(sAssemblyPath);

                    if (oAssemblyInfo.Exists)
                    {
                        try
                        {
                            Type type = ReflectionHelper.GetTypeFromAssembly(oAssemblyInfo.FullName, oRegistryNode.Attributes["class"]);
                            documentManagement = ReflectionHelper.CreateInstance(type, null) as DocumentManagementBase;
                            // From documentManagement, two levels up (documentManagements, then
                            // package) reach the package node that holds the id.
                            documentManagement.m_PackageID = oRegistryNode.ParentNode.ParentNode.Attributes["id"];
                        }
                        catch
                        {
                            // Due to some previous exception (e.g. null object reference exception) document management object not created
                            throw new System.Exception("Method DocumentManagementBase.Create failed to instatiate '" + oRegistryNode.Attributes["class"] + "' document management class");
                        }
                    }
                    else
                    {
                        throw new System.Exception("Method DocumentManagementBase.Create failed due to invalid registration of '" + className + "' document management class in EC registry.");
                    }
                }
                else
                {
                    throw new System.Exception("Method DocumentManagementBase.Create failed to locate information about '" + className + "' document management class in EC registry.");
                }
            }

            return documentManagement;
        }
        //--------------------------------------------------------------
        public static DocumentExtensionInfo GetDocumentExtension(string documentExtension)
        {
            DocumentExtensionInfo documentExtensionInfo = null;

            // A null argument throws on ToUpper here instead of returning null. A lookup with no
            // match throws too, so this method never returns null.
            string sQuery = "//documentExtensions/documentExtension[@fileExtension='" + documentExtension.ToUpper() + "']";
            CRegistryNode oRegistryNode = CRegistryServiceProvider.Instance.SelectSingleNode(sQuery);
            if (oRegistryNode != null)
            {
                // Loads text resources for the extension's owning package, found four levels up.
                // DocumentExtensions, by contrast, may reuse the current package's resources.
                ResourceManager resourceManager = Services.ResourcesServiceProvider.Instance.LoadPackageTextResources(oRegistryNode.ParentNode.ParentNode.ParentNode.ParentNode.Attributes["id"]);
                documentExtensionInfo = new DocumentExtensionInfo(oRegistryNode, resourceManager);
            }
            else
            {
                throw new System.Exception("Method DocumentManagementBase.GetDocumentExtension failed to locate information about '." + documentExtension + "' document extension in EC registry.");
            }

            return documentExtensionInfo;
        }
        //--------------------------------------------------------------
        public static DocumentExtensionInfo GetForeignDocumentExtension(string documentExtension)
        {
            DocumentExtensionInfo documentExtensionInfo = null;

            string sQuery = "//foreignExtensions/foreignExtension[@fileExtension='" + documentExtension.ToUpper() + "']";
            CRegistryNode oRegistryNode = CRegistryServiceProvider.Instance.SelectSingleNode(sQuery);
            if (oRegistryNode != null)
            {
                // Built without resources, so the name comes from the name attribute and
                // Description and DetailsDescription stay null.
                documentExtensionInfo = new DocumentExtensionInfo(oRegistryNode, null);
            }
            else
            {
                throw new System.Exception("Method DocumentManagementBase.GetForeignDocumentExtension failed to locate information about '." + documentExtension + "' document extension in EC registry.");
            }

            return documentExtensionInfo;
        }
        //--------------------------------------------------------------
        public static DocumentFormat GetDocumentFormat(Type documentManagementType)
        {
            DocumentManagementBase documentManagement = null;
            
            // Any failure, including a type that does not inherit from this class, is reported and
            // turned into InvalidDocumentFormat rather than propagated. A temporary instance
            // exists only to call GetCurrentDocumentFormat.
            try
            {
                if (!ReflectionHelper.InheritsClass(documentManagementType, typeof(ELDENIA.ADK.UI.DocumentManagementBase)))
                    throw new System.Exception("Input parameter doesn't represent valid document management type.");

                documentManagement = ReflectionHelper.CreateInstance(documentManagementType, null) as DocumentManagementBase;
            }
            catch (System.Exception exc)
            {
                CReports.ReportError(exc);
            }

            if(documentManagement!=null)
                return documentManagement.GetCurrentDocumentFormat();
            
            return DocumentFormat.InvalidDocumentFormat;
        }
        //--------------------------------------------------------------
        public static string GetDocumentID(string documentPath)
        {
            // FromFileName throws for a path without a usable extension, and it passes
            // FromFileExtension only a non-empty extension. So this call never returns null, and
            // the next line always has an instance to call.
            DocumentManagementBase documentManagement = DocumentManagementBase.FromFileName(documentPath);
            return documentManagement.GetDocumentIDInternal(documentPath);
        }
        //------------------------------------------------------------------  
        public static string UpdateDocumentID(string documentPath)
        {
            DocumentManagementBase documentManagement = DocumentManagementBase.FromFileName(documentPath);
            return documentManagement.UpdateDocumentIDInternal(documentPath);
        }

		public bool ConvertDocument(ConversionInfo info)
		{
			DocumentInfo   backup = BackupDocument(info.SourceDocumentPath.DocumentPath);
			// The source is backed up first, and a failing backup propagates its exception so no
			// conversion runs. OutputDocuments then starts with two entries, source then backup,
			// and a subclass can append more with AddOutputDocument.
			info.OutputDocuments = new DocumentInfo[]{info.SourceDocumentPath, backup};
			return this.ConvertDocumentInternal(info);
		}

		public virtual DocumentInfo BackupDocument(string document)
		{
			// Builds the backup name by appending the document's format text with any ? replaced
			// by _. If the format's ToString gives 2?1, the backup of a.xyz is a.xyz.2_1.
			string backup = document + "." + GetDocumentFormat(document).ToString().Replace("?","_");
			// Setting an existing backup to Archive alone clears a read-only flag, so the
			// overwriting copy below does not fail on it.
			if (File.Exists(backup))
				File.SetAttributes(backup, FileAttributes.Archive);

			File.Copy(document, backup, true);
			// After copying, the backup carries only Archive, and the source is set to Normal,
			// which clears attributes such as read-only on it.
			File.SetAttributes(backup, FileAttributes.Archive);
			File.SetAttributes(document, FileAttributes.Normal);
			// Typed Backup, so callers can find it with
			// ConversionInfo.GetFirstOutputDocument(DocumentType.Backup).
			return new DocumentInfo(backup, DocumentType.Backup);
		}

		public virtual bool IsConversionAvailable(DocumentFormat version)
		{
			// Returns false for every format here.
			return false;
		}

		protected virtual bool ConvertDocumentInternal(ConversionInfo info)
		{
			// Clears the log and returns false, so ConvertDocument reports failure unless a
			// subclass overrides this. OutputDocuments still holds the source and its backup.
			info.ConversionLog = null;
			return false;
		}
        //------------------------------------------------------------------  
        protected string GetFileExtension(string documentPath)
        {
            // Returns the extension without its leading dot, so docs/b.xyz gives xyz. A path with
            // no extension gives an empty string. Null input, or a path FileInfo rejects, gives
            // null.
            string fileExtension = null;

            if (documentPath != null)
            {
                try
                {
                    FileInfo documentInfo = new FileInfo(documentPath);
                    fileExtension = documentInfo.Extension;
                    if (fileExtension.IndexOf(".") == 0)
                        fileExtension = fileExtension.Substring(1);
                }
                catch
                {
                    fileExtension = null;
                }
            }

            return fileExtension;
        }
        //------------------------------------------------------------------  
        public virtual System.Collections.Generic.IEnumerable<CRegistryNode> GetCustomMenuItems()
        {
            // Returns custom menu items registered under "menuItems" node.
            CRegistryServiceProvider reg = CRegistryServiceProvider.Instance;
            // Uses this instance's package id. An instance not created by a factory queries with
            // @id=''.
            return reg.SelectNodes(REGISTRY_PATH_TO_MENU_ITEMS.Replace("$packageID$", this.m_PackageID));
        } //GetCustomMenuItems()

        //------------------------------------------------------------------  
        public virtual bool ValidateNewDocument(string documentPath) 
        {
            return true;    // valid by default
        } //ValidateNewDocument()

        //------------------------------------------------------------------  
        public virtual NewDialogExtensionControl CustomSourceDocumentControl(NewDialogCustomExtension extension, ELDENIA.ADK.UI.Registration.DocumentExtensionCategory category)
        { 
            return null;
        } //CustomSourceDocumentControl()
    }
}
