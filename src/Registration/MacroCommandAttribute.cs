using System;

namespace ELDENIA.ADK.UI.Registration
{
	/// <summary>
	/// Declares a macro command class: the macro tag it handles.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class MacroCommandAttribute : Attribute
	{
		/// <summary>
		/// One tag per class, because the attribute allows no repeats.
		/// </summary>
		public MacroCommandAttribute(string tagName)
		{
			TagName = tagName;
		}

		public string TagName { get; private set; }
	}
}
