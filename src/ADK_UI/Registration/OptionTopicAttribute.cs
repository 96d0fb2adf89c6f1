using System;

namespace ELDENIA.ADK.UI.Registration
{
	/// <summary>
	/// Registers an OptionsPanel under its topic path in the Tools/Options dialog ("Environment/Settings").
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, Inherited = true)]
	public class OptionTopicAttribute : Attribute
	{
		public OptionTopicAttribute(string id)
		{
			ID = id;
		}

		public string ID { get; private set; }
	}
}
