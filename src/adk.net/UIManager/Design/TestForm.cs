using System.Windows.Forms;
using ELDENIA.ADK.UI.Services;

namespace ELDENIA.ADK.UI.Design
{
	public class TestForm : Form
	{
		public TestForm(WatchDogServiceProvider watchDog) { }
	}
}
