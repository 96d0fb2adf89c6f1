using System;
using System.Reflection;

namespace ELDENIA.ADK.UI.Editors
{
	public static class ResourceReader
	{
		public static string GetResourceString(string resourceBaseName, Assembly assembly, string key) { throw new NotImplementedException("area B"); }
	}
}
