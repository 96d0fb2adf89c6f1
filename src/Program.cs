using System;
using System.Windows.Forms;

namespace ELDENIA.ADK.UI
{
	static class Program
	{
		[STAThread]
		static void Main(string[] args)
		{
		}
	}
}
