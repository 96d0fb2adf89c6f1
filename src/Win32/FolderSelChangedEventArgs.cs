using System;

namespace ELDENIA.ADK.UI.Win32
{
#pragma warning disable CA1062 // Validate arguments of public methods
#pragma warning disable CA1063 // Implement IDisposable correctly
#pragma warning disable CA1307 // Specify StringComparison
#pragma warning disable CA2100 // Review SQL queries for security vulnerabilities
#pragma warning disable CA2119 // Seal methods that satisfy private interfaces
	/// <summary>
	/// Owns the pidl. Dispose frees it, so CurSelFolderPidl must not be used afterwards.
	/// </summary>
	public class FolderSelChangedEventArgs : EventArgs, IDisposable
	{
		private System.IntPtr pidlNewSelect;

		public FolderSelChangedEventArgs(System.IntPtr pidlNewSelect)
		{
			this.pidlNewSelect = pidlNewSelect;
		}

		/// <summary> Gets currently selected folder's pidl </summary>
		public System.IntPtr CurSelFolderPidl
		{
			get
			{
				return pidlNewSelect;
			}
		}

		/// <summary> Gets currently selected folder's path </summary>
		public string CurSelFolderPath
		{
			get
			{
				// Path is read from a fixed 260-character buffer filled by the shell call.
				System.Text.StringBuilder path = new System.Text.StringBuilder(260);
				ComCtrlsNet.SH32.SHGetPathFromIDList(pidlNewSelect, path);
				return path.ToString();
			}
		}

		/// <summary> Releases unmanaged objects referenced by this instance </summary>
		public void Dispose()
		{
			// The pointer is not cleared after freeing, so Dispose must be called only once.
			ComCtrlsNet.SH32.SHMemFree(pidlNewSelect);
		}
	}
}
