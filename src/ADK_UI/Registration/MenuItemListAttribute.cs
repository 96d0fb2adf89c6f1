using System;

namespace ELDENIA.ADK.UI.Registration
{
	public class MenuItemListAttribute : Attribute
	{
		public MenuItemListAttribute(string parentPath, string parentText, int mergeOrder) { }
		public MenuItemListAttribute(string parentPath, string parentText, int mergeOrder, MenuItemMergeType mergeType, string arg5) { }
	}
}
