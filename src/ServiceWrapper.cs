using System;
using System.Reflection;
using System.Runtime.CompilerServices;

using ELDENIA.ADK.UI.Registration;

namespace ELDENIA.ADK.UI
{
	public interface IServiceWrapper
	{
		bool IsStarted { get; }
		object Service { get; }
	}

	public class ServiceEventArgs : EventArgs
	{
		public ServiceEventArgs(ServiceWrapper wrapper)
		{
			ServiceWrapper = wrapper;
		}

		public ServiceWrapper ServiceWrapper { get; private set; }
	}

	public delegate void ServiceEventHandler(object sender, ServiceEventArgs args);

	/// <summary>
	/// Holds one service: its class, start-up kind, dependencies and, once started, its single instance.
	/// </summary>
	public class ServiceWrapper : IServiceWrapper
	{
		private object m_Service;
		private bool m_Starting;
		private bool m_Failed;

		public ServiceWrapper(Type serviceType, string packageId)
		{
			// The class must carry ServiceProviderAttribute; without it the lookup gives null and
			// the next lines throw.
			ServiceProviderAttribute attribute = (ServiceProviderAttribute)Attribute.GetCustomAttribute(serviceType, typeof(ServiceProviderAttribute));
			ServiceType = serviceType;
			Package = packageId;
			Startup = attribute.Startup;
			Dependencies = attribute.DependsOnServices;
		}

		public bool IsStarted
		{
			// A failed or stopped service reads as not started.
			get { return m_Service != null; }
		}

		public object Service
		{
			get { return m_Service; }
		}

		public Type ServiceType { get; private set; }

		public ServiceStartup Startup { get; private set; }

		public string Package { get; private set; }

		public string[] Dependencies { get; private set; }

		public event ServiceEventHandler ServiceUpdate;

		/// <summary>
		/// Loads the service class without creating the service.
		/// </summary>
		public void PreloadService()
		{
			// Runs the static constructor at most once; later calls do nothing.
			RuntimeHelpers.RunClassConstructor(ServiceType.TypeHandle);
		}

		/// <summary>
		/// Starts the dependencies, then creates the service. A service that fails is reported once and stays stopped.
		/// </summary>
		public void StartService()
		{
			// m_Starting breaks dependency cycles: a service reached again during its own start
			// returns at once, and its dependent goes on without it.
			if (m_Service != null || m_Starting || m_Failed)
				return;
			m_Starting = true;
			try
			{
				foreach (string name in Dependencies)
				{
					// Unknown names are skipped. A dependency that fails reports itself and does
					// not stop this service.
					ServiceWrapper dependency = CServiceManager.Instance.ServiceWrappers[name];
					if (dependency != null)
						dependency.StartService();
				}
				// Needs a parameterless constructor, public or not.
				m_Service = ReflectionHelper.CreateInstance(ServiceType, null);
			}
			catch (Exception e)
			{
				m_Failed = true;
				// Reports the constructor's own exception rather than the reflection wrapper
				// around it.
				CReports.ReportError(this, "Service '" + ServiceType.Name + "' failed to start.",
					e is TargetInvocationException && e.InnerException != null ? e.InnerException : e);
			}
			finally
			{
				m_Starting = false;
			}
			// Raised outside the try, so an exception in a handler is not taken for a failed
			// start.
			if (m_Service != null)
				OnServiceUpdate();
		}

		/// <summary>
		/// Disposes the service; it can be started again.
		/// </summary>
		public void StopService()
		{
			IDisposable service = m_Service as IDisposable;
			bool wasStarted = m_Service != null;
			// Cleared before Dispose, so code reached from Dispose sees the service stopped even
			// if Dispose throws.
			m_Service = null;
			// Also clears a failed start, so the service can be started again.
			m_Failed = false;
			try
			{
				if (service != null)
					service.Dispose();
			}
			catch (Exception e)
			{
				CReports.ReportError(this, e);
			}
			if (wasStarted)
				OnServiceUpdate();
		}

		protected virtual void OnServiceUpdate()
		{
			if (ServiceUpdate != null)
				ServiceUpdate(this, new ServiceEventArgs(this));
		}
	}
}
