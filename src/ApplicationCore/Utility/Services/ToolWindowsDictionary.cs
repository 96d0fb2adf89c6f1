using System;
using System.Collections;
using ELDENIA.ADK.UI.ToolWindows;

namespace ELDENIA.ADK.UI.Services
{
	public class ToolWindowItem
	{
		public ToolWindow Tool { get { throw new NotImplementedException("area F"); } }
		public string Package { get { throw new NotImplementedException("area F"); } }
	}

	public class ToolWindowsDictionary : IEnumerable
	{
		public ToolWindowsDictionary() { }
		public event Change Added;
		public event Change Removed;
		public event Clear Cleared;
		public ToolWindow this[string id] { get { throw new NotImplementedException("area F"); } }
		public ToolWindow this[Type toolType] { get { throw new NotImplementedException("area F"); } }
		public int Count { get { throw new NotImplementedException("area F"); } }
		public bool Contains(string id) { throw new NotImplementedException("area F"); }
		public bool Contains(ToolWindow tool) { throw new NotImplementedException("area F"); }
		public ToolWindowItem GetItem(string id, bool throwIfMissing) { throw new NotImplementedException("area F"); }
		public void Add(ToolWindow tool, string packageId) { throw new NotImplementedException("area F"); }
		public void Remove(ToolWindow tool) { throw new NotImplementedException("area F"); }
		public void CopyTo(ToolWindowItem[] array, int index) { throw new NotImplementedException("area F"); }
		public IEnumerator GetEnumerator() { throw new NotImplementedException("area F"); }
	}
}
