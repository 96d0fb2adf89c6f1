/*
 * Models a macro as a tree of commands that can be parsed from XML and written back to it.
 * FromXmlNode maps a tag name to a registered command type and creates it through reflection.
 * ProcessXmlNode then recurses into the child elements and rebuilds the command with Construct.
 * Construct and the Added handler keep each child's Parent pointing at its owner, and RootCommand
 * climbs those links to the nearest enclosing MacroCommandMacro.
 */
namespace ELDENIA.ADK.UI.Macros
{
	using System;
	using System.Xml;
	using System.Collections;

	public abstract class MacroCommand
	{
		protected MacroCommand m_parent = null;
		protected MacroCommandCollection m_subCommands = null;
		protected MacroCommandAttrCollection m_inputAttrs = null;

		protected const string _DEFAULTINDENT = "  ";	// 2 spaces

		protected MacroCommand()
		{
			Construct(null, null, null);
		}

		protected MacroCommand(MacroCommand parent, MacroCommandAttr[] inputAttrs, MacroCommand[] subCommands)
		{
			Construct(parent, inputAttrs, subCommands);
		}

		/// <summary>
		/// Runs again from ProcessXmlNode, so commands built from XML get fresh collections and a
		/// second Initialize call, and the handler on the first collections is dropped with them.
		/// </summary>
		protected void Construct(MacroCommand parent, MacroCommandAttr[] inputAttrs, MacroCommand[] subCommands)
		{
			m_parent = parent;
			m_inputAttrs = new MacroCommandAttrCollection(inputAttrs);
			m_subCommands = new MacroCommandCollection(subCommands);
			m_subCommands.Added += new CollectionEventHandler(m_subCommands_Added);
			// Items passed in the constructor array are copied without raising Added, so their
			// parent is set here.
			foreach (MacroCommand cmd in m_subCommands)
			{
				cmd.m_parent = this;
			}
			Initialize();
		}

		protected virtual void Initialize(){}

		public abstract string CommandID { get; }

		public MacroCommand Parent
		{
			get { return m_parent; }
		}

		public MacroCommandAttrCollection Attributes
		{
			get { return m_inputAttrs; }
		}

		public MacroCommandCollection Commands
		{
			get { return m_subCommands; }
		}

		public virtual void Execute(MacroCommand caller)
		{
			throw new NotSupportedException();
		}

		protected virtual void ProcessXmlNode(XmlNode node)
		{
			ArrayList attrs = new ArrayList();
			ArrayList subcmds = new ArrayList();

			// process attributes
			if (node.Attributes.Count > 0)
			{
				foreach (XmlAttribute attr in node.Attributes)
				{
					attrs.Add(MacroCommandAttr.FromXmlAttribute(attr));
				}
			}

			// process sub commands
			if (node.ChildNodes.Count > 0)
			{
				foreach (XmlNode cmd in node.ChildNodes)
				{
					// Text, comment and whitespace nodes are skipped, but any element whose tag
					// has no registered command aborts the whole parse.
					if (cmd.NodeType != XmlNodeType.Element)
						continue;
					var mc = MacroCommand.FromXmlNode(this, cmd);

					if (mc != null)
					{
						subcmds.Add(mc);
					}
					else
					{
						throw new Exception("Unrecognized command found!\r\nTag name: " +
							cmd.Name);
					}
				}
			}

			// build this command
			Construct(
				m_parent, (MacroCommandAttr[])attrs.ToArray(typeof(MacroCommandAttr)),
				(MacroCommand[])subcmds.ToArray(typeof(MacroCommand)));
		}

		public static MacroCommand FromXmlNode(XmlNode node)
		{
			return MacroCommand.FromXmlNode(null, node);
		}

		protected static MacroCommand FromXmlNode(MacroCommand parent, XmlNode node)
		{
			var commandType = MacroCommandsList.Instance.GetMacroCommandType(node.Name);

			if (commandType != null)
			{
				// The three arguments select the (parent, attributes, subcommands) constructor;
				// the null arrays give empty collections, which ProcessXmlNode then replaces.
				var cmd = (MacroCommand) ReflectionHelper.CreateInstance(commandType, new object[] { parent, null, null });
				cmd.ProcessXmlNode(node);
				return cmd;
			}
			else
			{
				return null;
			}
		}

		public string ToXml()
		{
			return this.ToXml("");
		}

		/// <summary>
		/// Build an xml string representation of the underlying command, this includes attributes and
		/// any child commands specific to the command.
		/// </summary>
		protected virtual string ToXml(string indent)
		{
			string buffer;
			string xml;

			// For a message command with text "hi" and no children this produces <message
			// text="hi"/>. With children, each child goes on its own line indented two more
			// spaces, and the closing tag returns to this indent.
			xml = indent + "<" + this.CommandID;

			if (this.Attributes != null)
			{
				foreach (MacroCommandAttr attr in this.Attributes)
				{
					xml += " " + attr.ToXml();
				}
			}

			if ((this.Commands != null) && (this.Commands.Count > 0))
			{
				xml += ">\r\n";

				foreach (MacroCommand cmd in this.Commands)
				{
					buffer = cmd.ToXml(indent + _DEFAULTINDENT);
					if (buffer != null)
					{
						xml += buffer + "\r\n";
					}
				}

				xml += indent + "</" + this.CommandID + ">";
			}
			else
			{
				xml += "/>";
			}

			return xml;
		}

		public MacroCommandMacro RootCommand
		{
			get
			{
				// Starts at Parent, not this, so a macro command reports its enclosing macro, or
				// null at the top.
				MacroCommand root = Parent;

				while ((!(root is MacroCommandMacro)) && 
					(root != null))
				{
					root = root.Parent;
				}

				return root as MacroCommandMacro;
			}
		}

		public MacroCommand FindCommand(string cmdName)
		{
			if (this.Commands != null)
			{
				// Searches only direct children and returns the first one with a matching
				// CommandID.
				foreach (MacroCommand cmd in this.Commands)
				{
					if (cmd.CommandID == cmdName)
					{
						return cmd;
					}
				}
			}

			return null;
		}

		private void m_subCommands_Added(object sender, CollectionEventArgs e)
		{
			var cmd = e.Item as MacroCommand;
			if (cmd != null)
			{
				cmd.m_parent = this;
			}
		}
	}
}
