using System;

namespace ELDENIA.ADK.UI.Registration
{
	public class EditorWndAttribute : Attribute
	{
		public EditorWndAttribute(string editorId, string dataClassFullName) { }
	}
}
