namespace ELDENIA.ADK.UI.Layouts
{
	#region Using directives
	using System;
	using System.Windows.Forms;
	#endregion // Using directives

	/// <summary>
	///	<c>ListViewLayout</c> class.
	/// </summary>
	public class ListViewLayout : ControlLayout
	{
		#region ListViewLayout methods

		/// <summary>
		///	<see cref="ListViewLayout"/> constructor.
		/// </summary>
		/// <param name="view"><see cref="ListView"/></param>
		public ListViewLayout(ListView view) : base(view)
		{
			m_view = view;
		}

		#endregion // ListViewLayout methods

		#region Protected members

		/// <summary>
		///	Holds the view object.
		/// </summary>
		protected ListView m_view = null;

		#endregion // Protected members

		#region ControlLayout overrides

		/// <summary>
		/// Restores the view layout.
		/// </summary>
		/// <param name="layout">Reference to a Layout object.</param>
		public override void RestoreLayout(Layout layout)
		{
			// Items are keyed by control name. With no stored item, the view keeps its current
			// size.
			LayoutItem item = layout[m_view.Name];
			if (item != null)
			{
				StringToListViewProps(item.Value);
			}
		}

		/// <summary>
		/// Stores the view layout.
		/// </summary>
		/// <param name="layout">Reference to a Layout object.</param>
		public override void StoreLayout(Layout layout)
		{
			LayoutItem item = new LayoutItem(m_view.Name, ListViewPropsToString());
			layout.AddLayoutItem(item);
		}

		#endregion // ControlLayout overrides

		#region Layout Stores

		/// <summary>
		/// Writes "width;height;col0;col1;..." in column order. Example: a 300x200 view with
		/// columns 80 and 120 gives "300;200;80;120".
		/// </summary>
		protected string ListViewPropsToString()
		{
			string store;

			store = m_view.Width.ToString() + ";" + m_view.Height.ToString() + ";";

			foreach (ColumnHeader col in m_view.Columns)
			{
				store += col.Width.ToString() + ";";
			}

			// Drops the trailing ";". Width and height are always written, so there is always one
			// to remove.
			return store.Remove(store.Length - 1, 1);
		}

		protected void StringToListViewProps(string Value)
		{
			string[] values = Value.Split(';');
			// Needs two values plus one per column. Shorter text leaves the view unchanged, extra
			// values are ignored, and non-numeric text makes int.Parse throw.
			if (values != null && values.Length >= (m_view.Columns.Count + 2))
			{
				m_view.Width = int.Parse(values[0]);
				m_view.Height = int.Parse(values[1]);

				for (int i = 0; i < m_view.Columns.Count; i++)
				{
					m_view.Columns[i].Width = int.Parse(values[i + 2]);
				}
			}
		}
		#endregion
	}
}
