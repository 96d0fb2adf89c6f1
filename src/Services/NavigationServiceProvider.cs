using System;
using System.Collections;
using ELDENIA.ADK.UI.Navigation;
using ELDENIA.ADK.UI.Registration;
using ELDENIA.DataStore.Engine;
using IMember = ELDENIA.DataStore.Engine.IMember;

namespace ELDENIA.ADK.UI.Services
{
	[ServiceProvider(ServiceStartup.Default, new string[] { "CRegistryServiceProvider", "ResourcesServiceProvider"})]
	public class NavigationServiceProvider : System.IDisposable, INavigationService
	{
		#region Fields
		//access to services
		private CServiceManager m_Manager;
		#endregion

		#region Constructor, Disposal
		public NavigationServiceProvider()
		{
			m_Manager = CServiceManager.Instance;
		}

		public void Dispose()
		{
		}
		#endregion

		#region INavigationService implementation
		public string ID
		{
			get
			{
				// We want a constant identify to match our service name
				return this.GetType().Name;
			}
		}

		public INavigationService ParentService
		{
			get	{	return null;	}
		}

		public NavigationServicePriority Priority
		{
			get	{return NavigationServicePriority.Preferred;	}
		}

		// Handled here when the path names this service and has no further segment. Otherwise it
		// goes to the service whose ID matches. Failing that, every other navigation service is
		// tried in priority order, moving up to parent objects when the failure rule asks for it.
		public bool NavigateObject(NavigationInfo navigationInfo)
		{
			bool result = false;

			// Rewinds so the checks start from the first segment whatever earlier navigation left
			// behind.
			navigationInfo.MoveToFirstSegment();

			// See if our service id match, and there are no more navigation segments.
			if ((string.Compare(navigationInfo.NavigationPath.NavigationServiceID, ID, true) == 0) &&
				!navigationInfo.MoveToNextSegment())
			{
				result = true;
			}

			// Let proper services to navigate the object
			bool serviceIDMatch = false;
			if (!result && (navigationInfo.NavigationPath.NavigationServiceID != null))
			{
				foreach (object obj in m_Manager.Services)
				{
					// IDs compare ignoring case; the first match is the only one asked, whether or
					// not it succeeds.
					if ((obj is INavigationService) &&
						(string.Compare(((INavigationService)obj).ID, 
								navigationInfo.NavigationPath.NavigationServiceID, true) == 0))
					{
						serviceIDMatch = true;
						result = ((INavigationService)obj).NavigateObject(navigationInfo);
						break;
					}
				}
			}

			// If it was not successfully navigated, fall back on the legacy model
			if (!result && (
				(navigationInfo.NavigationPath.NavigationServiceID == null) ||	// This should not be happening
				(!serviceIDMatch && navigationInfo.IsRelativeNavigationPath)))	// Bad service ID
			{
				ArrayList serviceList = new ArrayList();

				foreach (object obj in m_Manager.Services)
				{
					if (obj is INavigationService &&
						((INavigationService)obj).ID != ID)
					{
						serviceList.Add(obj);
					}
				}

				if (serviceList.Count > 0)
				{
					// sort the list in proper priority
					serviceList.Sort(new NavigationServicePriorityComparer());

					INavigationService[] navigationServices
							= (INavigationService[])serviceList.ToArray(typeof(INavigationService));

					// change the navigation failure rule to "return directly".
					NavigationFailureRule originalNavigationFailureRule
							= navigationInfo.NavigationFailureRule;
					// Services must return directly on failure so the parent fallback below is
					// decided here. The caller's rule is put back afterwards.
					navigationInfo.NavigationFailureRule = NavigationFailureRule.ReturnDirectly;
					result = NavigateObject(navigationInfo, navigationServices);

					// If naviagtion failed, we can move to its parent's navigation services 
					// as the final stage if navigation failure rule is to return parent
					// navigation services
					if (navigationInfo.NavigationPath.DataObjectID != null)
					{
						NavigationAttribute objectIdAttribute = navigationInfo.NavigationPath.NavigationAttributes[NavigationAttributeType.ObjectID];
						string objectId = objectIdAttribute.Value;
						bool objectFound = true;
						// Keeps replacing the object ID with a parent's ID while navigation fails
						// and a parent with a non-empty ID is found.
						while (!result && objectFound && 
							originalNavigationFailureRule == NavigationFailureRule.MoveToParentNavigationServices)
						{
							IMember parentObject
									= NavigationServiceProvider.GetParentObjectFromChildObjectID(
									navigationInfo.NavigationPath.DataObjectID);
							if ((parentObject != null) &&
								(parentObject.ID != null) &&
								(parentObject.ID != string.Empty))
							{
								navigationInfo.NavigationPath.NavigationAttributes[
										NavigationAttributeType.ObjectID].Value = parentObject.ID;
								result = NavigateObject(navigationInfo, navigationServices);
							}
							else
							{
								objectFound = false;
							}
						}
						// Puts back the original object ID, so the caller's NavigationInfo is not
						// left pointing at a parent.
						objectIdAttribute.Value = objectId;
					}
					navigationInfo.NavigationFailureRule = originalNavigationFailureRule;
				}
			}

			return result;
		}

		/// <summary>
		/// Create a INavigationInfo object containing a target object information
		/// </summary>
		/// <returns>INavigationInfo object</returns>
		public NavigationInfo CreateNavigationInfo(object targetObject)
		{
			if (targetObject is IMember)
				return CreateNavigationInfo((IMember)targetObject);
			// Anything that is not an IMember gets no navigation info.
			return null;
		}

		#endregion

		#region Utility Methods
		public static NavigationServiceProvider Instance
		{
			get
			{
				try
				{
					// Errors from the service manager are reported and yield null. A registered
					// object of another type also yields null.
					return CServiceManager.Instance.Services[typeof(NavigationServiceProvider)] as NavigationServiceProvider;
				}				
				catch (Exception ex)
				{
					CReports.ReportError(ex);
					return null;
				}
			}
		}

		/// <summary>
		/// Create a INavigationInfo object containing a target object information
		/// </summary>
		/// <returns>INavigationInfo object</returns>
		public static NavigationInfo CreateNavigationInfo(IMember dataObject)
		{
			// New navigation info always asks for the parent fallback when navigation fails.
			return new NavigationInfo(dataObject.ID, NavigationFailureRule.MoveToParentNavigationServices);
		}

		public static IMember GetParentObjectFromChildObjectID(string childObjectID)
		{
			IMember parentObject = null;
			CDataAccessServiceProvider dataAccessService = CDataAccessServiceProvider.Instance;

			// Returns null when no document is loaded, the child is not found, its owner is not an
			// IMember, or the lookup throws.
			if (dataAccessService.DocumentPort.IsLoaded)
			{
				try
				{
					parentObject = dataAccessService.DocumentPort.DocumentRoot.GetObjectByID(childObjectID) as IMember;
					if (parentObject != null)
					{
						parentObject = parentObject.Owner as IMember;
					}
				}
				catch
				{
					parentObject = null;
				}
			}
			
			return parentObject;
		}
		#endregion // Utility Methods

		private bool NavigateObject(NavigationInfo navigationInfo, INavigationService[] childrenServices)
		{
			bool result = false;

			// Stops at the first service that succeeds.
			for (int serviceIndex = 0;
				serviceIndex < childrenServices.Length && !result;
				serviceIndex++)
			{
				// The previous navigation escape may cause incorrect bookmark
				string bookmark = navigationInfo.NavigationPathBookmark;

				result = childrenServices[serviceIndex].NavigateObject(navigationInfo);
				if (!result)
				{
					// Reset the bookmark to previous value
					navigationInfo.NavigationPathBookmark = bookmark;
				}
				else
				{
					break;
				}
			}

			return result;
		}
	}
}
