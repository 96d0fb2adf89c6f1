/*
 * Saves a control's size as text in a layout entry named after the control, and applies that size
 * back on restore; subclasses override both methods to store other data.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ELDENIA.ADK.UI.Layouts
{
	public class ControlLayout
	{
		protected Control m_control;
		
		public ControlLayout(Control ctrl)
		{
			m_control = ctrl;
		}
		
		public virtual void StoreLayout(Layout layout)
		{
			LayoutItem li = new LayoutItem(m_control.Name, SizeToString(m_control.Size));
			layout.AddLayoutItem(li);
		}
		public virtual void RestoreLayout(Layout layout)
		{
			LayoutItem li = layout[m_control.Name];
			if(li != null)
			{
				m_control.Size = StringToSize(li.Value);
			}
		}

		protected string SizeToString(Size size)
		{
			// Example: a size of 800x600 is stored as "800;600".
			return size.Width + ";" + size.Height;
		}
		
		/// <summary>
		/// Fewer than two parts gives Size.Empty; a non-numeric part makes int.Parse throw.
		/// </summary>
		protected Size StringToSize(string size)
		{
			string[] values = size.Split(';');
			if(values != null && values.Length >= 2)
			{
				return new Size(int.Parse(values[0]), int.Parse(values[1]));
			}
			
			return Size.Empty;
		}
	}
}
