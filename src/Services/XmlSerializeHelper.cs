using System;
using System.Xml;
using System.Reflection;
using System.IO;
using System.Security;
using ELDENIA.ADK.UI.Data;
using System.Windows.Forms;

namespace ELDENIA.ADK.UI.Services
{
#pragma warning disable CA1062 // Validate arguments of public methods
#pragma warning disable CA1063 // Implement IDisposable correctly
#pragma warning disable CA1307 // Specify StringComparison
#pragma warning disable CA2100 // Review SQL queries for security vulnerabilities
#pragma warning disable CA2119 // Seal methods that satisfy private interfaces
	/// <summary>
	/// Writes an object graph as XML through reflection and reads it back. Each element carries its
	/// type name and assembly name, so the reader can find the type again.
	/// </summary>
	public class XmlSerializeHelper
	{
		#region Public Static Methods
        /// <summary>
        /// Returns true only when the text has a character that would need escaping and does not
        /// contain "]]&gt;". The CDATA section cannot hold "]]&gt;", so such text is escaped
        /// instead.
        /// </summary>
        public static bool IsCDATAUsable(string text)
		{
			return text.IndexOfAny( new char[] { '&', '<', '>', '"', '\'' } ) != -1
				&& text.IndexOf( "]]>" ) == -1;
		}
		/// <summary>
		/// The ampersand is replaced first. Otherwise the entities added by the later replacements
		/// would be escaped again: "&lt;" would end up as "&amp;amp;lt;".
		/// </summary>
		public static string EncodeText(string text)
		{
			if (SH.IsEmpty(text))
				return text;
			text = text.Replace("&", "&amp;");
			text = text.Replace("<", "&lt;");
			text = text.Replace(">", "&gt;");
			text = text.Replace("\"", "&quot;");
			text = text.Replace("'", "&apos;");
			return text;
		}

        /// <summary>
        /// Utility function that converts an object to its XML represenation.
        /// </summary>
        /// <param name="instance">The instance to represent.</param>
        public static string ObjectToXml(object instance)
        {
            // A root object is written without a name attribute.
            return ObjectToXml(instance, null);
        }
		/// <summary>
		///  Utility function that converts an object to its XML represenation.
		/// </summary>
		/// <param name="instance">The instance to represent.</param>
		/// <param name="name">The name of the instance or null if this is a root level object</param>
		protected static string ObjectToXml(object instance, string name)
		{
			Type itype = typeof(System.Delegate);

			// The check runs before the IConvertible branch, so every value passed in must be of a
			// type marked Serializable. A null instance throws when GetType is called.
			if ((instance.GetType().Attributes & TypeAttributes.Serializable)
				!= TypeAttributes.Serializable )
				throw new ArgumentException("Object is not serializable.", "instance");

			// If this is an IConvertible primitive, just pass it on to the
			// convertible element function
			if (instance is IConvertible )
				return FieldToXml(name, instance);

			// Otherwise, enumerate each of the instance fields and write XML
			// for each.
			string prefix = (name == null)
				? ("")
				: ("name=\"" + name + "\"");
			string xml_open = "<object " + prefix
				+ " type=\"" + instance.GetType().FullName
				+ "\" assembly=\"" + instance.GetType().Assembly.GetName().Name + "\">";
			string fields = "";
			string xml_close = "</object>";
			FieldInfo[] fi = instance.GetType().GetFields(BindingFlags.Public
				| BindingFlags.NonPublic | BindingFlags.Instance);
			foreach (FieldInfo field in fi)
			{
				// Skips readonly fields, fields marked NonSerialized, and fields of delegate type,
				// which includes event backing fields.
				if (!field.IsInitOnly && !field.IsNotSerialized
					&& field.FieldType != itype && !field.FieldType.IsSubclassOf(itype))
					fields += FieldToXml(field.Name, field.GetValue(instance));
			}
			return xml_open + fields + xml_close;
		}

		/// <summary>
		/// Utility function that converts a field to its XML represenation.
		/// </summary>
		/// <param name="fieldName">The name of the field to represent.</param>
		/// <param name="val">The value of the field</param>
		private static string FieldToXml(string fieldName, object val)
		{
			// Null fields write nothing, so after reading they keep whatever value the new
			// instance starts with.
			if (val == null)
				return ("");

			// Handles bool, byte, sbyte, char, DateTime, decimal, double, float,
			// int, uint, long, ulong, object, short, ushort, string
			IConvertible con = val as IConvertible;

			// Check for an IConvertible type
			if (con != null )
			{
				// Enums are IConvertible too. They are split off here so they are written by name
				// with their own type.
				if (!con.GetType().IsEnum )
				{
					// Hack to prevent <![CDATA[...]]> in <![CDATA[instance file names is XML instance...]]>
					if (val is string && IsCDATAUsable((string)val))
					{
						// The empty value attribute tells the reader to take the text inside the
						// element instead.
						string fieldXmlOpen = "<field name=\"" + fieldName +
							"\" type=\"" + con.GetTypeCode().ToString() + "\" value=\"\">";
						string xmlBody = "<![CDATA[" + val.ToString() + "]]>";
						string fieldXmlClose = "</field>";
						return fieldXmlOpen + xmlBody + fieldXmlClose;
					}
					else
					{
						// dates and floating point numbers in their round-trip forms, so that they are read back whole
						string format = val is DateTime ? "o" : val is double || val is float ? "R" : null;
						return "<field name=\"" + fieldName
							+ "\" type=\"" + con.GetTypeCode().ToString()
							+ "\" value=\"" + EncodeText(format != null ? ((IFormattable)val).ToString(format, null) : Convert.ChangeType(val, con.GetTypeCode()).ToString())
							+ "\" />";
					}
					// Otherwise, it's an enumeration
				}
				else
					return "<enum name=\"" + fieldName + "\" type=\"" + con.GetType().ToString()
						+ "\" assembly=\"" + con.GetType().Assembly.GetName().Name
						+ "\" value=\"" + val.ToString() + "\" />";
			}

			// If this is not a convertible value, check for the other supported cases
			if (val is System.Array)
			{
				// The count includes null items, but only non-null items are written, each named
				// by its index. For {a, null, c} this writes Item_0 and Item_2 with count="3".
				Array arr = (Array)val;
				string xml = ("<array name=\"" + fieldName + "\" eltype=\""
					+ arr.GetType().GetElementType().ToString()
					+ "\" elassembly=\"" + arr.GetType().GetElementType().Assembly.GetName().Name
					+ "\" count=\"" + arr.Length + "\">");

				for (int i = 0; i < arr.Length; i++)
					if (arr.GetValue(i) != null)
						xml += ObjectToXml(arr.GetValue(i), "Item_" + i.ToString());

				return xml + "</array>";
			}

			// If we fall through to this case, assume the Value is an object.
			return ObjectToXml(val, fieldName);
		}
		#endregion

		#region Reverse XML transformation methods
		
        /// <summary>
        /// Utility function that transforms an xml value to an object.
        /// </summary>
        /// <param name="xml">The XML representing the object</param>
        public static object XmlToObject(string xml)
        {
            object result = null;
            // Null or empty input returns null.
            if (xml != null && xml != "")
            {
                XmlTextReader reader = new XmlTextReader(new StringReader(xml));
                reader.WhitespaceHandling = WhitespaceHandling.None;
                // DTDs are rejected and no external resources are resolved.
                reader.DtdProcessing = DtdProcessing.Prohibit;
                reader.XmlResolver = null;
                // Only the first node read is looked at. An XML declaration or a comment before
                // the root makes the result null.
                if (reader.Read())
                    result = XmlToObject(reader);
                reader.Close();
            }
            return result;
        }

        /// <summary>
        /// Utility function that transforms an xml node to an object.
        /// </summary>
        /// <param name="xtr">The reader positioned on the node to transform.</param>
        private static object XmlToObject(XmlTextReader xtr)
        {
            if (xtr.NodeType == XmlNodeType.Element && xtr.Name == "object")
            {
                // Create instance of object
                Type t = ReflectionHelper.GetTypeFromAssembly(xtr.GetAttribute("assembly"), xtr.GetAttribute("type"));
                object result = ReflectionHelper.CreateInstance(t, null);
                if (!xtr.IsEmptyElement)
                {
                    // Move to next child
                    while (xtr.Read() && xtr.NodeType == XmlNodeType.Element)
                    {
                        string fname = xtr.GetAttribute("name");
                        object fvalue = XmlToField(xtr);
                        // A name that is not a field of the type makes GetField return null, and
                        // this call then throws.
                        result.GetType().GetField(fname, BindingFlags.Public | BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Static).SetValue(result, fvalue);
                    } // while...
                } // if not empty element..
                return result;
            } // if..
            else if (xtr.NodeType == XmlNodeType.Element)
                return XmlToField(xtr);
            return null;
        }

        /// <summary>
        /// Utility function that transforms an xml node to a field.
        /// </summary>
        /// <param name="xtr">The reader positioned on the node to transform.</param>
        private static object XmlToField(XmlTextReader xtr)
        {
            if (xtr.NodeType == XmlNodeType.Element)
            {
                switch (xtr.Name)
                {
                    case "field":
                        {
                            string typeName = xtr.GetAttribute("type");
                            string svalue = xtr.GetAttribute("value");
                            // Self-closing fields and CDATA fields both have an empty value
                            // attribute. In the CDATA case the text content is read in its place.
                            if (String.IsNullOrEmpty(svalue))
                            { // either a <![CDATA[ ]]> or nothing at all
                                string cdata = xtr.ReadString();
                                if (!String.IsNullOrEmpty(cdata))
                                    svalue = cdata;
                            } // if CDATA...

                            // The type attribute holds a TypeCode name. For example, type="Int32"
                            // value="42" gives a boxed int 42.
                            return Convert.ChangeType(svalue, (TypeCode)Enum.Parse(typeof(TypeCode), typeName));
                        }
                    case "enum":
                        {
                            Type enumType = ReflectionHelper.GetTypeFromAssembly(xtr.GetAttribute("assembly"), xtr.GetAttribute("type"));
                            // Enum.Parse takes the names, the comma-separated flag lists, or the
                            // numbers that the writer's ToString produces.
                            return Enum.Parse(enumType, xtr.GetAttribute("value"));
                        }
                    case "object":
                        return XmlToObject(xtr);
                    case "array":
                        {
                            int count = int.Parse(xtr.GetAttribute("count"));
                            Type elemType = ReflectionHelper.GetTypeFromAssembly(xtr.GetAttribute("elassembly"), xtr.GetAttribute("eltype"));
                            // The array is sized from count, so slots that were null when written
                            // stay null.
                            Array arr = Array.CreateInstance(elemType, count);

                            int result_index = 0;
                            if (!xtr.IsEmptyElement)
                                while (xtr.Read() && xtr.NodeType == XmlNodeType.Element)
                                {
                                    // the items keep their indexes in their names, as null items are not written
                                    result_index = int.Parse(xtr.GetAttribute("name").Substring("Item_".Length));
                                    arr.SetValue(XmlToObject(xtr), result_index);
                                } // while...
                            return arr;
                        }
                } // switch..
                // An element name the writer never produces is rejected.
                throw new XmlException("Wrong XmlElement.", null);
            } // if..
            return null;
        }
		#endregion

	}
}
