// Stand-in for the ELDENIA.Winform rich tool tip control.
using System;
using System.Drawing;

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
