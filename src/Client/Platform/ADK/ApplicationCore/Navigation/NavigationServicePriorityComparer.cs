using System;
using System.Collections;

namespace ELDENIA.ADK.UI.Navigation
{
	public class NavigationServicePriorityComparer : IComparer
	{
		public int Compare(object x, object y) { throw new NotImplementedException("area F"); }
	}
}
