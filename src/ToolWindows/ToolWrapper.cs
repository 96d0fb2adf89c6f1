/*
 * Holds one tool window definition: its id, class and assembly, owning package, icon, shortcut,
 * accessibility, default-for-package flag, import and debug flags, and allowed modes.
 * FromRegistryNode builds it from a registry toolWindow entry. The internal Update methods let the
 * service provider overwrite accessibility, default package, mode restrictions and importing
 * package when another package lists the same tool.
 */
using System;
using System.Windows.Forms;
using ELDENIA.ADK.UI.Services;

namespace ELDENIA.ADK.UI.ToolWindows
    {
	public class ToolWrapper
		{
		/// <summary>
		/// Starts with no shortcut, accessible, neither imported nor debug-only, with no default
		/// package and no mode restrictions; the text fields start empty.
		/// </summary>
		public ToolWrapper()
			{
			m_id = "";
			m_class = "";
            m_assembly = "";
            m_package = "";
            m_icon = "";
            m_shortcut = Shortcut.None;
            m_accessible = true;
            m_default = null;
            m_imported = false;
            m_importPackage = null;
            m_debug = false;
            m_modeRestrictions = null;
			}

        public ToolWrapper( string id, string className, string assembly, string packageId, string iconId, Shortcut shortcut, bool accessible, string defaultForPackage, bool imported, bool debug, string[] modeRestrictions)
            {
            m_id = id;
            m_class = className;
            m_assembly = assembly;
            m_package = packageId;
            m_icon = iconId;
            m_shortcut = shortcut;
            m_accessible = accessible;
            m_default = defaultForPackage;
            m_imported = imported;
            m_debug = debug;
            m_modeRestrictions = modeRestrictions;
            }

        /// <summary>
        /// Reads a toolWindow node nested under toolWindows under package, so the package id comes
        /// from the grandparent's id attribute. default set to true makes DefaultForPackage that
        /// package id, and anything else makes it null. bool.Parse and Enum.Parse throw on values
        /// other than true/false or a Shortcut name. A missing accessibility means accessible, and
        /// a missing import or debug means false.
        /// </summary>
        public static ToolWrapper FromRegistryNode( CRegistryNode node )
            {
            string packageId = node.ParentNode.ParentNode.Attributes[ "id" ];

            string strShortcut = node.Attributes[ "shortcut" ];
            string strAccessibility = node.Attributes[ "accessibility" ];
            string defaultPkg = node.Attributes["default"];
            if (!SH.IsEmpty(defaultPkg) && bool.Parse(defaultPkg))
            {
                defaultPkg = packageId;
            }
            else
            {
                defaultPkg = null;
            }
            string imported = node.Attributes["import"];
            string debug = node.Attributes["debug"];
			string modeRestrictionsAcsv = node.Attributes["modeRestrictions"];
			// Split on commas without trimming, so ' Edit' stays distinct from 'Edit' in
			// ModeAccessibility's exact comparison; a missing attribute gives null, which allows
			// every mode.
			string[] modeRestrictions = modeRestrictionsAcsv != null ? modeRestrictionsAcsv.Split(new char[] { ',' }) : null;

            return new ToolWrapper( node.Attributes[ "id" ],
				node.Attributes[ "class" ],
				node.Attributes[ "assembly" ],
                packageId,
				node.Attributes[ "iconID" ],
                (SH.IsEmpty(strShortcut)?Shortcut.None:(Shortcut)Enum.Parse(typeof(Shortcut),strShortcut)),
                (SH.IsEmpty(strAccessibility)||bool.Parse(strAccessibility)),
                defaultPkg,
                !SH.IsEmpty(imported)&&bool.Parse(imported),
                !SH.IsEmpty(debug)&&bool.Parse(debug),
				modeRestrictions);
            }

        /// <summary>
        /// Records the package that re-listed this tool; PackageId keeps the package that first
        /// defined it.
        /// </summary>
        internal void UpdateImportingPackage(string value)
            {
            m_importPackage = value;
            }

        /// <summary>
        /// Set to false for every tool before packages load, then set back to the value from each
        /// package that re-lists the tool.
        /// </summary>
        internal void UpdateAccessibility(bool newValue)
            {
            m_accessible = newValue;
            }

        internal void UpdateDefaultForPackage(string newValue)
            {
            m_default = newValue;
            }

        internal void UpdateModeRestrictions(string[] restrictions)
            {
            m_modeRestrictions = restrictions;
            }

		public string ID
			{
			get
				{
				return m_id;
				}
			}
		public string Class
			{
			get
				{
                return m_class;
				}
			}
		public string Assembly
			{
			get
				{
				return m_assembly;
				}
			}
        public string PackageId
            {
            get
                {
                return m_package;
                }
            }
		public string IconId
			{
			get
				{
				return m_icon;
				}
			}
		public Shortcut Shortcut
			{
			get
				{
				return m_shortcut;
				}
			}
       public bool Accessible
            {
            get
                {
                return m_accessible;
                }
            }

        public string DefaultForPackage
            {
            get
                {
                return m_default;
                }
            }

        public bool Imported
            {
            get
                {
                return m_imported;
                }
            }

        public string ImportPackageId
            {
            get
                {
                return m_importPackage;
                }
            }

        public bool Debug
            {
            get
                {
                return m_debug;
                }
            }

		/// <summary>
		/// Null or empty means the tool is allowed in every mode.
		/// </summary>
		public string[] ModeRestrictions
			{
			get
				{
				return m_modeRestrictions;
				}
			}

        private string m_id;
        private string m_class;
        private string m_assembly;
        private string m_package;
        private string m_icon;
		private Shortcut m_shortcut;
        private bool m_accessible;
        private string m_default;
        private bool m_imported;
        private string m_importPackage;
        private bool m_debug;
		private string[] m_modeRestrictions;
		}
	}
