using System;
using System.Windows.Forms;

namespace ELDENIA.ADK.UI.Registration
{
	public class MenuItemServiceProviderMethodAttribute : Attribute
	{
		public MenuItemServiceProviderMethodAttribute(string path, string text, int mergeOrder, string iconId, string toolTip, Shortcut shortcut) { }
		public MenuItemServiceProviderMethodAttribute(string path, string text, int mergeOrder, string iconId, string toolTip, Shortcut shortcut, string enabledExpression, string visibleExpression, string checkedExpression) { }
		public MenuItemServiceProviderMethodAttribute(string path, string text, int mergeOrder, string iconId, string toolTip, Shortcut shortcut, string enabledExpression, string visibleExpression, string checkedExpression, MenuItemMergeType mergeType, string arg11, string arg12) { }
	}
}
