using System;
using System.Windows.Forms;

namespace ELDENIA.ADK.UI.Registration
{
	/// <summary>
	/// Declares a menu item whose click calls the service method.
	/// </summary>
	[AttributeUsage(AttributeTargets.Method)]
	public class MenuItemServiceProviderMethodAttribute : Attribute
	{
		/// <summary>
		/// Short form: the enabled, visible and checked expressions are null, and the merge type is
		/// Add.
		/// </summary>
		public MenuItemServiceProviderMethodAttribute(string path, string text, int mergeOrder, string iconId, string toolTip, Shortcut shortcut)
			: this(path, text, mergeOrder, iconId, toolTip, shortcut, null, null, null)
		{
		}

		/// <summary>
		/// Adds the three state expressions; null leaves one ungiven. The merge type is still Add.
		/// </summary>
		public MenuItemServiceProviderMethodAttribute(string path, string text, int mergeOrder, string iconId, string toolTip, Shortcut shortcut, string enabledExpression, string visibleExpression, string checkedExpression)
			: this(path, text, mergeOrder, iconId, toolTip, shortcut, enabledExpression, visibleExpression, checkedExpression, MenuItemMergeType.Add, null, null)
		{
		}

		/// <summary>
		/// Every value is stored as given, nulls included.
		/// </summary>
		public MenuItemServiceProviderMethodAttribute(string path, string text, int mergeOrder, string iconId, string toolTip, Shortcut shortcut, string enabledExpression, string visibleExpression, string checkedExpression, MenuItemMergeType mergeType, string arg11, string arg12)
		{
			Path = path;
			Text = text;
			MergeOrder = mergeOrder;
			IconId = iconId;
			ToolTip = toolTip;
			Shortcut = shortcut;
			EnabledExpression = enabledExpression;
			VisibleExpression = visibleExpression;
			CheckedExpression = checkedExpression;
			MergeType = mergeType;
		}

		public string Path { get; private set; }

		public string Text { get; private set; }

		public int MergeOrder { get; private set; }

		public string IconId { get; private set; }

		public string ToolTip { get; private set; }

		/// <summary>
		/// The Windows Forms Shortcut enum; Shortcut.None means the item has no key.
		/// </summary>
		public Shortcut Shortcut { get; private set; }

		public string EnabledExpression { get; private set; }

		public string VisibleExpression { get; private set; }

		public string CheckedExpression { get; private set; }

		public MenuItemMergeType MergeType { get; private set; }
	}
}
