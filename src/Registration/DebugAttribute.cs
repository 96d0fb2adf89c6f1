using System;

namespace ELDENIA.ADK.UI.Registration
{
	/// <summary>
	/// Marks a tool window or service that is there only when the program runs with /debug.
	/// </summary>
	public class DebugAttribute : Attribute
	{
	}
}
