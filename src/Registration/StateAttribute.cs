using System;

namespace ELDENIA.ADK.UI.Registration
{
	/// <summary>
	/// Marks a state class; with an editor type, the state viewer edits the state with it.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class StateAttribute : Attribute
	{
		/// <summary>
		/// Without an editor type, EditorType stays null.
		/// </summary>
		public StateAttribute() { }

		public StateAttribute(Type editorType)
		{
			EditorType = editorType;
		}

		public Type EditorType { get; private set; }
	}
}
