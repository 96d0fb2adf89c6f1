using System;

namespace ELDENIA.ADK.UI.Registration
{
	/// <summary>
	/// Declares an options panel class: the option topic it shows.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class OptionTopicAttribute : Attribute
	{
		/// <summary>
		/// One option topic per panel class.
		/// </summary>
		public OptionTopicAttribute(string id)
		{
			ID = id;
		}

		public string ID { get; private set; }
	}
}
