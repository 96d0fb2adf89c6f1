using System;
using ELDENIA.ADK.UI.Constants;

namespace ELDENIA.ADK.UI.Services
{
	public class CHelpServiceProvider
	{
		public static CHelpServiceProvider Instance { get { throw new NotImplementedException("area F"); } }
		public bool OpenContextHelp(string helpTopic) { throw new NotImplementedException("area F"); }
		public bool OpenContextHelpForWindowType(HelpTopicContextType contextType, Type windowType) { throw new NotImplementedException("area F"); }
	}
}
