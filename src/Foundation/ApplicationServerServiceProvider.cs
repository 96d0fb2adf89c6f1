using System;
using System.Collections.Generic;
using System.Windows.Forms;

using ELDENIA.ADK.UI.Registration;

namespace ELDENIA.ADK.UI.Services
{
	/// <summary>
	/// Runs queued tasks later on the UI thread.
	/// </summary>
	[ServiceProvider(ServiceStartup.BeforeMain)]
	public class ApplicationServerServiceProvider : IDisposable
	{
		private readonly Queue<Action> m_Tasks = new Queue<Action>();
		private readonly Timer m_Timer = new Timer();

		public ApplicationServerServiceProvider()
		{
			m_Timer.Interval = 50;
			m_Timer.Tick += new EventHandler(RunTasks);
			m_Timer.Start();
		}

		public static ApplicationServerServiceProvider Instance
		{
			get { return (ApplicationServerServiceProvider)CServiceManager.Instance.Services[typeof(ApplicationServerServiceProvider)]; }
		}

		/// <summary>
		/// Queues an action; it runs on the UI thread once the message loop gets to it. Any thread may call.
		/// </summary>
		public void AddTask(Action task)
		{
			lock (m_Tasks)
				m_Tasks.Enqueue(task);
		}

		private void RunTasks(object sender, EventArgs e)
		{
			m_Timer.Stop();		// a task that shows a dialog must not run the next ones inside it
			try
			{
				RunQueuedTasks();
			}
			finally
			{
				m_Timer.Start();
			}
		}

		private void RunQueuedTasks()
		{
			while (true)
			{
				Action task;
				lock (m_Tasks)
				{
					if (m_Tasks.Count == 0)
						return;
					task = m_Tasks.Dequeue();
				}
				try
				{
					task();
				}
				catch (Exception ex)
				{
					CReports.ReportError(this, ex);
				}
			}
		}

		public void Dispose()
		{
			m_Timer.Dispose();
		}
	}
}
