using System;
using System.Windows.Forms;

namespace ELDENIA.ADK.UI.Services
{
	public class PackageLayout
	{
		public PackageLayout() { }
		public static PackageLayout Deserialize(string xml) { throw new NotImplementedException("area G"); }
		public string Serialize() { throw new NotImplementedException("area G"); }
		public FormWindowState MDIChildWindowsState { get; set; }
	}
}
