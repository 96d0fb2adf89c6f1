using System.Collections;

namespace ELDENIA.ADK.UI.Navigation
{
	/// <summary>
	/// Orders navigation services by priority, the preferred first.
	/// </summary>
	public class NavigationServicePriorityComparer : IComparer
	{
		public int Compare(object x, object y)
		{
			// Compares the enum values, so Preferred (0) precedes Tool and Low.
			return ((INavigationService)x).Priority.CompareTo(((INavigationService)y).Priority);
		}
	}
}
