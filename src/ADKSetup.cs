using System;
using System.IO;

namespace ELDENIA
{
	/// <summary>
	/// Where the application keeps its per-user data (log, local settings, workspaces).
	/// </summary>
	public static class ADKSetup
	{
		public static string ApplicationDataFolder
		{
			get
			{
				// Reading this property creates the folder when it is missing, so callers can
				// write into it at once.
				string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "ELDENIA.ADK.UI");
				Directory.CreateDirectory(folder);
				return folder;
			}
		}
	}
}
