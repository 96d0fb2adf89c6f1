// Stand-in for the ELDENIA.Winform rich tool tip control.
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace ELDENIA.Winform
{
	/// <summary>
	/// A tool tip showing RTF text: a borderless top-most window around a read-only rich text box.
	/// </summary>
	public class RichToolTip : IDisposable
	{
		private readonly Form m_Form = new TipForm();
		private readonly RichTextBox m_Text = new RichTextBox { Dock = DockStyle.Fill, ReadOnly = true, BorderStyle = BorderStyle.None, ScrollBars = RichTextBoxScrollBars.None, BackColor = SystemColors.Info };

		public RichToolTip(int width)
		{
			m_Form.ClientSize = new Size(width, m_Text.Font.Height);
			m_Form.Controls.Add(m_Text);
		}

		public void Show(Point screenPosition, string rtf)
		{
			// Mono ignores ShowWithoutActivation and puts the focus in the text: it goes back to the control that had it
			Control focused = Application.OpenForms.Cast<Control>().FirstOrDefault(c => c.ContainsFocus);
			while (focused != null && !focused.Focused)
				focused = focused.Controls.Cast<Control>().FirstOrDefault(c => c.ContainsFocus);
			m_Text.Rtf = rtf;
			m_Form.Location = screenPosition;
			m_Form.Show();
			if (focused != null)
				focused.Focus();
			// as high as the text, wrapped at the width
			m_Form.ClientSize = new Size(m_Form.ClientSize.Width, m_Text.GetPositionFromCharIndex(m_Text.TextLength - 1).Y + m_Text.Font.Height + 4);
		}

		public void Close()
		{
			m_Form.Close();
		}

		public void Dispose()
		{
			m_Form.Dispose();
		}

		private class TipForm : Form
		{
			public TipForm()
			{
				FormBorderStyle = FormBorderStyle.None;
				StartPosition = FormStartPosition.Manual;
				ShowInTaskbar = false;
				TopMost = true;
			}

			protected override bool ShowWithoutActivation
			{
				get { return true; }
			}
		}
	}
}
