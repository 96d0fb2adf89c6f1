using System;

namespace ELDENIA.ADK.UI.Registration
{
	public class StateAttribute : Attribute
	{
		public StateAttribute() { }
		public StateAttribute(Type editorType) { }
	}
}
