using System;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;

namespace ELDENIA.ADK.UI.Services
{
	/// <summary>
	/// What the editor windows service keeps per package in the local settings ("PackageLayout").
	/// </summary>
	public class PackageLayout
	{
		/// <summary>
		/// The serializer is built once and shared by all calls.
		/// </summary>
		private static readonly XmlSerializer m_Serializer = new XmlSerializer(typeof(PackageLayout));

		/// <summary>
		/// XmlSerializer requires a public parameterless constructor.
		/// </summary>
		public PackageLayout() { }

		public static PackageLayout Deserialize(string xml)
		{
			return (PackageLayout)m_Serializer.Deserialize(new StringReader(xml));
		}

		public string Serialize()
		{
			StringWriter text = new StringWriter();
			// The XML declaration is left out, so the result is a bare element that can be stored
			// inside the local settings.
			using (XmlWriter writer = XmlWriter.Create(text, new XmlWriterSettings { OmitXmlDeclaration = true }))
				m_Serializer.Serialize(writer, this);
			return text.ToString();
		}

		/// <summary>
		/// The window state of the editor windows (MDI children).
		/// </summary>
		public FormWindowState MDIChildWindowsState { get; set; }
	}
}
