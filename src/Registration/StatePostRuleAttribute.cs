using System;

namespace ELDENIA.ADK.UI.Registration
{
	/// <summary>
	/// Marks a nested StateRuleBase class of a service as a rule applied to the named state after the state is published.
	/// </summary>
	public class StatePostRuleAttribute : Attribute
	{
		/// <summary>
		/// Without AttributeUsage it may go on any target, but only once per target.
		/// </summary>
		public StatePostRuleAttribute(string stateName, int priority)
		{
			StateName = stateName;
			Priority = priority;
		}

		public string StateName { get; private set; }

		public int Priority { get; private set; }
	}
}
