using System;

namespace ELDENIA.ADK.UI.Navigation
{
	public class NavigationAttribute
	{
		public string Value { get; set; }
	}

	public class NavigationAttributeCollection
	{
		public NavigationAttribute this[NavigationAttributeType type] { get { throw new NotImplementedException("area F"); } }
	}

	public class NavigationInfo
	{
		public NavigationInfo(string objectId, NavigationFailureRule failureRule) { }
		public NavigationPathSegment NavigationPath { get { throw new NotImplementedException("area F"); } }
		public bool IsRelativeNavigationPath { get { throw new NotImplementedException("area F"); } }
		public NavigationFailureRule NavigationFailureRule { get; set; }
		public string NavigationPathBookmark { get; set; }
		public void MoveToFirstSegment() { throw new NotImplementedException("area F"); }
		public bool MoveToNextSegment() { throw new NotImplementedException("area F"); }
	}

	public class NavigationPathSegment
	{
		public string NavigationServiceID { get { throw new NotImplementedException("area F"); } }
		public string ControlID { get { throw new NotImplementedException("area F"); } }
		public string DataObjectID { get { throw new NotImplementedException("area F"); } }
		public NavigationPathSegment NextSegment { get { throw new NotImplementedException("area F"); } }
		public NavigationPathSegment PreviousSegment { get { throw new NotImplementedException("area F"); } }
		public NavigationAttributeCollection NavigationAttributes { get { throw new NotImplementedException("area F"); } }
	}
}
