using System;

namespace ELDENIA.ADK.UI.Registration
{
	public class DebugAttribute : Attribute
	{
	}
}
