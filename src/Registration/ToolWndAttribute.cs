using System;

namespace ELDENIA.ADK.UI.Registration
{
	/// <summary>
	/// Declares a tool window class with the ID of its registry node (toolWindows/toolWindow).
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class ToolWndAttribute : Attribute
	{
		/// <summary>
		/// One ID per class, because the attribute allows no repeats.
		/// </summary>
		public ToolWndAttribute(string id)
		{
			ID = id;
		}

		public string ID { get; private set; }
	}
}
