using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using ELDENIA.ADK.UI.Registration;

namespace ELDENIA.ADK.UI.Services
{
	/// <summary>
	/// Runs queued tasks later on the UI thread. It is also the automation server "VisD.ApplicationService" that
	/// ApplicationProxy finds in the running object table; its calls run as such tasks.
	/// </summary>
	[ComVisible(true)]
	[Guid("943AF7CA-430C-4C07-85D6-FC1E8C3DA799")]
	[ProgId("VisD.ApplicationService")]
	[ClassInterface(ClassInterfaceType.None)]
	[ServiceProvider(ServiceStartup.BeforeMain)]
	public class ApplicationServerServiceProvider : IApplicationServerService, IDisposable
	{
		private readonly Queue<Action> m_Tasks = new Queue<Action>();
		private readonly Timer m_Timer = new Timer();
		private int m_ActiveObject;

		public ApplicationServerServiceProvider()
		{
			// A Windows Forms timer, so the queue is checked every 50 ms on the UI thread.
			m_Timer.Interval = 50;
			m_Timer.Tick += new EventHandler(RunTasks);
			m_Timer.Start();
			try
			{
				Guid clsid = typeof(ApplicationServerServiceProvider).GUID;
				// A strong registration keeps this object alive in the table until Dispose revokes
				// it with the cookie kept in m_ActiveObject.
				Marshal.ThrowExceptionForHR(Oleaut32.RegisterActiveObject(this, ref clsid, ActiveObjectFlag.ACTIVEOBJECT_STRONG, out m_ActiveObject));
			}
			catch (Exception e)		// no running object table (Mono): the program goes on without automation
			{
				Trace.WriteLine("The automation server is not registered: " + e.Message);
			}
		}

		public static ApplicationServerServiceProvider Instance
		{
			// Reading Instance starts the service if it is not yet running.
			get { return (ApplicationServerServiceProvider)CServiceManager.Instance.Services[typeof(ApplicationServerServiceProvider)]; }
		}

		/// <summary>
		/// Queues an action; it runs on the UI thread once the message loop gets to it. Any thread may call.
		/// </summary>
		public void AddTask(Action task)
		{
			// Locked because automation calls can come from other threads while the timer dequeues
			// on the UI thread.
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
				// The lock is held only while dequeuing, so a task may queue more tasks, and they
				// run in the same pass.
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
					// A failing task is reported, and the remaining tasks still run.
					CReports.ReportError(this, ex);
				}
			}
		}

		#region IApplicationServerService Members

		public void OpenDocument(string fullPath, object[] args)
		{
			// The arguments are captured now and used later; the call returns before the document
			// opens.
			AddTask(() => CDataAccessServiceProvider.Instance.OpenDocument(new FileInfo(fullPath), args, true));
		}

		public void CloseDocument()
		{
			AddTask(() => CDataAccessServiceProvider.Instance.CloseDocument(this, EventArgs.Empty));
		}

		public void Activate()
		{
			AddTask(() =>
			{
				Form parent = CServiceManager.Instance.Parent;
				// A minimized window is restored first so that activating it shows it.
				if (parent.WindowState == FormWindowState.Minimized)
					parent.WindowState = FormWindowState.Normal;
				parent.Activate();
			});
		}

		/// <summary>
		/// Calls a public method of a service, given by its class name.
		/// </summary>
		public void RunServiceMethod(string service, string methodName, object[] args)
		{
			AddTask(() =>
			{
				// Simple or full class name; the lookup starts the service if needed.
				object instance = CServiceManager.Instance.Services[service];
				if (instance == null)
					throw new ArgumentException("There is no service '" + service + "'.");
				// Only public instance methods; InvokeMember picks the overload that fits args.
				instance.GetType().InvokeMember(methodName, BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.Instance, null, instance, args);
			});
		}

		#endregion

		public void Dispose()
		{
			m_Timer.Dispose();
			// A zero cookie means nothing was registered, so there is nothing to revoke.
			if (m_ActiveObject != 0)
			{
				object reserved = null;
				Oleaut32.RevokeActiveObject(m_ActiveObject, ref reserved);
			}
		}
	}
}
