using System;

namespace ELDENIA.ADK.UI.Registration
{
	public class IconResourceAttribute : Attribute
	{
		public IconResourceAttribute(string id, IconType type, string fileName) { }
		public string ID { get { throw new NotImplementedException("area G"); } }
		public IconType Type { get { throw new NotImplementedException("area G"); } }
		public string FileName { get { throw new NotImplementedException("area G"); } }
	}
}
