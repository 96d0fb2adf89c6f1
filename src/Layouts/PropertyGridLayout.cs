/*
 * Saves and restores a PropertyGridEx's sort order and description-area height as two layout
 * items, keyed by the control name plus "_PS" and "_dch". Both methods swallow every exception, so
 * a bad or missing entry leaves the grid as it is instead of failing the layout pass.
 */
namespace ELDENIA.ADK.UI.Layouts
{
	#region Using directives

	using System;
	using System.Windows.Forms;

	#endregion // Using directives

	/// <summary>
	///	<c>PropertyGridLayout</c> class.
	/// </summary>
	public class PropertyGridLayout : ControlLayout
	{
		protected const string KEY_PROPERTY_SORT = "PS";
		protected const string KEY_PROPERTY_DOC_COMMENT_HEIGHT = "dch";
		protected PropertyGridEx m_PropertyGridControl = null;
		protected string m_ControlName = "";

		public PropertyGridLayout(PropertyGridEx control) : base(control)
		{
			m_PropertyGridControl = control;
			m_ControlName = control.Name;
		}

		public override void StoreLayout(Layout layout)
		{
			try
			{
				// PropertySort is stored by its enum name so that RestoreLayout can read it back
				// with Enum.Parse.
				LayoutItem property_sort_layout_item = new LayoutItem(m_control.Name + "_" + KEY_PROPERTY_SORT, m_PropertyGridControl.PropertySort.ToString());
				layout.AddLayoutItem(property_sort_layout_item);

				LayoutItem item = new LayoutItem(m_control.Name + "_" + KEY_PROPERTY_DOC_COMMENT_HEIGHT, m_PropertyGridControl.DescriptionAreaHeight.ToString());
				layout.AddLayoutItem(item);

				// Remember, make control recalculte size to fit 'best fit' next time
				m_PropertyGridControl.DescriptionAreaHeight = -1;
			}
			catch{}
		}

		public override void RestoreLayout(Layout layout)
		{
			try
			{
				LayoutItem item = layout[m_control.Name + "_" + KEY_PROPERTY_SORT];
				if (item != null)
				{
					// An unparsable sort name throws to the outer catch, which also skips the
					// height restore below.
					m_PropertyGridControl.PropertySort = (PropertySort)Enum.Parse(typeof(PropertySort), item.Value);
				}
				item = layout[m_control.Name + "_" + KEY_PROPERTY_DOC_COMMENT_HEIGHT];
				int dh = -1;
				if (item != null)
				{
					try
					{
						dh = Convert.ToInt32(item.Value);
					}
					catch{}
				}
				// A missing, non-numeric, zero or negative height falls back to 40, while a stored
				// "120" restores 120.
				m_PropertyGridControl.DescriptionAreaHeight = dh > 0 ? dh : 40;
			}
			catch {}
		}

	}
}
