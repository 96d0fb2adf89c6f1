using System;

namespace ELDENIA.ADK.UI.Registration
{
	/// <summary>
	/// Declares an editor window class: its editor id and the data class it edits.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class EditorWndAttribute : Attribute
	{
		/// <summary>
		/// The data class is given by full name as a string and is resolved by name, not as a Type.
		/// </summary>
		public EditorWndAttribute(string editorId, string dataClassFullName)
		{
			EditorId = editorId;
			DataClassFullName = dataClassFullName;
		}

		public string EditorId { get; private set; }

		public string DataClassFullName { get; private set; }
	}
}
