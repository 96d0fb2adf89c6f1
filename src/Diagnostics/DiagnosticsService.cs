using System;
using System.Collections;
using System.Diagnostics;
using System.Windows.Forms;

using ELDENIA.ADK.UI.Logging;
using ELDENIA.ADK.UI.Registration;
using ELDENIA.ADK.UI.Services;

namespace ELDENIA.ADK.UI.Diagnostics
{
	/// <summary>
	/// Representation of all diagnostic services.
    /// </summary>
    [ManagerDriver(DriverType.Forms)]
	public class DiagnosticsService : IManagerDriver,
		IDisposable
    {
        #region Singleton pattern

		private static DiagnosticsService m_instance;

		#endregion Singleton pattern

        #region Primary Methods
		/// <summary>
		/// Only one instance may exist. A second construction throws until Dispose clears the
		/// instance.
		/// </summary>
		public DiagnosticsService() 
		{
			if(m_instance == null)
			{
                m_instance = this;

				// Set before Initialize, which clears this collection and walks the service
				// manager's wrappers.
				m_sm = CServiceManager.Instance;
				m_dscol = new DiagServicesCollection();

				// Default service will be used if no other service is registered with DiagnosticsService.
				// @important: Default service cannot access CServiceManager because its created inthe same method.
				this.m_defaultService = new ApplicationLogDiagnosticService();
				m_defaultService.Initialize();

				// Runs before m_traceLog is set, so errors during this first load are also written
				// to the default log.
				Initialize();

				// Trace log create class to trace log activity. New set of logs can be opened by
				// using a code. Default service contains an ultimate log.
				m_traceLog = new TraceLogger();

				// Subscribed last. When the forms application has loaded, the services are loaded
				// again.
				m_sm.ManagerStateUpdate += new ManagerStateEventHandler(CServiceManager_ManagerStateUpdate);
			}
			else
				throw new Exception("Multiple instances of DiagnosticsService object not allowed!");
        }
		#endregion Primary Methods

        #region IManagerDriver implementation
        /// <summary>
		/// This event is fired when driver safely exits all driver's threads.
        /// This event enables other driver's core services to clean-up and exit from application.
        /// 
        /// Note: This event must be fired after all driver's worked are suspended or completed. 
        /// Threads are server as a primary source of error messages.
		/// </summary>
		private event EventHandler DriverStop;

		void IManagerDriver.ReceiveManagerInfo(CServiceManager.ManagerInfo info)
		{
		}

		event EventHandler IManagerDriver.DriverStop{
			add{ 
				DriverStop += value;
			}
			remove{ 
				DriverStop -= value;
			}
		}

		/// <summary>
		/// Protected virtual method to fire the event.
        /// </summary>
        protected virtual void OnDriverStop()
		{
			// The event 'DriverStop' may be null if attached services hadn't replied to it by unsubscribing
			// within reasonable amount of time.
			if(DriverStop != null)
				DriverStop(this, EventArgs.Empty);
		}
		#endregion

        #region IDisposable implementation

		/// <summary>
		/// Clean-ups and handling.
		/// </summary>
		public void Dispose()
		{
			// Call once: after the first call the trace logger is null.
			this.m_traceLog.Dispose();
            this.m_traceLog = null;

            this.m_sm.ManagerStateUpdate -= new ManagerStateEventHandler(CServiceManager_ManagerStateUpdate);

            this.OnDriverStop();
            // Cleared last, after the DriverStop handlers have run, so a new instance can then be
            // created.
            m_instance = null;
            }

		#endregion IDisposable implementation

		/// <summary>
		/// Cached reference to service manager
		/// </summary>
		private CServiceManager m_sm;

		#region Singleton pattern
		/// <summary>
		/// Returns singleton reference.
		/// </summary>
		public static DiagnosticsService Instance
		{
			get
			{
				return m_instance;
			}
		}

		#endregion Singleton pattern

		/// <summary>
		/// Reference to default service. Default service cannot access CServiceManager.
		/// </summary>
		private IDiagnosticService m_defaultService;

		/// <summary>
		/// Returns the default service, the service which gets always created.
		/// Default service sends its message to ultimate log.
		/// </summary>
		public IDiagnosticService DefaultService
		{
			get
			{
				return m_defaultService;
			}
		}

		#region Diagnostic services

		/// <summary>
		/// @SeeAlso: __PriorityComparer
		/// </summary>
		private IDiagnosticService m_primaryService = null;

		public IDiagnosticService PrimaryService
		{
			get
			{
				// Keeps the cached primary while it stays active. Otherwise it chooses again from
				// the active primaries, and is null when none is active.
				if(this.m_primaryService == null || (this.m_primaryService!= null && !this.m_primaryService.IsActive))
				{
					this.m_primaryService = null;
					IDiagnosticService[] servs = m_dscol.GetServices(ServiceType.Primary);
					Array.Sort(servs, new __PriorityComparer());
					// The sort is ascending, so walking from the end picks the highest priority
					// first. For equal priorities, whichever the unstable sort places last wins.
					for(int i = servs.Length - 1; i >= 0; i--)
					{
						IDiagnosticService ids = servs[i];
						if(ids.IsActive)
						{
							this.m_primaryService = ids;
							break;
						}
					}
				}

				return this.m_primaryService;
			}
		}

		DiagServicesCollection m_dscol = null;

		public DiagServicesCollection DiagnosticServices
		{
			get
			{
				return m_dscol;
			}
		}

		#endregion Diagnostic services

		#region Log Item methods
		/// <summary>
		/// Logs item to primary and secondary systems.
		/// </summary>
		/// <param name="item"></param>
        public void LogItem(DiagnosticLogItem item)
        {
            // Primary first, then every active secondary.
            this.SendPrimaryServiceMessage(item);
            this.SendSecondaryServiceMessage(item);
        }
        /// <summary>
        /// Report a collection of log items
        /// </summary>
        /// <param name="items"></param>
        public void LogItems(DiagnosticLogItem[] items)
		{
			// A null array is ignored; null elements are passed on as they are.
			if(items != null)
			{
				foreach(DiagnosticLogItem item in items)
					LogItem(item);
			}
		}

		#endregion Log Item methods

		/// <summary>
		/// Initializes the service.
		/// </summary>
		protected virtual void Initialize()
		{
			try
			{
                // Clearing first lets Initialize run again without duplicating services, and keeps
                // the default service first.
                m_dscol.Clear();
				// Default diagnostic service always exists. It sends the data to ultimate log.
				m_dscol.Add(this.m_defaultService);
                // Reset so that the next read of PrimaryService chooses again from the reloaded
                // services.
                m_primaryService = null;
				// Initialize all services.
				LoadDiagnosticServices();
			}
			catch(Exception exc)
			{
                // We are in situation when driver initialization failed. Send message to message box and send messages to trace or default log.
                CReports.ReportError(exc);
				// The application Trace log, if enabled, may hold errors too.
				if(m_traceLog == null && m_defaultService.LogManager != null)
					m_defaultService.LogManager.AddItem(new DiagnosticLogItem(exc));
			}
		}

		/// <summary>
		/// Sends the message to primary services.
		/// </summary>
		/// <param name="item"></param>
		protected void SendPrimaryServiceMessage(DiagnosticLogItem item)
		{
			// With no active primary, items go to the default service's log, if it has one.
			if(PrimaryService != null)
				PrimaryService.LogManager.AddItem(item);
			else if(DefaultService.LogManager != null)
				DefaultService.LogManager.AddItem(item);
		}

		/// <summary>
		/// Sends the message to secondary services.
		/// </summary>
		/// <param name="item"></param>
		protected void SendSecondaryServiceMessage(DiagnosticLogItem item)
		{
			IDiagnosticService[] diagS = m_dscol.GetServices(ServiceType.Secondary);
			Array.Sort(diagS, new __PriorityComparer());
			// Every active secondary receives the item, highest priority first.
			for(int i = diagS.Length - 1; i >= 0; i--)
			{
				IDiagnosticService ids = diagS[i];
				if(ids.IsActive)
					ids.LogManager.AddItem(item);
			}
		}

		protected bool IsDiagnosticService(ServiceWrapper wrapper)
		{
			// A started service is checked through its instance. Otherwise its type is preloaded
			// and checked by interface name.
			if(wrapper.IsStarted)
				return wrapper.Service is IDiagnosticService;

			// If it's not started preload services to see if it implements IDiagnosticService
			wrapper.PreloadService();
			return ReflectionHelper.ImplementsInterface(wrapper.ServiceType, typeof(IDiagnosticService).FullName);
		}

		protected void LoadDiagnosticServices()
		{
			// Only services with Auto startup are considered, and a failure in one does not stop
			// the rest.
			foreach(DictionaryEntry de in m_sm.ServiceWrappers)
			{
				ServiceWrapper wrapper = de.Value as ServiceWrapper;
				if( wrapper.Startup == ServiceStartup.Auto )
				{
                    // We are in situation when service from some unknown source does not fit our needs and does not implement the
                    // corret message interface.
					try
					{
						if(IsDiagnosticService(wrapper))
						{
							wrapper.StartService();
                            if( wrapper.Service != null ) {
                                IDiagnosticService ids = wrapper.Service as IDiagnosticService;
                                // A service that fails to initialize throws its own error, which
                                // the catch reports, and is left out of the collection.
                                if(!ids.IsInitialized && !ids.Initialize())
                                    throw ids.GetError();

                                m_dscol.Add(ids);
                            }
						}
					}
					catch(Exception exc)
					{
                        if(CReports.ReportInfo("Initialization of '" + wrapper.ServiceType.Name + "' diagnostics service failed. Do you want to display more error details?",
                            MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.Yes)
                            CReports.ReportError(exc);
                        // The application Trace log, if enabled, may hold errors too.
						if(m_traceLog == null && m_defaultService.LogManager != null)
							m_defaultService.LogManager.AddItem(new DiagnosticLogItem(exc));
						//----------- end of multiple diagnostic logging and reporting.
					}
				}
			}
		}

		private TraceLogger m_traceLog;

		#region ManagerState

		private void CServiceManager_ManagerStateUpdate(object sender, ManagerStateEventArgs e)
		{
			switch(e.Info)
			{
				case ManagerStateInfo.FormsApplicationLoaded:
					ApplicationServerServiceProvider assp = ApplicationServerServiceProvider.Instance;
					// The reload runs as an application server task, under a progress label.
					Action action = new Action( delegate
					    {
                            CProgress.ShowLabel(CServiceManager.Instance.ApplicationResourceReader.GetString("", "DiagnosticService.InitializingIntegrationServices"),
    						    delegate(CProgress p)
							    {
								    Initialize();
							    }
						    );
					    }
                    );
						
					assp.AddTask(action);
					break;
			}
		}

		#endregion ManagerState

		/// <summary>
		/// Comparer for ids - ascending.
		/// </summary>
		class __PriorityComparer : IComparer
		{
			#region IComparer Members

			public int Compare(object x, object y)
			{
				IDiagnosticService ids1 = x as IDiagnosticService;
				IDiagnosticService ids2 = y as IDiagnosticService;

				// Throws if either object is not an IDiagnosticService.
				return Comparer.Default.Compare(ids1.Priority, ids2.Priority);
			}

			#endregion IComparer Members
		}
	}
}
