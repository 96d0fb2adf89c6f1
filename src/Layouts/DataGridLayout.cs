/*
 * Stores a data grid's size and the widths of all its column styles as one semicolon-separated
 * list under the grid's name, and restores them in the same order.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace ELDENIA.ADK.UI.Layouts
{
	public class DataGridLayout: ControlLayout
	{
		protected DataGrid m_grid;

		public DataGridLayout(DataGrid dgrid):base(dgrid)
		{
			m_grid = dgrid;
		}
		public override void RestoreLayout(Layout layout)
		{
			LayoutItem li = layout[m_grid.Name];
			if(li != null)
			{
				StringToDataGridProps(li.Value);
			}
		}
		public override void StoreLayout(Layout layout)
		{
			LayoutItem li = new LayoutItem(m_grid.Name, DataGridPropsToString());
			layout.AddLayoutItem(li);
		}			

		/// <summary>
		/// The order is width, height, then each table style's column widths in collection order.
		/// Example: styles with 3 and 2 columns give 7 values.
		/// </summary>
		protected string DataGridPropsToString()
		{
			ArrayList al = new ArrayList();
			al.Add(m_grid.Width.ToString());
			al.Add(m_grid.Height.ToString());
			
			foreach(DataGridTableStyle style in  m_grid.TableStyles)
			{
				foreach(DataGridColumnStyle cs in style.GridColumnStyles)
				{
					al.Add(cs.Width.ToString());
				}
			}
			
			return string.Join(";", (string[])al.ToArray(typeof(string)));
		}
		
		/// <summary>
		/// Nothing is applied unless the string holds at least 2 plus the total column count
		/// values. offset skips past each style's columns: it is 2, then 5, in the 3+2 example.
		/// </summary>
		protected void StringToDataGridProps(string props)
		{
			string[] values = props.Split(';');
			
			if(values != null && values.Length >= (DataGridColumnsCount()+2))
			{
				m_grid.Width = int.Parse(values[0]);
				m_grid.Height = int.Parse(values[1]);
				int offset = 2;
				for(int i = 0; i < m_grid.TableStyles.Count;i++)
				{
					for(int j = 0; j < m_grid.TableStyles[i].GridColumnStyles.Count;j++)
					{
						m_grid.TableStyles[i].GridColumnStyles[j].Width = int.Parse(values[offset+j]);
					}
					offset += m_grid.TableStyles[i].GridColumnStyles.Count;
				}
			}
		}
		
		protected int DataGridColumnsCount()
		{
			int count = 0;
			foreach(DataGridTableStyle style in m_grid.TableStyles)
				count += style.GridColumnStyles.Count;
			
			return count;
		}	
	}
}
