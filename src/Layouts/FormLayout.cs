/*
 * Stores a form's size only for its normal state: a maximized form keeps any size stored earlier,
 * and a minimized form stores nothing.
 */
using System.Windows.Forms;

namespace ELDENIA.ADK.UI.Layouts
{
	public class FormLayout: ControlLayout
	{
		public FormLayout(Form form): base(form)
		{
		}
		
		public override void StoreLayout(Layout layout)
		{
			Form f = m_control as Form;
			LayoutItem li = new LayoutItem(f.Name, SizeToString(f.Size));
			
			switch (f.WindowState)
			{
				case FormWindowState.Normal:
					break;
				case FormWindowState.Maximized:
					// Keeps an existing entry's value, so the maximized size does not replace it;
					// with no existing entry, the maximized size is stored.
					LayoutItem inInfo = layout.FindLayoutItem(li);
					if (inInfo != null)
						li.Value = inInfo.Value;
					break;
				case FormWindowState.Minimized:
				default :
					return;
			}

			layout.AddLayoutItem(li);
		}
		
		
	}
}
