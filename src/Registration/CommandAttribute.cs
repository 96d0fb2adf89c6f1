using System;

namespace ELDENIA.ADK.UI.Registration
{
	/// <summary>
	/// Names the command-line switch (without '/') that a Command class handles.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class CommandAttribute : Attribute
	{
		/// <summary>
		/// The switch without the '/'; a class for /debug passes "debug".
		/// </summary>
		public CommandAttribute(string name)
		{
			Name = name;
		}

		public string Name { get; private set; }
	}
}
