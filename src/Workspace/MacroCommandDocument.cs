/*
 * Macro command that makes sure a named document file is open, reporting success through
 * ReturnValue. The name attribute gives the path. The optional relative attribute, read in
 * Initialize, decides whether the path is resolved against the current workspace directory, or
 * tried as given first with a workspace fallback. A document counts as loaded when its full path
 * matches the document port's DocumentFullName.
 */
using System;
using ELDENIA.ADK.UI.Registration;
using ELDENIA.ADK.UI.Macros;
using System.IO;
using ELDENIA.ADK.UI.Services;

namespace ELDENIA.ADK.UI.Workspace
{
    [MacroCommand("document")]
    public class MacroCommandDocument : MacroCommandBoolExpression
    {

        #region Constructors

        public MacroCommandDocument() : base()
        {
        }
        public MacroCommandDocument(MacroCommand parent, MacroCommandAttr[] inputAttrs, MacroCommand[] subCommands)
			: base(parent, inputAttrs, subCommands)
        {
        }
        #endregion
        #region attribute names
        protected const string _NAME = "name";
        protected const string _RELATIVE = "relative";
        #endregion
        #region member variables
        private bool m_relative = false;
        #endregion
        #region abstract methods
        #region Initialization

		protected override void Initialize()
        {
            base.Initialize();
            MacroCommandAttr rel = Attributes[_RELATIVE];
            if (rel != null)
            {
                // bool.Parse accepts only true or false, in any case; other values throw here,
                // outside Execute's guarded block.
                m_relative = bool.Parse(rel.Value);
            }
        }
        #endregion
        #region base class implementatiion
		public override string CommandID
        {
            get { return "document"; }
        }
        #endregion

        #region This command's implementation
        protected bool CheckDocLoaded(string docName)
        {
            DocumentDataAccessPort port = CDataAccessServiceProvider.Instance.DocumentPort;
            // Paths compare after GetFullPath, ignoring case where the separator is a backslash,
            // so C:\Docs\a.xml and c:\docs\A.XML match there.
            return (port.DocumentFullName != null && string.Equals(port.DocumentFullName, Path.GetFullPath(docName),
                Path.DirectorySeparatorChar == '\\' ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal));
        }

		protected bool LoadDocument(string docName)
        {
            // A missing file fails without opening anything, and an already loaded one succeeds
            // without reopening. After OpenDocument the check runs again to confirm the port now
            // points at this file.
            if (File.Exists(docName))
            {
                if (CheckDocLoaded(docName))
                {
                    return true;
                }
                CDataAccessServiceProvider.Instance.OpenDocument(new FileInfo(docName),null, true);
                
                return CheckDocLoaded(docName);
            }
            return false;
        }
        protected bool LoadRelativeDocument(string documentName)
        {
            string workspace = WorkspaceServiceProvider.Instance.CurrentWorkspaceDirectory;
            // Rooted names and a null workspace leave the name as is, so GetFullPath later
            // resolves it against the process's current directory.
            if (Path.IsPathRooted(documentName) == false && workspace != null)
            {
                documentName = Path.Combine(workspace, documentName);
            }
            return LoadDocument(documentName);
        }
        public override void Execute(MacroCommand caller)
        {
            try
            {
                MacroCommandAttr attrName = Attributes[_NAME];
                if (attrName != null)
                {
                    string name = attrName.Value;
                    if (m_relative)
                    {
                        ReturnValue = LoadRelativeDocument(name);
                    }
                    else
                    {
                        // If D:\old\a.doc cannot be loaded, a.doc is tried in the workspace
                        // directory instead, for example E:\ws\a.doc.
                        if (!(ReturnValue = LoadDocument(name)))
                        {
                            ReturnValue = LoadRelativeDocument(Path.GetFileName(name));
                        }
                    }
                }
                else
                {
                    ReturnValue = false;
                }
            }
            catch
            {
                // Any exception while resolving or opening shows up only as a false ReturnValue.
                ReturnValue = false;
            }
        }
        #endregion 
        #endregion

        #region static methods
        public static MacroCommandDocument Create(string docName)
        {
            return new MacroCommandDocument() { Attributes = { new MacroCommandAttr(_NAME, docName) } };
        }
        public static MacroCommandDocument Create(string docName, bool relative)
        {
            // bool.ToString gives True or False, which Initialize parses back.
            return new MacroCommandDocument(null, new[] { new MacroCommandAttr(_NAME, docName),
                new MacroCommandAttr(_RELATIVE, relative.ToString()) }, null);
        }

        #endregion
    }
}
