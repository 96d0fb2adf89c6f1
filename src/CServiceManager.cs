using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

using ELDENIA.ADK.UI.Commands;
using ELDENIA.ADK.UI.Registration;

namespace ELDENIA.ADK.UI
{
	/// <summary>
	/// Creates the manager drivers and starts the services of the packages.
	/// </summary>
	public class CServiceManager : IDisposable
	{
		#region ManagerInfo

		/// <summary>
		/// What the drivers hand to the manager.
		/// </summary>
		public class ManagerInfo
		{
			public Form ParentForm { get; set; }
		}

		#endregion

		/// <summary>
		/// The start-up kinds in the order a package's services start (a service's dependencies start before it).
		/// Load starts the kinds up to Application, Initialize the rest.
		/// </summary>
		internal static readonly ServiceStartup[] StartupOrder =
		{
			ServiceStartup.BeforeMain, ServiceStartup.OnCreateAppHost, ServiceStartup.Load, ServiceStartup.Independent,
			ServiceStartup.AutoOnCreate, ServiceStartup.Default, ServiceStartup.Application,
			ServiceStartup.Initialize, ServiceStartup.Automatic, ServiceStartup.OnActivate, ServiceStartup.OnApplicationInitialize
		};
		/// <summary>
		/// The count of StartupOrder entries from BeforeMain through Application (Application is
		/// index 6). It must change whenever StartupOrder does.
		/// </summary>
		private const int LoadPhases = 7;

		private readonly ManagerInfo m_Info = new ManagerInfo();
		private readonly List<IManagerDriver> m_Drivers = new List<IManagerDriver>();
		private readonly ServiceWrapperDictionary m_Wrappers = new ServiceWrapperDictionary();
		private readonly ServiceCollection m_Services;

		public CServiceManager()
		{
			// Set before the services and drivers are created so they can reach the manager
			// through Instance.
			Instance = this;
			m_Services = new ServiceCollection(m_Wrappers);
			RegisterServices(Assembly.GetExecutingAssembly(), DefaultPackage);

			foreach (Type driverType in DriverTypes(Assembly.GetExecutingAssembly()))
			{
				try
				{
					IManagerDriver driver = (IManagerDriver)ReflectionHelper.CreateInstance(driverType, null);
					m_Drivers.Add(driver);
					driver.ReceiveManagerInfo(m_Info);
				}
				catch (StopManagerExecutionException)
				{
					// Rethrown so that a driver can stop the manager. Any other failure is
					// reported, and the next driver still starts.
					throw;
				}
				catch (Exception e)
				{
					// When the failure arrives wrapped in TargetInvocationException, the inner
					// exception is reported instead.
					CReports.ReportError(this, "Driver '" + driverType.Name + "' failed to start.", e is TargetInvocationException && e.InnerException != null ? e.InnerException : e);
				}
			}
			// Only the kinds from Initialize on start here; the earlier kinds start through
			// LoadPackageServices.
			InitializePackageServices(DefaultPackage);
			// Set even when drivers failed.
			IsInitialized = true;

			// Parent is known only if a driver set ParentForm in ReceiveManagerInfo; without one
			// no FormsApplicationLoaded notice is sent.
			if (Parent != null)
				Parent.Load += delegate { OnManagerStateUpdate(ManagerStateInfo.FormsApplicationLoaded); };
		}

		/// <summary>
		/// The driver classes of the assembly, in the order of their [ManagerDriver].
		/// </summary>
		internal static Type[] DriverTypes(Assembly assembly)
		{
			// OrderBy is stable, so drivers with equal Order keep the assembly's type order.
			return assembly.GetTypes()
				.Where(t => typeof(IManagerDriver).IsAssignableFrom(t) && !t.IsAbstract && t.IsDefined(typeof(ManagerDriverAttribute), false))
				.OrderBy(t => ((ManagerDriverAttribute)Attribute.GetCustomAttribute(t, typeof(ManagerDriverAttribute))).Order)
				.ToArray();
		}

		#region Properties

		public static CServiceManager Instance { get; private set; }

		public static bool IsInitialized { get; private set; }

		public static string DefaultPackage
		{
			get { return "Application"; }
		}

		public ApplicationResourceReader ApplicationResourceReader
		{
			get { return new ApplicationResourceReader(ApplicationResourceAssembly); }
		}

		/// <summary>
		/// The program assembly, which holds the application string table.
		/// </summary>
		public Assembly ApplicationResourceAssembly
		{
			get { return typeof(CServiceManager).Assembly; }
		}

		public ServiceCollection Services
		{
			get { return m_Services; }
		}

		public ServiceWrapperDictionary ServiceWrappers
		{
			get { return m_Wrappers; }
		}

		public Form Parent
		{
			get { return m_Info.ParentForm; }
		}

		#endregion

		#region Package services

		public event ManagerStateEventHandler ManagerStateUpdate;

		protected virtual void OnManagerStateUpdate(ManagerStateInfo info)
		{
			if (ManagerStateUpdate != null)
				ManagerStateUpdate(this, new ManagerStateEventArgs(info));
		}

		/// <summary>
		/// Registers the [ServiceProvider] classes of an assembly as services of the package; [Debug] ones only with /debug.
		/// </summary>
		internal void RegisterServices(Assembly assembly, string packageId)
		{
			// A type that is already wrapped is skipped, so it stays in the first package that
			// registered it. Reading Debug needs ApplicationCommands to be constructed first.
			foreach (Type type in assembly.GetTypes())
				if (type.IsDefined(typeof(ServiceProviderAttribute), false) && m_Wrappers[type] == null
					&& (!type.IsDefined(typeof(DebugAttribute), false) || !ApplicationCommands.Debug.IsEmpty))
					m_Wrappers.Add(new ServiceWrapper(type, packageId));
		}

		/// <summary>
		/// The package's services in start order: by start-up kind, each after the services it depends on.
		/// </summary>
		internal ServiceWrapper[] StartOrder(string packageId)
		{
			List<ServiceWrapper> order = new List<ServiceWrapper>();
			// A kind missing from StartupOrder gets index -1 and comes first; it also counts as a
			// load kind. Each root gets a fresh path.
			foreach (ServiceWrapper wrapper in m_Wrappers.Wrappers
				.Where(w => w.Package == packageId)
				.OrderBy(w => Array.IndexOf(StartupOrder, w.Startup)))
				AddWithDependencies(wrapper, order, new List<ServiceWrapper>());
			// Dependencies from other packages are ordered here but filtered out, so this package
			// does not start them.
			return order.Where(w => w.Package == packageId).ToArray();
		}

		private void AddWithDependencies(ServiceWrapper wrapper, List<ServiceWrapper> order, List<ServiceWrapper> path)
		{
			// A service already on the current path closes a cycle. It is skipped, so the members
			// of the cycle start in path order instead of failing.
			if (order.Contains(wrapper) || path.Contains(wrapper))
				return;
			path.Add(wrapper);
			foreach (string name in wrapper.Dependencies)
			{
				ServiceWrapper dependency = m_Wrappers[name];
				// Dependency names that match no wrapper are ignored.
				if (dependency != null)
					AddWithDependencies(dependency, order, path);
			}
			order.Add(wrapper);
		}

		private void StartServices(string packageId, Func<ServiceStartup, bool> phase)
		{
			foreach (ServiceWrapper wrapper in StartOrder(packageId))
				if (phase(wrapper.Startup))
					wrapper.StartService();
		}

		/// <summary>
		/// Starts the package's services of the start-up kinds up to Application.
		/// </summary>
		public void LoadPackageServices(string packageId)
		{
			RegisterPackageServices(packageId);
			StartServices(packageId, s => Array.IndexOf(StartupOrder, s) < LoadPhases);
		}

		/// <summary>
		/// Registers the services of the package's assembly (those of the default package are registered at the start).
		/// </summary>
		internal void RegisterPackageServices(string packageId)
		{
			if (packageId != DefaultPackage)
				foreach (Assembly assembly in PackageAssemblies(packageId))
					RegisterServices(assembly, packageId);
		}

		/// <summary>
		/// Starts the rest of the package's services.
		/// </summary>
		public void InitializePackageServices(string packageId)
		{
			StartServices(packageId, s => Array.IndexOf(StartupOrder, s) >= LoadPhases);
		}

		public void UnloadPackageServices(string packageId)
		{
			// Reverse start order stops dependents before the services they depend on.
			foreach (ServiceWrapper wrapper in StartOrder(packageId).Reverse())
				wrapper.StopService();
		}

		private static IEnumerable<Assembly> PackageAssemblies(string packageId)
		{
			// Uses the first package of the id anywhere in the registry. With no package or no
			// assembly attribute it yields nothing.
			CRegistryNode package = CRegistryServiceProvider.Instance.SelectSingleNode("//package[@id='" + packageId + "']");
			string assembly = package == null ? null : package.Attributes["assembly"];
			if (assembly != null)
				yield return ReflectionHelper.ProbeAssembly(assembly);
		}

		/// <summary>
		/// Shows the services with their package, start-up kind and state.
		/// </summary>
		public void ShowOverviewDialog()
		{
			using (Form dialog = new Form { Text = "Services", Width = 760, Height = 480, ShowInTaskbar = false, MinimizeBox = false, StartPosition = FormStartPosition.CenterParent })
			{
				ListView list = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, Sorting = SortOrder.Ascending };
				foreach (string column in new[] { "Service", "Package", "Startup", "State" })
					list.Columns.Add(column, column == "Service" ? 280 : 150);
				foreach (ServiceWrapper wrapper in m_Wrappers.Wrappers)
					list.Items.Add(new ListViewItem(new[] { wrapper.ServiceType.Name, wrapper.Package, wrapper.Startup.ToString(), wrapper.IsStarted ? "Started" : "Stopped" }));
				dialog.Controls.Add(list);
				// With no Parent the dialog has no owner.
				dialog.ShowDialog(Parent);
			}
		}

		#endregion

		/// <summary>
		/// Stops the services in reverse start order, then the drivers.
		/// </summary>
		public void Dispose()
		{
			// Services stop first, while the drivers still exist. Drivers are then disposed in
			// reverse creation order.
			UnloadPackageServices(DefaultPackage);
			for (int i = m_Drivers.Count - 1; i >= 0; i--)
			{
				IDisposable driver = m_Drivers[i] as IDisposable;
				if (driver != null)
					driver.Dispose();
			}
			m_Drivers.Clear();
			IsInitialized = false;
		}
	}
}
