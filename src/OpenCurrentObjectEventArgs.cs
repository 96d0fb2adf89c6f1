using System;

namespace ELDENIA.ADK.UI
{
	/// <summary>
	/// Carries no data; raising the event is the whole signal.
	/// </summary>
	public class OpenCurrentObjectEventArgs : EventArgs
	{
	}
}
