using System;

namespace ELDENIA.ADK.UI.Registration
{
	public class StateRuleAttribute : Attribute
	{
		public StateRuleAttribute(string stateName, int priority) { }
	}
}
