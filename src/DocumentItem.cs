/*
 * Holds one entry offered by the new-document dialog (name, location, extension, package,
 * category, icon and custom data) and builds the path the document would be created at, nesting it
 * in a folder of its own name when CreateDirForDocument is true.
 */
using ELDENIA.ADK.UI.Registration;
using System.Windows.Forms;
using System.IO;

namespace ELDENIA.ADK.UI
{
    public class DocumentItem
    {
        public DocumentItem() { }

        /// <summary>
        /// If Name = "Doc.ext", Name returns "Doc"
        /// </summary>
        public string Name 
        {
            get {
                // Strips the extension case-insensitively: "Report.XML" with FileExtension "xml"
                // returns "Report"; a null FileExtension returns the name unchanged.
                if (m_Name != null && FileExtension != null && m_Name.ToLower().EndsWith("." + FileExtension.ToLower()))
                    return m_Name.Substring(0, m_Name.Length - (FileExtension.Length + 1));
                return m_Name;
            }
            set { m_Name = value; }
        }
        private string m_Name;

        public string InitialName;

        public string Location;
        public NewDialogExtensionControl LocationControl;
        public string Description;
        public string FileExtension;       
        public string PackageId;
        public DocumentExtensionCategory Category;
        public string IconId;
        public object CustomData;

        public string GetDocumentFullName()
        {
            // Example: Location "C:\Docs", Name "Report", FileExtension "XML" gives
            // "C:\Docs\Report\Report.xml", or "C:\Docs\Report.xml" without the folder; a null
            // FileExtension throws.
            return Path.Combine(Location,
                    (CreateDirForDocument ? Name : string.Empty),
                    Name + '.' + FileExtension.ToLower());
        }

        public bool CreateDirForDocument = true;
        public bool Enabled = true;
    }
}
