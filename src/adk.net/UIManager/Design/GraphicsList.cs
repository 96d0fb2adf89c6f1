using System.Windows.Forms;

namespace ELDENIA.ADK.UI.Design
{
	public class GraphicsList : Form
	{
		public GraphicsList() { }
	}
}
