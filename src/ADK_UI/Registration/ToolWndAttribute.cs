using System;

namespace ELDENIA.ADK.UI.Registration
{
	public class ToolWndAttribute : Attribute
	{
		public ToolWndAttribute(string id) { }
	}
}
