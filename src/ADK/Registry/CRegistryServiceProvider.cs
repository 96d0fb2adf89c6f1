using System;

namespace ELDENIA.ADK.UI
{
	public class CRegistryServiceProvider : Registration.Registry
	{
		public static CRegistryServiceProvider Instance { get { throw new NotImplementedException("area B"); } }
	}
}
