/*
 * Macro command that records an open editor window and reopens it. Create captures the editor ID,
 * the data object's ID and the window's top-left corner as attributes. Execute finds the object in
 * the current document, wraps it as a business class, opens that editor on it and moves the
 * window. Any exception during Execute goes to CReports.ReportError instead of propagating.
 */
using System;
using ELDENIA.ADK.UI.Registration;
using ELDENIA.ADK.UI.Macros;
using ELDENIA.ADK.UI.Layouts;
using ELDENIA.ADK.UI.Services;
using System.Xml.Serialization;
using System.Drawing;
using ELDENIA.ADK.UI.Editors;
using ELDENIA.ADK.UI.BusinessClasses;

namespace ELDENIA.ADK.UI.Workspace
{
    [MacroCommand("window")]
    public class MacroCommandWindow : MacroCommand
    {
        #region attribute names
        protected static string _id = "id";
        protected static string _objId = "objectId";
        protected static string _location = "location";
        #endregion
        #region Constructors

		public MacroCommandWindow()
			: base()
        {
        }
		public MacroCommandWindow(MacroCommand parent, MacroCommandAttr[] inputAttrs, MacroCommand[] subCommands)
			: base(parent, inputAttrs, subCommands)
        {
        }
        #endregion
        #region static members
        public static MacroCommandWindow Create(EditorWindow editor)
        {
            // Location is stored as Left,Top, so a window at Left 120 and Top 45 gives 120,45, the
            // form StringToPoint reads back.
            return new MacroCommandWindow(){ Attributes = { new MacroCommandAttr(_id, editor.Editor.ID),
                new MacroCommandAttr(_objId, editor.DataObject.ID), 
                new MacroCommandAttr (_location, editor.Left + "," + editor.Top)}};
        }
        #endregion
        #region base class implementatiion
		public override string CommandID
        {
            get { return "window"; }
        }

		public override void Execute(MacroCommand caller)
        {
            try
            {
                MacroCommandAttr ed = Attributes[_id];
                MacroCommandAttr attrObj = Attributes[_objId];
                MacroCommandAttr loc = Attributes[_location];
                // Without both the id and objectId attributes nothing is opened; the location
                // attribute is optional.
                if (ed != null && attrObj != null)
                {
                    object n = CDataAccessServiceProvider.Instance.DocumentPort.DocumentRoot.GetObjectByID(attrObj.Value);
                    if (n != null)
                    {
                        BCObjectBase bc = CDataAccessServiceProvider.Instance.CreateBusinessClass(n) as BCObjectBase;
                        // When the object is not found, or does not come back as a BCObjectBase,
                        // no editor opens.
                        if (bc != null)
                        {
                            EditorWindow w = EditorWindowsServiceProvider.Instance.OpenEditor(ed.Value, bc);
                            if (w != null && loc != null)
                            {
                                // A malformed location throws after the editor has opened, so the
                                // window stays where it opened and the error is reported.
                                w.Location = StringToPoint(loc.Value);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                CReports.ReportError(ex);
            }
        }

        protected Point StringToPoint(string location)
        {
            // Exactly one comma is required: 120,45 gives Point(120,45), while 120 or 1,2,3 throw.
            // int.Parse allows surrounding spaces but throws on non-integers.
            string[] args = location.Split(new char[] { ',' });
            if (args != null && args.Length == 2)
            {
                int x = int.Parse(args[0]);
                int y = int.Parse(args[1]);
                return new Point(x, y);
            }
            throw new Exception("Invalid location format!");
        }

        protected Size StringToSize(string size)
        {
            // Same rule as StringToPoint, for example 800,600 gives Size(800,600).
            string[] args = size.Split(new char[] { ',' });
            if (args != null && args.Length == 2)
            {
                int x = int.Parse(args[0]);
                int y = int.Parse(args[1]);
                return new Size(x, y);
            }
            throw new Exception("Invalid size format!");
        }
        #endregion
    }
}
