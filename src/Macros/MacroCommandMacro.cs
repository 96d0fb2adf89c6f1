using System;
using System.Collections;
using System.Xml;

namespace ELDENIA.ADK.UI.Macros
{
	/// <summary>
	/// Summary description for MacroCommandMacro.
	/// </summary>
	public class MacroCommandMacro : MacroCommandSub
	{
		/// <summary>
		/// <see cref="MacroCommandSub.MacroCommandSub"/>
		/// </summary>
		public MacroCommandMacro() : base()
		{}

		/// <summary>
		/// <see cref="MacroCommand.MacroCommand(MacroCommand, MacroCommandAttr[], MacroCommand[])"/>
		/// </summary>
		/// <param name="parent"></param>
		/// <param name="inputAttrs"></param>
		/// <param name="subCommands"></param>
		public MacroCommandMacro(MacroCommand parent, 
			MacroCommandAttr[] inputAttrs, 
			MacroCommand[] subCommands) : 
			base(parent,inputAttrs, subCommands)
		{}
		#region MacroCommand overrides
		/// <summary>
		/// <see cref="MacroCommand.CommandID"/>
		/// </summary>
		public override string CommandID
		{
			get
			{
				return "macro";
			}
		}
		#endregion

		/// <summary>
		/// Very helpfull method if you are not interested with return value!
		/// </summary>
		public void Execute()
		{
			// A null caller runs the macro as top level.
			Execute(null);
		}

		/// <summary>
		/// Creates the macro command from macro script.
		/// </summary>
		/// <param name="script"> String presentation of macro script.</param>
		/// <returns> MacroCommandMacro which is processed with specified script.</returns>
		public static MacroCommandMacro FromMacroScript(string script)
		{
			XmlDocument doc = new XmlDocument();
			// With no resolver, external DTDs and entities are not fetched while the script loads.
			doc.XmlResolver = null;
			// Malformed XML throws XmlException; an unknown tag throws later in ProcessXmlNode.
			doc.LoadXml(script);
			MacroCommandMacro resultCmd = new MacroCommandMacro(null, null, null);
			// The document element's tag name is not checked; its attributes and children become
			// this macro's.
			resultCmd.ProcessXmlNode(doc.DocumentElement);
			return resultCmd;
		}
	}
}
