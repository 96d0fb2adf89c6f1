using System.Windows.Forms;
using System.IO;

namespace ELDENIA.ADK.UI.Macros
{
	/// <summary>
	/// Summary description for MacroCommandsProcessor.
	/// </summary>
	public class MacroCommandsProcessor
	{
		/// <summary>
		/// Creates the instance and execute the macro.
		/// </summary>
		public MacroCommandsProcessor()
		{
			// Creating an instance immediately reads, executes and displays the script. The
			// constructor therefore does I/O and shows UI.
			ExecuteMacro();
		}

		/// <summary>
		/// Executes the specified macro command script.
		/// </summary>
		public void ExecuteMacro()
		{
			string xscript;
			// A missing or unreadable file throws out of the constructor.
			using (StreamReader script = new StreamReader("d:\\ec-projects\\phaseocs_v5\\application\\test.mcs"))
				xscript = script.ReadToEnd();
			MacroCommandMacro macro = MacroCommandMacro.FromMacroScript(xscript);
			macro.Execute();
			string output = macro.ToXml();
			// Shows the macro serialized back to XML after it has executed.
			MessageBox.Show(output);
		}
	}
}
