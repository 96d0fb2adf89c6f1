using System;

namespace ELDENIA.ADK.UI.BusinessClasses
{
	/// <summary>
	/// Carries no data; it only signals that a property changed.
	/// </summary>
	public class PropertyChangedArgs : EventArgs
	{
	}
}
