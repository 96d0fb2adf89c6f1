/*
 * Holds one name/value attribute of a macro command. ToXml escapes only the value, so a value a<b
 * is written as name="a&lt;b", while the name is written unchanged.
 */
namespace ELDENIA.ADK.UI.Macros
{
	using System.Xml;

	public class MacroCommandAttr
	{
		protected string m_name = null;
		protected string m_value = null;

		public MacroCommandAttr(string name, string value)
		{
			Construct(name, value);
		}

		protected void Construct(string name, string value)
		{
			m_name = name;
			m_value = value;
		}

		public string Name
		{
			get { return m_name; }
		}

		public string Value
		{
			get { return m_value; }
		}

		public virtual string ToXml()
		{
			return Name + "=\"" + System.Security.SecurityElement.Escape(Value) + "\"";
		}

		public static MacroCommandAttr FromXmlAttribute(XmlAttribute attr)
		{
			return new MacroCommandAttr(attr.Name, attr.Value);
		}
	}
}
