using System;
using System.IO;
using System.Windows.Forms;
using ELDENIA.ADK.UI.Constants;
using ELDENIA.ADK.UI.Registration;

namespace ELDENIA.ADK.UI.Services
{
	/// <summary>
	/// Opens help topics in the help file that the Application package's registry names (help/@file).
	/// </summary>
	[ServiceProvider(ServiceStartup.Default, "CRegistryServiceProvider")]
	public class CHelpServiceProvider
	{
		public static CHelpServiceProvider Instance
		{
			get { return CServiceManager.Instance.Services[typeof(CHelpServiceProvider)] as CHelpServiceProvider; }
		}

		/// <summary>
		/// Shows the topic; false where no help file is named or it cannot be shown.
		/// </summary>
		public bool OpenContextHelp(string helpTopic)
		{
			// The package id is placed into the XPath as it is. A missing help node or an empty
			// file attribute returns false without a report.
			CRegistryNode node = CRegistryServiceProvider.Instance.SelectSingleNode("//package[@id='" + CServiceManager.DefaultPackage + "']/help");
			string file = node == null ? null : node.Attributes["file"];
			if (SH.IsEmpty(file))
				return false;
			try
			{
				// The help file name is resolved against the application base directory, not the
				// current directory. Any failure to show it is reported and turns into false.
				Help.ShowHelp(CServiceManager.Instance.Parent, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, file), helpTopic);
				return true;
			}
			catch (Exception e)
			{
				CReports.ReportError(this, e);
				return false;
			}
		}

		/// <summary>
		/// Shows the topic of a window class: its full name, as an .htm page.
		/// </summary>
		public bool OpenContextHelpForWindowType(HelpTopicContextType contextType, Type windowType)
		{
			// The topic is the full class name plus ".htm", e.g. "A.B.MainWindow" gives
			// "A.B.MainWindow.htm".
			return OpenContextHelp(windowType.FullName + ".htm");
		}
	}
}
