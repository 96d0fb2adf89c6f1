using System;

namespace ELDENIA.ADK.UI.Registration
{
	/// <summary>
	/// Declares a tool window class: its tool window id.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class ToolWndAttribute : Attribute
	{
		public ToolWndAttribute(string id)
		{
			ID = id;
		}

		public string ID { get; private set; }
	}
}
