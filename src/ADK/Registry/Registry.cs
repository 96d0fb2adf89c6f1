using System;

namespace ELDENIA.ADK.UI.Registration
{
	public class Registry
	{
		public CRegistryNodeList SelectNodes(string xpath) { throw new NotImplementedException("area B"); }
		public CRegistryNode SelectSingleNode(string xpath) { throw new NotImplementedException("area B"); }
	}
}
