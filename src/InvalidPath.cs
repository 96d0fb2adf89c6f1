using System;
using System.Collections;
using System.IO;

namespace ELDENIA.ADK.UI
{
	/// <summary>
	/// Provides a pathname validity check against a system defined and 
	/// extended set of invalid path characters
	/// </summary>
	public class InvalidPath
	{
		private static char[] m_invalidChars;

		static InvalidPath()
		{
			ArrayList chars = new ArrayList();
			chars.AddRange(Path.GetInvalidPathChars());
			// Path.GetInvalidPathChars does not include the wildcards, so they are added here.
			chars.AddRange(new char[] {'?', '*'});
			// Where the native separator differs, '/' is refused as well.
			if (Path.DirectorySeparatorChar != '/')
				chars.Add('/');
			m_invalidChars = (char[])chars.ToArray(typeof(char));
		}

		/// <summary>
		/// Checks if the path contains any invalid path characters
		/// </summary>
		/// <param name="path">The path to check.</param>
		/// <returns>True if any invalid characters are present, otherwise false.</returns>
		public static bool Check(string path)
		{
			// A null path counts as valid.
			if((path != null) && (path.IndexOfAny(m_invalidChars) != -1))
			{
				return true;
			}
			return false;
		}
	}
}
