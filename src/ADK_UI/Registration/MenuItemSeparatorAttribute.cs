using System;

namespace ELDENIA.ADK.UI.Registration
{
	public class MenuItemSeparatorAttribute : Attribute
	{
		public MenuItemSeparatorAttribute(string parentPath, int mergeOrder) { }
	}
}
