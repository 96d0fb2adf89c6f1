using System;
using System.Xml;
using System.Collections;

namespace ELDENIA.ADK.UI.Macros
{
    /// <summary>
    /// Summary description for MacroCommandDataStorage.
    /// </summary>
    public abstract class MacroCommandDataStorage : MacroCommand
    {
        /// <summary>
        /// String containing xml data storage.
        /// </summary>
        protected string m_DataStorage;

        /// <summary>
        /// <see cref="MacroCommand.MacroCommand"/>
        /// </summary>
        public MacroCommandDataStorage() : base()
        {}

        /// <summary>
        /// <see cref="MacroCommand.MacroCommand(MacroCommand, MacroCommandAttr[], MacroCommand[])"/>
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="inputAttrs"></param>
        /// <param name="subCommands"></param>
        public MacroCommandDataStorage(MacroCommand parent, 
                                        MacroCommandAttr[] inputAttrs, 
                                        MacroCommand[] subCommands) : 
            base(parent,inputAttrs, subCommands)
        {}

        /// <summary>
        /// Data of macro command to store or to get stored.
        /// </summary>
        public string Data
        {
            get{ return m_DataStorage; }
        }

        /// <summary>
        /// <see cref="MacroCommand.ProcessXmlNode(XmlNode)"/>
        /// </summary>
        /// <param name="node"></param>
        protected override void ProcessXmlNode(XmlNode node)
        {
            // Attributes are copied one by one. The element's inner markup is kept only as raw
            // text and is not parsed into child commands.
            ArrayList attrs = new ArrayList();
            if(node.Attributes.Count > 0)
            {
                foreach(XmlAttribute attr in node.Attributes)
                {
                    attrs.Add(MacroCommandAttr.FromXmlAttribute(attr));                    
                }
            }
            // InnerXml keeps child markup and text as-is, so ToXml can write it back out verbatim.
            m_DataStorage = node.InnerXml;
            // The null sub-command list means this command is built with no children, and its
            // content lives only in Data.
            Construct(m_parent, (MacroCommandAttr[])attrs.ToArray(typeof(MacroCommandAttr)),null);
        }

        /// <summary>
        /// <see cref="MacroCommand.ToXml(string)"/>
        /// </summary>
        /// <param name="indent"></param>
        /// <returns></returns>
        protected override string ToXml(string indent)
        {
            string xml;
            xml = indent + "<" + CommandID;
            if(Attributes != null)
            {
                foreach(MacroCommandAttr attr in Attributes)
                {
                    xml += " " + attr.ToXml();
                }
            }
            // Null Data gives a self-closing element. Any non-null Data, even an empty string,
            // gives an open and close pair around an indented data line. For example, Data "<a/>"
            // becomes three lines: the open tag, the indent plus _DEFAULTINDENT and "<a/>", and
            // then the close tag.
            if(Data != null)
            {
                xml += ">\r\n";
                // Data is written unescaped, so it must already be valid XML content. Only its
                // first line gets the extra indent.
                xml += indent + _DEFAULTINDENT + Data + "\r\n";
                xml += indent + "</" + CommandID + ">" ;
            }
            else
            {
                xml += "/>";
            }
            return xml;
        }
    }
}
