using System;

namespace ELDENIA.ADK.UI.Registration
{
	public class OptionTopicAttribute : Attribute
	{
		public OptionTopicAttribute(string id) { }
		public string ID { get { throw new NotImplementedException("area J"); } }
	}
}
