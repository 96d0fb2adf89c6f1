using System;
using System.Collections.Generic;

namespace ELDENIA.ADK.UI
{
	/// <summary>
	/// Parses and evaluates a condition: terms joined by !, &amp;&amp;, || and parentheses, the literals true and false,
	/// and EqualStr(a, b) over terms or "quoted" strings. A term names a value by its prefix: STATE., SERVICE.,
	/// COMMANDS., TOOLWINDOW., MANAGEMENT. or RESOURCE. (any case); a term without a prefix is a state.
	/// </summary>
	public abstract class ExpressionChecker
	{
		private const string C_KEYWORD_COMMANDS = "COMMANDS";
		private const string C_FUNCTION_EQUALSTR = "EQUALSTR";
		private static readonly string[] Operators = { "(", ")", "!", ",", "&&", "||" };

		#region Evaluation

		/// <summary>
		/// One instance keeps its parse state in these fields, so it must not run two evaluations
		/// at once. ExpressionHelper.Evaluate creates a new instance for each call.
		/// </summary>
		private List<string> m_tokens;
		private int m_position;
		private bool m_evaluate;

		/// <summary>
		/// The value of the expression; defaultValue for an empty one, or on an error if handleExceptions.
		/// With evaluate false every term is true.
		/// </summary>
		public bool EvaluateExpression(string expression, bool defaultValue, bool evaluate, bool handleExceptions)
		{
			if (expression == null || expression.Trim() == "")
				return defaultValue;
			try
			{
				m_tokens = Tokenize(expression);
				m_position = 0;
				m_evaluate = evaluate;
				// ParseOr only builds a tree of closures. No term is read until condition() runs,
				// so a syntax error throws before any provider is called.
				Func<bool> condition = ParseOr();
				// Leftover tokens are an error. For example, "a b" stops after a.
				if (m_position < m_tokens.Count)
					throw new FormatException(String.Format("Unexpected '{0}' in expression '{1}'", m_tokens[m_position], expression));
				return condition();
			}
			catch (Exception)
			{
				if (!handleExceptions)
					throw;
				return defaultValue;
			}
		}

		protected abstract object EvaluateStateValue(string name, bool evaluate);
		protected abstract object EvaluateServiceValue(string name, bool evaluate);
		protected abstract object EvaluateCommandValue(string name, bool evaluate);
		protected abstract object EvaluateToolWindowValue(string name, bool evaluate);
		protected abstract object EvaluateManagementValue(string name, bool evaluate);
		protected abstract object EvaluateResourceValue(string name, bool evaluate);

		/// <summary>
		/// The value of one term, by its prefix.
		/// </summary>
		internal object EvaluateTerm(string term, bool evaluate)
		{
			switch (Prefix(term))
			{
				case MenuGlobals.C_KEYWORD_SERVICE:
					return EvaluateServiceValue(term, evaluate);
				case C_KEYWORD_COMMANDS:
					return EvaluateCommandValue(term, evaluate);
				case MenuGlobals.C_KEYWORD_TOOLWINDOW:
					return EvaluateToolWindowValue(term, evaluate);
				case MenuGlobals.C_KEYWORD_MANAGEMENT:
					return EvaluateManagementValue(term, evaluate);
				case MenuGlobals.C_KEYWORD_RESOURCE:
					return EvaluateResourceValue(term, evaluate);
				default:
					return EvaluateStateValue(term, evaluate);
			}
		}

		/// <summary>
		/// || binds loosest, then &amp;&amp;, then ! and parentheses, all left to right. The right
		/// side runs only when the left does not decide, so "false &amp;&amp; STATE.X" never reads
		/// X.
		/// </summary>
		private Func<bool> ParseOr()
		{
			Func<bool> left = ParseAnd();
			while (Accept("||"))
			{
				Func<bool> first = left, second = ParseAnd();
				left = () => first() || second();
			}
			return left;
		}

		private Func<bool> ParseAnd()
		{
			Func<bool> left = ParseUnary();
			while (Accept("&&"))
			{
				Func<bool> first = left, second = ParseUnary();
				left = () => first() && second();
			}
			return left;
		}

		private Func<bool> ParseUnary()
		{
			if (Accept("!"))
			{
				Func<bool> operand = ParseUnary();
				return () => !operand();
			}
			if (Accept("("))
			{
				Func<bool> inner = ParseOr();
				Expect(")");
				return inner;
			}
			string token = Next();
			if (Accept("("))
			{
				if (token.ToUpperInvariant() != C_FUNCTION_EQUALSTR)
					throw new FormatException("Unknown function " + token);
				Func<string> first = ParseString();
				Expect(",");
				Func<string> second = ParseString();
				Expect(")");
				// With evaluate false, EqualStr is true without reading either argument.
				return () => !m_evaluate || first() == second();
			}
			return () => ToBool(ValueOf(token));
		}

		private Func<string> ParseString()
		{
			string token = Next();
			if (token.StartsWith("\""))
				return () => Unquote(token);
			// A value that converts to null compares as an empty string.
			return () => Convert.ToString(ValueOf(token)) ?? "";
		}

		private object ValueOf(string token)
		{
			bool literal;
			if (Boolean.TryParse(token, out literal))
				return literal;
			return EvaluateTerm(token, m_evaluate);
		}

		/// <summary>
		/// A bool is kept as is, and a "true"/"false" string is parsed. Any other non-null value is
		/// true, so a missing resource, which comes back as "", tests true.
		/// </summary>
		private static bool ToBool(object value)
		{
			if (value is bool)
				return (bool)value;
			bool result;
			if (value is string && Boolean.TryParse((string)value, out result))
				return result;
			return value != null;
		}

		private bool Accept(string token)
		{
			if (m_position < m_tokens.Count && m_tokens[m_position] == token)
			{
				m_position++;
				return true;
			}
			return false;
		}

		private void Expect(string token)
		{
			if (!Accept(token))
				throw new FormatException(String.Format("'{0}' expected", token));
		}

		private string Next()
		{
			// Operators are refused here, so "a && && b" and "()" fail with "Term expected".
			if (m_position >= m_tokens.Count || Array.IndexOf(Operators, m_tokens[m_position]) >= 0)
				throw new FormatException("Term expected");
			return m_tokens[m_position++];
		}

		#endregion

		#region Tokens and states

		/// <summary>
		/// The names of the states that the expression reads.
		/// </summary>
		public static string[] StatesList(string expression)
		{
			// This only tokenizes and does not parse, so a malformed expression still lists its
			// names. An unterminated string throws.
			List<string> states = new List<string>();
			if (expression != null)
				foreach (string token in Tokenize(expression))
					AddState(states, token);
			return states.ToArray();
		}

		/// <summary>
		/// Adds the state that the token reads, if it is a state term.
		/// </summary>
		internal static void AddState(List<string> states, string token)
		{
			bool literal;
			if (Array.IndexOf(Operators, token) >= 0 || token.StartsWith("\"") || token.ToUpperInvariant() == C_FUNCTION_EQUALSTR || Boolean.TryParse(token, out literal))
				return;
			string prefix = Prefix(token);
			if (prefix != null && prefix != MenuGlobals.C_KEYWORD_STATE)
				return;
			string[] parts = token.Split('.');
			// Both "STATE.Doc.IsDirty" and "Doc.IsDirty" yield "Doc". Each name is listed once, in
			// order of first use.
			string state = prefix == null ? parts[0] : (parts.Length > 1 ? parts[1] : "");
			if (state != "" && !states.Contains(state))
				states.Add(state);
		}

		/// <summary>
		/// The upper-case prefix keyword of a term, or null.
		/// </summary>
		private static string Prefix(string term)
		{
			int dot = term.IndexOf('.');
			// A leading dot gives no prefix. An unknown prefix also gives null, so the term is
			// read as a state.
			string prefix = dot > 0 ? term.Substring(0, dot).ToUpperInvariant() : null;
			switch (prefix)
			{
				case MenuGlobals.C_KEYWORD_STATE:
				case MenuGlobals.C_KEYWORD_SERVICE:
				case C_KEYWORD_COMMANDS:
				case MenuGlobals.C_KEYWORD_TOOLWINDOW:
				case MenuGlobals.C_KEYWORD_MANAGEMENT:
				case MenuGlobals.C_KEYWORD_RESOURCE:
					return prefix;
			}
			return null;
		}

		/// <summary>
		/// Whether the text is a term with a prefix keyword.
		/// </summary>
		internal static bool IsTerm(string text)
		{
			return Prefix(text) != null;
		}

		internal static string Unquote(string text)
		{
			return text.Length >= 2 && text.StartsWith("\"") && text.EndsWith("\"") ? text.Substring(1, text.Length - 2) : text;
		}

		/// <summary>
		/// Splits into (, ), !, &amp;&amp;, ||, commas, "quoted strings" and terms.
		/// </summary>
		private static List<string> Tokenize(string expression)
		{
			List<string> tokens = new List<string>();
			int i = 0;
			while (i < expression.Length)
			{
				char c = expression[i];
				int start = i;
				if (Char.IsWhiteSpace(c))
				{
					i++;
					continue;
				}
				// A single & or | matches no branch. The term loop then stops at once, so "a & b"
				// throws.
				if ((c == '&' || c == '|') && i + 1 < expression.Length && expression[i + 1] == c)
					i += 2;
				else if ("()!,".IndexOf(c) >= 0)
					i++;
				else if (c == '"')
				{
					// The token keeps both quotes. There is no escape, so a string cannot hold a
					// quote.
					i = expression.IndexOf('"', i + 1);
					if (i < 0)
						throw new FormatException("Unterminated string in expression " + expression);
					i++;
				}
				else
				{
					// Dots stay inside a term, so "STATE.Doc.Name" is one token.
					while (i < expression.Length && !Char.IsWhiteSpace(expression[i]) && "()!,&|\"".IndexOf(expression[i]) < 0)
						i++;
					if (i == start)
						throw new FormatException(String.Format("Unexpected '{0}' in expression {1}", c, expression));
				}
				tokens.Add(expression.Substring(start, i - start));
			}
			return tokens;
		}

		#endregion
	}
}
