/*
 * Builds random identifier strings from digits, letters and underscore, never starting with a
 * digit; the subclass keeps every name it has returned and redraws until a new one appears, so
 * names are unique per instance only.
 */
using System;
using System.Collections;
using System.Reflection.Emit;

namespace ELDENIA.ADK.UI
{
	//
	// CLASS: NameGenerator
	//
	public class NameGenerator
	{
		// Private vatiables
		private Random m_rnd = new Random();
		private string m_excludedchars = ":;<=>?@[\\]^`";

        // Constructor
		public NameGenerator()
		{
		}

		private char GenerateChar (string exclusionSet)
		{
			char nVal = (char)0;
            // A zero start value forces at least one draw. Next's upper bound is exclusive, hence
            // the +1 to reach 'z'. The excluded punctuation leaves only digits, letters and '_'.
            while (nVal == 0 || exclusionSet.IndexOf(nVal) != -1)
			{
				nVal = (char)m_rnd.Next((int)'0', (int)'z' + 1);
			}
			return nVal;
		}


		public string GenerateString(int length)
		{
			string name = null;
            // A length of zero or less still yields this single first character.
            name += GenerateChar(m_excludedchars + @"0123456789");

            for (int i = 1; i < length; i++)
			{
				name += GenerateChar(m_excludedchars);
			}

			return name;
		}
	}


	//
	//  CLASS: NameGeneratorNamespace.
	//
	public class NameGeneratorNamespace:NameGenerator
	{
		// Private variables
		private ArrayList m_generatedNames;

		// Constructor
        public NameGeneratorNamespace()
		{
			m_generatedNames = new ArrayList();
		}

		// This will generate name that is unique within the generated names cache
		public string GenerateUniqueName(int length)
		{
		    string name = null;
			// Contains is a linear scan of every earlier name.
			while(name == null || m_generatedNames.Contains(name))
			{
				name = this.GenerateString(length);
			}

			m_generatedNames.Add(name);
			return name;
		}
	}
}
