using System;
using System.Collections.Generic;
using System.Reflection;
using System.Resources;

namespace ELDENIA.ADK.UI.Editors
{
	/// <summary>
	/// Reads strings from the string tables of assemblies.
	/// </summary>
	public static class ResourceReader
	{
		private static readonly Dictionary<string, ResourceManager> s_Tables = new Dictionary<string, ResourceManager>();

		/// <summary>
		/// The string of the key in the table; the key itself if the table has no such string.
		/// </summary>
		public static string GetResourceString(string resourceBaseName, Assembly assembly, string key)
		{
			ResourceManager table;
			if (!s_Tables.TryGetValue(assembly.FullName + "/" + resourceBaseName, out table))
				s_Tables.Add(assembly.FullName + "/" + resourceBaseName, table = new ResourceManager(resourceBaseName, assembly));
			return table.GetString(key) ?? key;
		}
	}
}
