using System;
using System.Collections;
using System.Collections.Generic;

namespace ELDENIA.ADK
{
	public class CRegistryNodeList : IEnumerable<ELDENIA.ADK.CRegistryNode>
	{
		public IEnumerator<CRegistryNode> GetEnumerator() { throw new NotImplementedException("area B"); }
		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
	}
}
