using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;

namespace ELDENIA.ADK.UI
{
	/// <summary>
	/// Finds and loads the manifest resources of an assembly.
	/// </summary>
	public static class ResourceHelper
	{
		private const string ResourcesExtension = ".resources";

		/// <summary>
		/// The base name of the assembly's first string table; null if it has none.
		/// </summary>
		public static string SearchAssemblyResourceFile(Assembly assembly)
		{
			// An empty table name leaves the suffix ".resources", so the shortest string table
			// matches.
			return SearchAssemblyResourceFile(assembly, "");
		}

		/// <summary>
		/// The base name of the assembly's string table whose name ends with the table name (the shortest if several); null if none.
		/// </summary>
		public static string SearchAssemblyResourceFile(Assembly assembly, string tableName)
		{
			string name = FindResourceName(assembly, tableName + ResourcesExtension);
			// Strips the extension: "A.B.Strings.resources" becomes "A.B.Strings", the base name a
			// ResourceManager takes.
			return name == null ? null : name.Substring(0, name.Length - ResourcesExtension.Length);
		}

		/// <summary>
		/// The image of the file embedded in the assembly.
		/// </summary>
		public static Image LoadBitmap(Assembly assembly, string fileName)
		{
			return new Bitmap(GetManifestResourceStream(assembly, fileName));
		}

		/// <summary>
		/// The manifest resource of the name, or else the one whose name ends with it (the shortest); null if none.
		/// </summary>
		public static Stream GetManifestResourceStream(Assembly assembly, string resourceName)
		{
			string name = FindResourceName(assembly, resourceName);
			return name == null ? null : assembly.GetManifestResourceStream(name);
		}

		private static string FindResourceName(Assembly assembly, string suffix)
		{
			string[] names = assembly.GetManifestResourceNames();
			// An exact name wins. Otherwise the fewest dot-separated parts wins, e.g. "X.Icon.bmp"
			// before "X.Sub.Icon.bmp". EndsWith here compares by the current culture.
			return names.Contains(suffix) ? suffix : names.Where(n => n.EndsWith(suffix)).OrderBy(n => n.Split('.').Length).FirstOrDefault();
		}
	}
}
