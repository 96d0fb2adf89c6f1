
namespace ELDENIA.ADK.UI.Navigation
{
	public enum NavigationAttributeType
	{
		/// <summary>
		/// Path attribute names are parsed against these member names, case-sensitively.
		/// </summary>
		ObjectID = 0,
	}

	public enum NavigationFailureRule
	{
		ReturnDirectly = 0,
		MoveToParentNavigationServices = 1,
		NavigateToParent = 2,
	}

	public enum NavigationServicePriority
	{
		Preferred = 0,
		Tool = 1,
		Low = 2,
	}
}
