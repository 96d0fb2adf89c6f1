using System;
using System.Windows.Forms;
using ELDENIA.ADK.UI.Services;

namespace ELDENIA.ADK.UI.Design
{
	/// <summary>
	/// Debug test window: the watchdog's tools as buttons.
	/// </summary>
	public class TestForm : Form
	{
		/// <summary>
		/// The top-down flow stacks the 180-pixel buttons in one column of the 200-pixel-wide
		/// window.
		/// </summary>
		private readonly FlowLayoutPanel m_Buttons = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown };

		public TestForm(WatchDogServiceProvider watchDog)
		{
			Text = "Test";
			FormBorderStyle = FormBorderStyle.SizableToolWindow;
			ShowInTaskbar = false;
			// Owned by the service manager's parent window, so it stays above that window and
			// closes with it.
			Owner = watchDog.ServiceManager.Parent;
			ClientSize = new System.Drawing.Size(200, 110);
			AddButton("Service Overview", delegate { watchDog.ServiceManager.ShowOverviewDialog(); });
			AddButton("Focused Control", watchDog.MenuItemTest);
			AddButton("Set Editors Dirty", watchDog.SetDirty);
			Controls.Add(m_Buttons);
		}

		private void AddButton(string text, EventHandler click)
		{
			Button button = new Button { Text = text, Width = 180 };
			button.Click += click;
			m_Buttons.Controls.Add(button);
		}
	}
}
