
namespace ELDENIA.ADK.UI.Navigation
{
	public interface INavigationService
	{
		string ID { get; }
		INavigationService ParentService { get; }
		/// <summary>
		/// Lower values sort first in NavigationServicePriorityComparer.
		/// </summary>
		NavigationServicePriority Priority { get; }
		bool NavigateObject(NavigationInfo navigationInfo);
		NavigationInfo CreateNavigationInfo(object targetObject);
	}
}
