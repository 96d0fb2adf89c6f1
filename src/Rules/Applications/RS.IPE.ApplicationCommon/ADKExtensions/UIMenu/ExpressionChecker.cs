using System;

namespace ELDENIA.ADK.UI
{
	public abstract class ExpressionChecker
	{
		public bool EvaluateExpression(string expression, bool defaultValue, bool evaluate, bool handleExceptions) { throw new NotImplementedException("area E"); }
		protected virtual object EvaluateStateValue(string name, bool evaluate) { throw new NotImplementedException("area E"); }
		protected virtual object EvaluateServiceValue(string name, bool evaluate) { throw new NotImplementedException("area E"); }
		protected virtual object EvaluateCommandValue(string name, bool evaluate) { throw new NotImplementedException("area E"); }
		protected virtual object EvaluateToolWindowValue(string name, bool evaluate) { throw new NotImplementedException("area E"); }
		protected virtual object EvaluateManagementValue(string name, bool evaluate) { throw new NotImplementedException("area E"); }
		protected virtual object EvaluateResourceValue(string name, bool evaluate) { throw new NotImplementedException("area E"); }
		public static string[] StatesList(string expression) { throw new NotImplementedException("area E"); }
	}
}
