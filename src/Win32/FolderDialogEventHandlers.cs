namespace ELDENIA.ADK.UI.Win32 
{
	using System;
	using System.Windows.Forms;

	/// <summary> <para>Delegate for OnValidateFailed event</para></summary>
	public delegate void ValidateFailedEventHandler(object sender, ValidateFailedEventArgs args);
	/// <summary> <para>Delegate for OnFolderSelChanged event</para></summary>
	public delegate void FolderSelChangedEventHandler(object sender, FolderSelChangedEventArgs e);
}
