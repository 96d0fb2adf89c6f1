using System.Windows.Forms;

// Core project
using ELDENIA.ADK.UI.Services;
using ELDENIA.ADK.UI.States;
using ELDENIA.ADK.UI.Commands;

namespace ELDENIA.ADK.UI
{
	/// <summary>
	/// Summary description for TextExpressionHelper.
	/// </summary>
	public class TextExpressionHelper : TextExpressionChecker
	{
		public TextExpressionHelper()
		{
		}

		/// <summary>
		/// Evaluates with errors handled, so a failing expression yields an empty array.
		/// </summary>
		public static string[] Evaluate(string expression)
		{
			return Evaluate(expression, true, true);
		}

		public static string[] Evaluate(string expression, bool evaluate, 
			bool handleExceptions)
		{
			// Each call uses a new helper, so each one creates its own ExpressionHelper on first
			// use.
			return new TextExpressionHelper().EvaluateText(expression, 
				evaluate, handleExceptions);
		}

		public override ExpressionChecker ExpressionChecker
		{
			get
			{
				// lazy! will set the _expressionEval if it is null
				if(_expressionEval == null)
					_expressionEval = new ExpressionHelper();
				return _expressionEval;
			}
		}
	}
}
