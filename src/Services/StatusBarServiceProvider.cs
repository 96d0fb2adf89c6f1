using System;
using System.Windows.Forms;
using ELDENIA.ADK.UI.Registration;

namespace ELDENIA.ADK.UI.Services
{
	/// <summary>
	/// The status bar at the bottom of the main window: its text panel, the busy status and its visibility
	/// (the option Environment/Settings/ShowStatusBar).
	/// </summary>
	[ServiceProvider(ServiceStartup.Default, "CUserPreferencesService")]
	public class StatusBarServiceProvider : IDisposable
	{
		private const string OPTION_TOPIC = "Environment/Settings";
		private const string OPTION_SHOW_STATUS_BAR = OPTION_TOPIC + "/ShowStatusBar";

		private readonly StatusBar m_statusBar = new StatusBar();
		private readonly StatusBarPanel m_statusPanel = new StatusBarPanel();
		private readonly CUserPreferencesService m_preferences;
		private int m_busyCount;

		public StatusBarServiceProvider()
		{
			m_statusPanel.AutoSize = StatusBarPanelAutoSize.Spring;
			m_statusBar.Panels.Add(m_statusPanel);
			m_statusBar.ShowPanels = true;
			m_statusBar.Dock = DockStyle.Bottom;
			// Without the preferences service the option reads as missing, so the bar starts
			// visible.
			m_preferences = CServiceManager.Instance.Services[typeof(CUserPreferencesService)] as CUserPreferencesService;
			m_statusBar.Visible = IsStatusBarVisible = ShowStatusBarOption();
			CServiceManager.Instance.Parent.Controls.Add(m_statusBar);
			if (m_preferences != null)
				m_preferences.OptionItemsGroupUpdated += new OptionItemsGroupUpdatedHandler(OnOptionItemsGroupUpdated);
		}

		public void Dispose()
		{
			// A new delegate for the same method and target equals the one added, so this removes
			// the subscription.
			if (m_preferences != null)
				m_preferences.OptionItemsGroupUpdated -= new OptionItemsGroupUpdatedHandler(OnOptionItemsGroupUpdated);
			m_statusBar.Dispose();
		}

		public static StatusBarServiceProvider Instance
		{
			get { return CServiceManager.Instance.Services[typeof(StatusBarServiceProvider)] as StatusBarServiceProvider; }
		}

		public StatusBarPanel StatusPanel
		{
			get { return m_statusPanel; }
		}

		public Control Statusbar
		{
			get { return m_statusBar; }
		}

		public bool IsStatusBarVisible { get; private set; }

		/// <summary>
		/// Raised (with the status bar as sender) when the ShowStatusBar option shows or hides it.
		/// </summary>
		public event EventHandler StatusBarVisibleChanged;

		/// <summary>
		/// Clears the status text.
		/// </summary>
		public void ResetStatus()
		{
			m_statusPanel.Text = "";
		}

		/// <summary>
		/// Shows the wait cursor on the main window until the matching EndBusyStatus.
		/// </summary>
		public void BeginBusyStatus()
		{
			// Nested calls are counted. Only the first Begin sets the wait cursor, and only the
			// End that brings the count back to zero clears it.
			if (m_busyCount++ == 0)
				CServiceManager.Instance.Parent.UseWaitCursor = true;
		}

		public void EndBusyStatus()
		{
			// An End without a matching Begin is ignored, so the count never drops below zero.
			if (m_busyCount > 0 && --m_busyCount == 0)
				CServiceManager.Instance.Parent.UseWaitCursor = false;
		}

		private bool ShowStatusBarOption()
		{
			object show = null;
			try
			{
				if (m_preferences != null)
					show = m_preferences.GetOptionItem(OPTION_SHOW_STATUS_BAR);
			}
			catch (Exception e)
			{
				CReports.ReportError(this, e);
			}
			// Only an explicit false hides the bar. A missing, non-boolean or unreadable option
			// shows it.
			return !(show is bool) || (bool)show;
		}

		private void OnOptionItemsGroupUpdated(object sender, OptionItemsGroupUpdatedArguments args)
		{
			// Any update to the Environment/Settings group rereads the option. The bar flips and
			// the event fires only when the value really differs from the current visibility.
			if (args.OptionItemsGroup == OPTION_TOPIC && ShowStatusBarOption() != IsStatusBarVisible)
			{
				m_statusBar.Visible = IsStatusBarVisible = !IsStatusBarVisible;
				if (StatusBarVisibleChanged != null)
					StatusBarVisibleChanged(m_statusBar, EventArgs.Empty);
			}
		}
	}
}
