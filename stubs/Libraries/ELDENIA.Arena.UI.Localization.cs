// Stand-in for an outside library that cannot be had here (see README).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;

namespace ELDENIA.Arena.UI.Localization
{
	public static class Resources
	{
		public static string DocumentDataAccessPort_Converting { get { throw new NotImplementedException("area H"); } }
	}
}
