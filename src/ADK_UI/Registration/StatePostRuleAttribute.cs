using System;

namespace ELDENIA.ADK.UI.Registration
{
	public class StatePostRuleAttribute : Attribute
	{
		public StatePostRuleAttribute(string stateName, int priority) { }
	}
}
