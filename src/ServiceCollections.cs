using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace ELDENIA.ADK.UI
{
	/// <summary>
	/// The application's string table.
	/// </summary>
	public class ApplicationResourceReader
	{
		/// <summary>
		/// The base name of the application string table.
		/// </summary>
		internal const string TableName = "ELDENIA.Arena.UI.Localization.ApplicationResources.TextResources.ApplicationCoreResources";

		private readonly Assembly m_Assembly;

		internal ApplicationResourceReader(Assembly assembly)
		{
			m_Assembly = assembly;
		}

		/// <summary>
		/// The string of the key (the keys are whole, so the context is not needed); the key itself if the table has none.
		/// </summary>
		public string GetString(string context, string key)
		{
			return Editors.ResourceReader.GetResourceString(TableName, m_Assembly, key);
		}
	}

	/// <summary>
	/// The services by class; a service is started on first use.
	/// </summary>
	public class ServiceCollection : IEnumerable
	{
		private readonly ServiceWrapperDictionary m_Wrappers;

		internal ServiceCollection(ServiceWrapperDictionary wrappers)
		{
			m_Wrappers = wrappers;
		}

		/// <summary>
		/// Starts the service if needed. Null if the class is not registered or its start fails.
		/// </summary>
		public object this[Type serviceType]
		{
			get { return Start(m_Wrappers[serviceType]); }
		}

		/// <summary>
		/// Takes the simple or full class name; when simple names repeat, the first registered
		/// wins.
		/// </summary>
		public object this[string serviceClassName]
		{
			get { return Start(m_Wrappers[serviceClassName]); }
		}

		private static object Start(ServiceWrapper wrapper)
		{
			if (wrapper == null)
				return null;
			wrapper.StartService();
			return wrapper.Service;
		}

		/// <summary>
		/// Enumerates the started services.
		/// </summary>
		public IEnumerator GetEnumerator()
		{
			// ToList takes a snapshot, so a wrapper added during the loop does not break it. The
			// order is registration order.
			return m_Wrappers.Wrappers.Where(w => w.IsStarted).Select(w => w.Service).ToList().GetEnumerator();
		}
	}

	/// <summary>
	/// The service wrappers by service class.
	/// </summary>
	public class ServiceWrapperDictionary : IEnumerable
	{
		private readonly Hashtable m_Wrappers = new Hashtable();
		private readonly List<ServiceWrapper> m_List = new List<ServiceWrapper>();

		internal void Add(ServiceWrapper wrapper)
		{
			// A second wrapper for the same class replaces the first in the table, but both stay
			// in the list, so the name lookup still finds the first.
			m_Wrappers[wrapper.ServiceType] = wrapper;
			m_List.Add(wrapper);
		}

		internal IEnumerable<ServiceWrapper> Wrappers
		{
			get { return m_List; }
		}

		public ServiceWrapper this[Type serviceType]
		{
			// Null for an unregistered class, as Hashtable returns null for a missing key.
			get { return (ServiceWrapper)m_Wrappers[serviceType]; }
		}

		internal ServiceWrapper this[string serviceClassName]
		{
			get { return m_List.FirstOrDefault(w => w.ServiceType.Name == serviceClassName || w.ServiceType.FullName == serviceClassName); }
		}

		public IDictionaryEnumerator GetEnumerator()
		{
			// Follows the hash table's order, not registration order; Wrappers keeps registration
			// order.
			return m_Wrappers.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
