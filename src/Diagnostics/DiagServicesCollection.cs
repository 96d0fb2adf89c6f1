using System;
using System.Collections;

namespace ELDENIA.ADK.UI.Diagnostics
{
	/// <summary>
	/// Collection of IDiagnosticService references.
	/// </summary>
	public class DiagServicesCollection : IEnumerable
	{
		#region Instance Variables
		/// <summary>
		/// holds the list of IDiagnosticService references.
		/// </summary>
		protected ArrayList m_list;
		#endregion

		public DiagServicesCollection()
		{
			m_list = new ArrayList();
		}

		#region IEnumerable Members

		public IEnumerator GetEnumerator()
		{
			return m_list.GetEnumerator();

		}
		#endregion

		#region Class Properties
		/// <summary>
		/// Returns the IDiagnosticService item at the index specified.
		/// </summary>
		public IDiagnosticService this[int index]
		{
			get
			{
				// Throws ArgumentOutOfRangeException for an index outside 0 to Count - 1.
				return m_list[index] as IDiagnosticService;
			}
		}

		/// <summary>
		/// Returns the single IDiagnosticService item of the specified service type.
		/// </summary>
		public IDiagnosticService this[Type serviceType]
		{
			get
			{
				return GetServiceByType(serviceType);
			}
		}

		/// <summary>
		/// Gets the count of the items in the collection.
		/// </summary>
		public int Count
		{
			get
			{
				return m_list.Count ;
			}
		}

		#endregion
		
		#region Class Methods

		/// <summary>
		/// Gets the index of the specified IDiagnosticService item in the collection. If not found, returns -1.
		/// </summary>
		/// <param name="service">IDiagnosticService reference to look for.</param>
		/// <returns>Index to the IDiagnosticService item in the collection if found; else, -1.</returns>
		public int IndexOf(IDiagnosticService service)
		{
			// Uses Equals and returns the first match.
			return m_list.IndexOf(service);
		}

		/// <summary>
		/// Checks to see if the specified IDiagnosticService item exists in the collection.
		/// </summary>
		/// <param name="service">IDiagnosticService reference to look for.</param>
		/// <returns>True if the specified IDiagnosticService item exists in the collection; else, false.</returns>
		public bool Contains(IDiagnosticService service)
		{
			return m_list.Contains(service);
		}

		/// <summary>
		/// Adds the specified IDiagnosticService item to the collection.
		/// </summary>
		/// <param name="service">IDiagnosticService reference to add to collection.</param>
		/// <returns>Index to the IDiagnosticService item in the collection if added; else, -1.</returns>
		public int Add(IDiagnosticService service)
		{
			// ArrayList.Add returns the new item's index, and duplicates and null are accepted as
			// they are.
			return m_list.Add(service);
		}

		/// <summary>
		/// Adds the specified IDiagnosticService items to the collection.
		/// </summary>
		/// <param name="services">IDiagnosticService references to add to collection.</param>
		public void AddRange(IDiagnosticService[] services)
		{
			// Items are added one by one in array order, so duplicates within the array are kept.
			foreach(IDiagnosticService service in services)
			{
				Add(service);
			}
		}

		/// <summary>
		/// Removes the specified IDiagnosticService item from the collection.
		/// </summary>
		/// <param name="service">IDiagnosticService reference to remove.</param>
		public void Remove(IDiagnosticService service)
		{
			// Only the first equal item is removed, and an absent item is ignored.
			m_list.Remove(service);
		}

		/// <summary>
		/// Clears the collection of IDiagnosticService references.
		/// </summary>
		public void Clear()
		{
			m_list.Clear();
		}

		/// <summary>
		/// Gets the array of IDiagnosticService items for the specified service type.
		/// </summary>
		/// <param name="type">Service type of IDiagnosticService items to get.</param>
		/// <returns>Array of IDiagnosticService items that match the service type specified; empty if none match.</returns>
		public IDiagnosticService[] GetServices(ServiceType type)
		{
			ArrayList l = new ArrayList();

			foreach(IDiagnosticService service in m_list)
			{
				if(service.ServiceType == type)
				{
					l.Add(service);
				}
			}
			// ToArray with an element type yields a real IDiagnosticService array, so the cast
			// holds. With no matches the result is an empty array, not null.
			return (IDiagnosticService[])l.ToArray(typeof(IDiagnosticService));
		}
		
		/// <summary>
		/// Gets the specified IDiagnosticService item by its Type.
		/// </summary>
		/// <param name="serviceType">Type of IDiagnosticService to locate.</param>
		/// <returns>IDiagnosticService item if exists at specified type; else, null.</returns>
		public IDiagnosticService GetServiceByType(Type serviceType)
		{
			foreach(IDiagnosticService service in m_list)
			{
				// Matches on the exact full type name, so a service of a derived type is not
				// returned for its base type. The first match in insertion order wins.
				if(service.GetType().FullName == serviceType.FullName)
				{
					return service;
				}
			}
			return null;
		}
		#endregion
	}
}
