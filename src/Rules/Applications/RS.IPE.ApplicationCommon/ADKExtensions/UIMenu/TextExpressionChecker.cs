using System;

namespace ELDENIA.ADK.UI
{
	public class TextExpressionChecker
	{
		protected ExpressionChecker _expressionEval;
		public virtual ExpressionChecker ExpressionChecker { get { throw new NotImplementedException("area E"); } }
		public string[] EvaluateText(string textExpression, bool evaluate, bool handleExceptions) { throw new NotImplementedException("area E"); }
		public static string[] Split(string text, char separator) { throw new NotImplementedException("area E"); }
		public static string[] StatesList(string textExpression) { throw new NotImplementedException("area E"); }
	}
}
