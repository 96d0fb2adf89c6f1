using System.Windows.Forms;
using ELDENIA.ADK.UI.Services;

namespace ELDENIA.ADK.UI.Design
{
	/// <summary>
	/// Debug dialog: the loaded icons with their keys and packages.
	/// </summary>
	public class GraphicsList : Form
	{
		public GraphicsList()
		{
			GraphicsServiceProvider graphics = GraphicsServiceProvider.Instance;
			Text = "Icons";
			ClientSize = new System.Drawing.Size(440, 480);
			ShowInTaskbar = false;
			MinimizeBox = false;
			StartPosition = FormStartPosition.CenterParent;
			// icon.Value selects the image from the service's ImageList, which is set as
			// SmallImageList here.
			ListView list = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, SmallImageList = graphics.ImageList };
			list.Columns.Add("Icon", 280);
			list.Columns.Add("Package", 140);
			// One row per 16x16 icon, showing key and package, in the order of the service's list.
			for (int i = 0; i < graphics.Icons16x16.Count; i++)
			{
				IconItem icon = graphics.Icons16x16[i];
				list.Items.Add(new ListViewItem(new[] { icon.Key, icon.PackageId }, icon.Value));
			}
			Controls.Add(list);
		}
	}
}
