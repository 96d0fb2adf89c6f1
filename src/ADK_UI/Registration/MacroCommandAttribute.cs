using System;

namespace ELDENIA.ADK.UI.Registration
{
	public class MacroCommandAttribute : Attribute
	{
		public MacroCommandAttribute(string tagName) { }
	}
}
