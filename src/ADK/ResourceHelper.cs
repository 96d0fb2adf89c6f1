using System;
using System.Drawing;
using System.IO;
using System.Reflection;

namespace ELDENIA.ADK.UI
{
	public static class ResourceHelper
	{
		public static string SearchAssemblyResourceFile(Assembly assembly) { throw new NotImplementedException("area B"); }
		public static string SearchAssemblyResourceFile(Assembly assembly, string tableName) { throw new NotImplementedException("area B"); }
		public static Image LoadBitmap(Assembly assembly, string fileName) { throw new NotImplementedException("area B"); }
		public static Stream GetManifestResourceStream(Assembly assembly, string resourceName) { throw new NotImplementedException("area B"); }
	}
}
