using System;

namespace ELDENIA.ADK
{
	public class CRegistryNode
	{
		public CRegistryNode ParentNode { get { throw new NotImplementedException("area B"); } }
		public string Name { get { throw new NotImplementedException("area B"); } }
		public CRegistryNodeAttributes Attributes { get { throw new NotImplementedException("area B"); } }
		public CRegistryNodeList SelectNodes(string xpath) { throw new NotImplementedException("area B"); }
		public string[] GetChildrenListValues(string childName) { throw new NotImplementedException("area B"); }
	}

	public class CRegistryNodeAttributes
	{
		public string this[string name] { get { throw new NotImplementedException("area B"); } }
	}
}
