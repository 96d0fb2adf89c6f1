/*
 * Macro command that carries one Layout in serialized form. Create stores Layout.Serialize output
 * in the base storage, and Execute deserializes Data and hands the layout to the workspace's
 * layout collection.
 */
using ELDENIA.ADK.UI.Registration;
using ELDENIA.ADK.UI.Macros;
using ELDENIA.ADK.UI.Layouts;
using ELDENIA.ADK.UI.Services;
using System.Xml.Serialization;

namespace ELDENIA.ADK.UI.Workspace
{
    [MacroCommand("layout")]
    public class MacroCommandLayout : MacroCommandDataStorage
    {
        #region Constructors

		public MacroCommandLayout() : base()
        {
        }
		public MacroCommandLayout(MacroCommand parent, MacroCommandAttr[] inputAttrs, MacroCommand[] subCommands)
			: base(parent, inputAttrs, subCommands)
        {
        }
        #endregion
        #region static members
        public static MacroCommandLayout Create(Layout layout)
        {
            return new MacroCommandLayout() { m_DataStorage = layout.Serialize() };
        }
        #endregion
        #region base class implementatiion
		public override string CommandID
        {
            get {return "layout"; }
        }

		public override void Execute(MacroCommand caller)
        {
            // Missing data or a failed deserialize is skipped silently.
            if (Data != null)
            {
                Layout layout = Layout.Deserialize(Data);
                if (layout != null)
                {
                    // AddLayout replaces any layout with the same Id, so replaying the macro does
                    // not duplicate layouts.
                    WorkspaceServiceProvider.Instance.Layouts.AddLayout(layout);
                }
            }
        }
        #endregion
    }
}
