/*
 * Describes one registered file extension read from a registry node: its extension text, whether
 * it is native or foreign, the owning package id, its display texts, icon key, category and
 * details. The constructor does all the work once. It reads node attributes and, when a
 * ResourceManager is supplied, localized texts keyed by the extension. The properties then only
 * return the stored values.
 */
using System;

namespace ELDENIA.ADK.UI
{
    //------------------------------------------------------------------  
    public class DocumentExtensionInfo
    {
        /// <summary>
        /// Suffixes for resource keys built as "&lt;fileExtension&gt;.&lt;suffix&gt;". For an
        /// extension XYZ the description key is "XYZ.Description".
        /// </summary>
        private const string RESOURCE_KEY_NAME          = "Name";
        private const string RESOURCE_KEY_DESCRIPTION   = "Description";
        private const string RESOURCE_KEY_DETAILS_DESCRIPTION = "DetailsDescription";

        //--------------------------------------------------------------
        private string m_FileExtension;
        private string m_Description;
        private DocumentType m_DocumentType;
        private string m_DocumentTypeName;
        private string m_PackageID;
        private ELDENIA.ADK.UI.Registration.DocumentExtensionCategory m_DocumentCategory;
        private string m_IconKey;
        private string m_details;
        private string m_detailsDescription;

        //--------------------------------------------------------------
        internal DocumentExtensionInfo(CRegistryNode documentExtension, System.Resources.ResourceManager resourceManager)
        {
            string sDocumentTypeName = null;

            // The node's element name decides the type: documentExtension nodes are Native and
            // foreignExtension nodes are Foreign. Any other node is rejected with an exception
            // before any attribute is read.
            if (string.Compare(documentExtension.Name, DocumentManagementBase.REGISTRY_NODE_DOCUMENT_EXTENSION) == 0)
            {
                this.m_DocumentType = DocumentType.Native;
            }
            else if (string.Compare(documentExtension.Name, DocumentManagementBase.REGISTRY_NODE_FOREIGN_DOCUMENT_EXTENSION) == 0)
            {
                this.m_DocumentType = DocumentType.Foreign;
            }
            else
            {
                throw new System.Exception("Input parameter 'documentExtension' contains invalid data.");
            }

            // For a documentExtension node the four parents are documentExtensions,
            // documentManagement, documentManagements and then the package node carrying the id
            // attribute. This matches the query paths used in DocumentManagementBase.
            this.m_PackageID = documentExtension.ParentNode.ParentNode.ParentNode.ParentNode.Attributes["id"];
            // Kept in the case stored in the registry. DocumentExtensionsCollection upper-cases it
            // only for its own keys.
            this.m_FileExtension = documentExtension.Attributes["fileExtension"];

            if (resourceManager != null)
            {
                // Each lookup is guarded separately, so a failure on one key only leaves that one
                // field null. ResourceManager.GetString returns null for a key that is not
                // present.
                try
                {
                    this.m_Description = resourceManager.GetString(this.m_FileExtension + "." + DocumentExtensionInfo.RESOURCE_KEY_DESCRIPTION);
                }
                catch { }

                try
                {
                    sDocumentTypeName = resourceManager.GetString(this.m_FileExtension + "." + DocumentExtensionInfo.RESOURCE_KEY_NAME);
                }
                catch { }

                try
                {
                    m_detailsDescription = resourceManager.GetString(this.m_FileExtension + "." + DocumentExtensionInfo.RESOURCE_KEY_DETAILS_DESCRIPTION);
                }
                catch { }
            }

            // Falls back to the node's name attribute when no localized name was found or no
            // ResourceManager was given. Foreign extensions built by GetForeignDocumentExtension
            // pass no resources and so take this fallback.
            this.m_DocumentTypeName = (sDocumentTypeName == null) ? documentExtension.Attributes["name"] : sDocumentTypeName;
            this.m_IconKey = documentExtension.Attributes["iconID"];

            // Only native extensions parse a documentCategory attribute. Enum.Parse throws when
            // the value is missing or names no DocumentExtensionCategory member, and that aborts
            // construction. Foreign extensions get the fixed Foreign category instead.
            if(this.m_DocumentType==DocumentType.Native)
                this.m_DocumentCategory = (ELDENIA.ADK.UI.Registration.DocumentExtensionCategory) Enum.Parse(typeof(ELDENIA.ADK.UI.Registration.DocumentExtensionCategory), documentExtension.Attributes["documentCategory"]);
            else
                this.m_DocumentCategory = ELDENIA.ADK.UI.Registration.DocumentExtensionCategory.Foreign;

            this.m_details = documentExtension.Attributes["details"];
        }
        //--------------------------------------------------------------
        public string FileExtension
        {
            get
            {
                return this.m_FileExtension;
            }
        }
        //--------------------------------------------------------------
        public string FileExtensionWithDot
        {
            get
            {
                // Adds a leading dot, so XYZ becomes .XYZ. A null extension yields just ".".
                return "." + this.m_FileExtension;
            }
        }
        //--------------------------------------------------------------
        public string Description
        {
            get
            {
                return this.m_Description;
            }
        }
        //--------------------------------------------------------------
        public DocumentType DocumentType
        {
            get
            {
                return this.m_DocumentType;
            }
        }
        //--------------------------------------------------------------
        public string DocumentTypeName
        {
            get
            {
                return this.m_DocumentTypeName;
            }
        }
        //--------------------------------------------------------------
        public ELDENIA.ADK.UI.Registration.DocumentExtensionCategory DocumentCategory
        {
            get
            {
                return this.m_DocumentCategory;
            }
        }
        //------------------------------------------------------------------  
        public string IconKey
        {
            get
            {
                return this.m_IconKey;
            }
        }
        //--------------------------------------------------------------
        public string PackageID
        {
            get
            {
                return this.m_PackageID;
            }
        }
        public string Details
        {
            get
            {
                // The raw details attribute from the node. DetailsDescription, by contrast, comes
                // from the resources.
                return this.m_details;
            }
         }
        //--------------------------------------------------------------
        public string DetailsDescription
        {
            get
            {
                return m_detailsDescription;
            }
        }

    }
    //------------------------------------------------------------------  
}
