using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;

using ELDENIA.ADK.UI.Logging;
using ELDENIA.ADK.UI.Registration;
using ELDENIA.ADK.UI.Services;

namespace ELDENIA.ADK.UI.Diagnostics
{
	/// <summary>
	/// Object oriented diagnostics service. This service allows for collecting multiple diagnostics services.
	/// </summary>
	public class ApplicationLogDiagnosticService :IDiagnosticService,
		IFilter
	{
		private Exception m_error;
		
		#region Constructor of ApplicationLogDiagnosticService

		public ApplicationLogDiagnosticService() 
		{
		}

		#endregion Constructor of ApplicationLogDiagnosticService

		#region Implementation of IDiagnosticService

        /// <summary>
        /// Save message to log
        /// </summary>
        public ILogManager LogManager
        {
            get
            {
                // Null until Initialize succeeds, and null again after it fails.
                return m_lm;
            }
        }

		public bool IsActive
		{ 
			get
			{
				// Active exactly when a log manager exists, so a failed Initialize leaves the
				// service inactive.
				return IsInitialized; 
			}

		}
		
		/// <summary>
		/// Returns the type of the service.
		/// </summary>
		public ServiceType ServiceType
		{
			get
			{
				return ServiceType.Primary;
			}
		}

		public int Priority
		{
			get
			{
				// DiagnosticsService uses the highest priority among the active primary services.
				return 1;
			}
		}

		protected ELDENIA.ADK.UI.Logging.FileLogManager m_lm;
		
        /// <summary>
        /// Overriden by developer when deriving from ILogService.
        /// This method will be called by DiagnosticsService to start the object.
        /// 
        /// @important
        /// Services that depend on another service should attach for SringStateUpdate method to 
        /// ELDENIA.ADK.UI.DiagnosticsService and initialize itself when secondary driver enters state.
        /// </summary>
        public bool IsInitialized
        {
            get
            {
                return m_lm != null;
            }
        }
		/// <summary>
		/// When the log file manager cannot be created, returns false and keeps the exception for
		/// GetError. Calling it again replaces the manager.
		/// </summary>
		public bool Initialize()
		{
            try
            {
                // Passes this instance, which is also the IFilter implemented below.
                m_lm = new FileLogManager(ApplicationLogPath, this);
                
                return true;
            }
            catch (Exception e)
            {
                m_lm = null;
                m_error = e;
            }
            return false;
		}

		/// <summary>
		/// Overriden by developer when deriving from ILogService.
		/// This method will be called by DiagnosticsService to get the object's error.
		/// </summary>
		public Exception GetError()
		{
			return m_error;
		}
        #endregion  Implementation of IDiagnosticService

		#region Implemetation of ILog

		#region IFilter Members
		public LogItemBase[] FilterItemRange(LogItemBase[] items)
		{
			// Drops items that are not DiagnosticLogItem and keeps the order of the rest. A null
			// array throws.
			ArrayList log = new ArrayList(0);
			foreach (LogItemBase li in items)
			{
                DiagnosticLogItem dli = li as DiagnosticLogItem;
                if (dli != null && IsAudienceSeverityEnabled(dli.Audience, dli.Severity))
					log.Add(dli);
			}

			return log.ToArray(typeof(LogItemBase)) as LogItemBase[];
		}

        /// <summary>
        /// Default implementation. When overriden it should return TRUE 
        /// if item must be logged.
        /// </summary>
        /// <param name="audience">Tool or actor.</param>
        /// <param name="severity">Either trace or error.</param>
        protected bool IsAudienceSeverityEnabled(DiagAudience audience, DiagSeverity severity)
        {
            // The default is to log. The item is kept when the user preferences service is missing
            // or reading the preference throws.
            bool enabled = true;
            try
            {
                if (UserPrefsSP != null)
                {
                    enabled = GetAudienceSeverityUserPreference(audience, severity);
                }
            }
            catch
            { }
            return enabled;
        }

        /// <summary>
        /// Default implementation. When overriden it should return TRUE 
        /// if item must be logged.
        /// </summary>
        /// <param name="audience">Tool or actor.</param>
        /// <param name="severity">Either trace or error.</param>
        protected bool GetAudienceSeverityUserPreference(DiagAudience audience, DiagSeverity severity)
        {
            // Audiences without a filter of their own are logged.
            bool enabled = (audience & (DiagAudience.Operator | DiagAudience.Engineer | DiagAudience.Developer)) == 0;

            // An Operator item that matches the operator filter is enabled. The engineer and
            // developer filters are checked only while the item is still not enabled. Example: an
            // Engineer|Developer item with Minor passes if either filter has Minor.
            if ((audience & DiagAudience.Operator) > 0)
                enabled = ((severity & m_operatorFilter) > 0);

            if (!enabled && (audience & DiagAudience.Engineer) > 0)
                enabled = ((severity & m_engineerFilter) > 0);

            if (!enabled && (audience & DiagAudience.Developer) > 0)
                enabled = ((severity & m_developerFilter) > 0);

            return enabled;
        }

        private CUserPreferencesService m_upsp;

        protected CUserPreferencesService UserPrefsSP
        {
            get
            {
                // Looked up only once the service manager exists and the preferences service has
                // started. Until then it returns null and is retried on each call. The first
                // successful lookup sets the filters before anything reads them.
                if (m_upsp == null && CServiceManager.IsInitialized)
                {
                    IServiceWrapper sw = CServiceManager.Instance.ServiceWrappers[typeof(CUserPreferencesService)] as IServiceWrapper;
                    if (sw != null && sw.IsStarted)
                    {
                        m_upsp = sw.Service as CUserPreferencesService;
                        UpdateFilterCategories();
                    }
                }

                return m_upsp;
            }
        }

        private DiagSeverity m_operatorFilter;
        private DiagSeverity m_developerFilter;
        private DiagSeverity m_engineerFilter;

        private void UpdateFilterCategories()
        {
            // No preference narrows the log: every severity is logged.
            DiagSeverity all = DiagSeverity.Debug | DiagSeverity.Data | DiagSeverity.TraceHigh | DiagSeverity.Information | DiagSeverity.Minor | DiagSeverity.Major | DiagSeverity.Error;
            m_developerFilter = all;
            m_engineerFilter = all;
            m_operatorFilter = all;
        }

		#endregion
        #region Path of log file

        static string m_logFilePath;

        public static string ApplicationLogPath
        {
            get
            {
                if (m_logFilePath == null)
                {
                    // Computed once per process from the application data folder and the
                    // executable name: App.exe gives App.log.
                    m_logFilePath = Path.Combine(ELDENIA.ADKSetup.ApplicationDataFolder, Path.GetFileNameWithoutExtension(Application.ExecutablePath) + ".log");
                }

                return m_logFilePath;
            }
        }
        #endregion Path of log file
		#endregion
	}
}
