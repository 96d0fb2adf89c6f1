// Stand-in for an outside library that cannot be had here (see README).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;

namespace ELDENIA.Winform
{
	public class RichToolTip : IDisposable
	{
		public RichToolTip(int width) { }
		public void Show(Point screenPosition, string rtf) { throw new NotImplementedException("area K"); }
		public void Close() { throw new NotImplementedException("area K"); }
		public void Dispose() { throw new NotImplementedException("area K"); }
	}
}
