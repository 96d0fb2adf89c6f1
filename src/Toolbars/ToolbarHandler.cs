using System.Collections;
using System.Windows.Forms;
using ComCtrlsNet;
using ELDENIA.ADK.UI.Services;

namespace ELDENIA.ADK.UI.Toolbars
{
	/// <summary>
	/// The ToolbarHandler class allows us to control the Rebar for showing the toolbars.
	/// </summary>
	public class ToolbarHandler : System.IDisposable
	{
		protected Form m_parent;
		protected RebarWrapper m_rebar;
		protected ToolbarCollection m_toolbars;

		/// <summary>
		/// ToolBarHandler accepts a form to host the rebar.
		/// </summary>
		public ToolbarHandler(Form parent)
		{
			m_parent = parent;
			//Composes the rebar control and adds it to the parent form's Controls collection.
			InitializeRebar();
			//Initialize the toolbar collection.
			m_toolbars = new ToolbarCollection(m_rebar.Bands);
		}

		/// <summary>
		/// Removes Rebar from the Controls collection.  Disposes and releases references.
		/// </summary>
		void System.IDisposable.Dispose()
		{
			// Detach from the form before disposing. Afterwards the handler is unusable because
			// its references are cleared.
			m_parent.Controls.Remove(m_rebar);
			m_rebar.Dispose();
			m_rebar = null;
			m_parent = null;
		}

		/// <summary>
		/// Returns the rebar for the interface
		/// </summary>
		public RebarWrapper Rebar
		{
			get
			{
				return m_rebar;
			}
		}

		/// <summary>
		/// Returns the Toolbar within the rebar Bands collection.
		/// </summary>
		public ToolbarBase this[System.Type toolbar]
		{
			get
			{
				// Bands are looked up by the type's Name, so each band must be named after its
				// toolbar type and hold a ToolbarBase child.
				return (ToolbarBase)m_rebar.Bands[toolbar.Name].Child;
			}
		}

		/// <summary>
		/// Returns a collection of the toolbars within the rebar
		/// </summary>
		public ToolbarCollection Toolbars
		{
			get
			{
				return m_toolbars;
			}
		}

		/// <summary>
		/// Creates a rebar and positions its at the top of the form.
		/// </summary>
		protected void InitializeRebar()
		{
			m_parent.SuspendLayout();
			m_rebar = new RebarWrapper();
			m_rebar.Dock = DockStyle.Top;
			m_rebar.BandBorders = false;
			
			m_parent.Controls.Add(m_rebar);
			// Moving the rebar to the back of the z-order makes it dock first, so it takes the top
			// edge above other top-docked controls.
			m_rebar.SendToBack();
			m_parent.ResumeLayout(true);
		}

		/// <summary>
		/// Encodes the layout of the bands.
		/// </summary>
		public string SaveLayout()
		{
			// One "bandlayouts" root wraps one serialized BandLayout per band, in the order the
			// rebar returns them. LoadLayout reads this shape back.
			string layoutStr = "<" + "bandlayouts" + ">";
			BandLayout[] layouts = m_rebar.SaveLayout();
			
			for(int i=0;i<layouts.Length;i++)
				layoutStr += XmlSerializeHelper.ObjectToXml(layouts[i]);

			layoutStr += "</" +"bandlayouts" + ">";

			return layoutStr;
		}

		/// <summary>
		/// Decodes and restores the bend layout from the specified XML
		/// </summary>
		public void LoadLayout(string layout)
		{
			// A null or empty string leaves the current layout unchanged. Malformed XML throws
			// from LoadXml.
			if (layout != null && layout != "")
			{
				ArrayList bandLayouts = new ArrayList();

				System.Xml.XmlDocument layoutsDoc = new System.Xml.XmlDocument();
				layoutsDoc.LoadXml(layout);

				for (System.Xml.XmlNode node = layoutsDoc.DocumentElement.FirstChild; node != null; node = node.NextSibling)
				{
					BandLayout bl = (BandLayout)XmlSerializeHelper.XmlToObject(node.OuterXml);
					bandLayouts.Add(bl);
				}

				m_rebar.LoadLayout((BandLayout[])bandLayouts.ToArray(typeof(BandLayout)));
			}
		}
	}
}
