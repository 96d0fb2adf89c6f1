// Stand-in for the WindowStyles docking manager, built on plain Windows Forms.
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace WindowStyles
{
	public class DockingManager
	{
		public DockingManager() { }
		public WindowArea AddArea(string areaId, string caption, Bitmap icon, Control content) { throw new NotImplementedException("area F"); }
		public void LoadLayoutFromXmlNode(XmlNode node) { throw new NotImplementedException("area F"); }
		public XmlNode SaveLayoutToXmlNode() { throw new NotImplementedException("area F"); }
		public Form ParentForm { get; set; }
		public Control FrontControl { get; set; }
		public Control BackControl { get; set; }
		public WindowAreaCollection AllAreas { get { throw new NotImplementedException("area F"); } }
	}

	public class TabArea
	{
		public WindowArea SelectedArea { get { throw new NotImplementedException("area F"); } }
	}

	public class WindowArea
	{
		public void ActivateArea() { throw new NotImplementedException("area F"); }
		public void ShowArea() { throw new NotImplementedException("area F"); }
		public void HideArea() { throw new NotImplementedException("area F"); }
		public string AreaId { get { throw new NotImplementedException("area F"); } }
		public string AreaCaption { get; set; }
		public string AreaName { get; set; }
		public TabArea ParentTabArea { get { throw new NotImplementedException("area F"); } }
		public WindowBoard ParentBoard { get { throw new NotImplementedException("area F"); } }
		public event EventHandler AreaClosed;
		public event EventHandler AreaShown;
		public event EventHandler ParentBoardChanged;
	}

	public class WindowAreaCollection
	{
		public void Remove(WindowArea area) { throw new NotImplementedException("area F"); }
		public void Clear() { throw new NotImplementedException("area F"); }
		public WindowArea this[string areaId] { get { throw new NotImplementedException("area F"); } }
	}

	public class WindowBoard
	{
		public Form ParentForm { get { throw new NotImplementedException("area F"); } }
	}
}
