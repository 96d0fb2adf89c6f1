using System;

namespace ELDENIA.ADK.UI.Registration
{
	/// <summary>
	/// Marks a state class, optionally with the editor that changes its value.
	/// </summary>
	public class StateAttribute : Attribute
	{
		public StateAttribute() { }

		public StateAttribute(Type editorType)
		{
			EditorType = editorType;
		}

		public Type EditorType { get; private set; }
	}
}
