namespace ELDENIA.ADK.UI
{
	using System;

	/// <summary>
	/// Window position information as passed with window position messages.
	/// </summary>
	public struct WINDOWPOS
	{
		/// <summary>
		/// Field order and sizes follow the native WINDOWPOS layout; keep them unchanged for
		/// marshaling.
		/// </summary>
		public IntPtr hwnd;
		public IntPtr hwndInsertAfter;
		public int x;
		public int y;
		public int cx;
		public int cy;
		public uint flags;
	}
}
