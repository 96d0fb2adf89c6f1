using System;
using System.Collections.Generic;

namespace ELDENIA.ADK.UI
{
	/// <summary>
	/// Evaluates a text expression: a sequence of "(condition->text)" parts; each part whose condition holds
	/// gives its text. A text is a "quoted" or plain literal, or a term with a prefix keyword (resource.Key,
	/// state.X.Y, ...) whose value is taken. A text without parts is itself the only text.
	/// </summary>
	public class TextExpressionChecker
	{
		private const string C_CONDITION_SEPARATOR = "->";

		protected ExpressionChecker _expressionEval;

		/// <summary>
		/// The checker of the conditions and terms.
		/// </summary>
		public virtual ExpressionChecker ExpressionChecker
		{
			get { return _expressionEval; }
		}

		/// <summary>
		/// The texts of the parts whose conditions hold; no texts on an error if handleExceptions.
		/// </summary>
		public string[] EvaluateText(string textExpression, bool evaluate, bool handleExceptions)
		{
			try
			{
				List<string> texts = new List<string>();
				// A part with a null condition is literal text outside any group, and its text is
				// always taken.
				foreach (string[] part in Parts(textExpression))
					if (part[0] == null || ExpressionChecker.EvaluateExpression(part[0], false, evaluate, false))
						texts.Add(ExpressionChecker.IsTerm(part[1]) ? Convert.ToString(ExpressionChecker.EvaluateTerm(part[1], evaluate)) : ExpressionChecker.Unquote(part[1]));
				return texts.ToArray();
			}
			catch (Exception) when (handleExceptions)
			{
				return new string[0];
			}
		}

		/// <summary>
		/// Splits the text at the separators that are outside "quotes"; the parts lose their quotes.
		/// </summary>
		public static string[] Split(string text, char separator)
		{
			List<string> parts = new List<string>();
			bool quoted = false;
			int start = 0;
			// The loop runs to text.Length so the last part is added too. Split("a,\"b,c\"", ',')
			// gives "a" and "b,c", and an empty text gives one empty part.
			for (int i = 0; i <= text.Length; i++)
			{
				if (i < text.Length && text[i] == '"')
					quoted = !quoted;
				else if (i == text.Length || (text[i] == separator && !quoted))
				{
					parts.Add(text.Substring(start, i - start).Replace("\"", ""));
					start = i + 1;
				}
			}
			return parts.ToArray();
		}

		/// <summary>
		/// The names of the states that the conditions and terms of the text expression read.
		/// </summary>
		public static string[] StatesList(string textExpression)
		{
			List<string> states = new List<string>();
			// A null expression reads no states.
			if (textExpression != null)
				foreach (string[] part in Parts(textExpression))
				{
					if (part[0] != null)
						foreach (string state in ExpressionChecker.StatesList(part[0]))
							if (!states.Contains(state))
								states.Add(state);
					if (ExpressionChecker.IsTerm(part[1]))
						ExpressionChecker.AddState(states, part[1]);
				}
			return states.ToArray();
		}

		/// <summary>
		/// The (condition, text) pairs of the expression; the condition is null for the text outside them.
		/// </summary>
		private static List<string[]> Parts(string textExpression)
		{
			List<string[]> parts = new List<string[]>();
			int depth = 0, literalStart = 0, groupStart = 0;
			bool quoted = false;
			for (int i = 0; i < textExpression.Length; i++)
			{
				char c = textExpression[i];
				if (c == '"')
					quoted = !quoted;
				else if (quoted)
					continue;
				else if (c == '(' && depth++ == 0)
					groupStart = i;
				else if (c == ')' && depth > 0 && --depth == 0)
				{
					string inner = textExpression.Substring(groupStart + 1, i - groupStart - 1);
					int separator = SeparatorIndex(inner);
					// A group without a top-level "->" stays part of the surrounding literal,
					// because literalStart does not move.
					if (separator >= 0)
					{
						AddLiteral(parts, textExpression.Substring(literalStart, groupStart - literalStart));
						parts.Add(new string[] { inner.Substring(0, separator), inner.Substring(separator + C_CONDITION_SEPARATOR.Length).Trim() });
						literalStart = i + 1;
					}
				}
			}
			// Text after the last group, including an unclosed '(', becomes the trailing literal.
			AddLiteral(parts, textExpression.Substring(literalStart));
			return parts;
		}

		private static void AddLiteral(List<string[]> parts, string text)
		{
			// Literals that are empty or only whitespace are dropped.
			if (text.Trim() != "")
				parts.Add(new string[] { null, text.Trim() });
		}

		/// <summary>
		/// The index of the first "->" outside parentheses and quotes, or -1.
		/// </summary>
		private static int SeparatorIndex(string text)
		{
			int depth = 0;
			bool quoted = false;
			// Stops one character early because the separator is two characters long.
			for (int i = 0; i < text.Length - 1; i++)
			{
				char c = text[i];
				if (c == '"')
					quoted = !quoted;
				else if (!quoted && c == '(')
					depth++;
				else if (!quoted && c == ')')
					depth--;
				else if (!quoted && depth == 0 && String.CompareOrdinal(text, i, C_CONDITION_SEPARATOR, 0, C_CONDITION_SEPARATOR.Length) == 0)
					return i;
			}
			return -1;
		}
	}
}
