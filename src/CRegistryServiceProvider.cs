using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;

using ELDENIA.ADK.UI.Registration;

namespace ELDENIA.ADK.UI
{
	/// <summary>
	/// The registry: the package elements of every Registry/*.registry.xml file beside the program in one document,
	/// with the items that the registration attributes of the program declare written into the Application package.
	/// </summary>
	[ServiceProvider(ServiceStartup.BeforeMain)]
	public class CRegistryServiceProvider : Registration.Registry
	{
		public CRegistryServiceProvider()
			: base(Load())
		{
		}

		public static CRegistryServiceProvider Instance
		{
			get { return (CRegistryServiceProvider)CServiceManager.Instance.Services[typeof(CRegistryServiceProvider)]; }
		}

		private static XmlDocument Load()
		{
			XmlDocument document = new XmlDocument();
			document.AppendChild(document.CreateElement("applicationPackages"));
			// Files are merged in sorted name order, so the document is the same on every run; a
			// missing Registry folder makes GetFiles throw.
			foreach (string file in Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Registry"), "*.registry.xml").OrderBy(f => f))
			{
				XmlDocument part = new XmlDocument();
				part.Load(file);
				// Only package elements under an applicationPackages root are taken. Packages with
				// the same id in several files are not merged: each copy is appended.
				foreach (XmlNode package in part.SelectNodes("/applicationPackages/package"))
					document.DocumentElement.AppendChild(document.ImportNode(package, true));
			}
			// Runs after the files are merged, so these attributes overwrite the same attributes
			// of the first Application package from the files. Attributes a file sets that are not
			// written here are kept.
			Register(Child(document.DocumentElement, "package", CServiceManager.DefaultPackage), typeof(CRegistryServiceProvider).Assembly);
			return document;
		}

		#region Attribute registration

		/// <summary>
		/// Writes the items that the registration attributes of the assembly declare into the package element.
		/// </summary>
		private static void Register(XmlElement package, Assembly assembly)
		{
			string assemblyName = assembly.GetName().Name;
			foreach (Type type in assembly.GetTypes())
			{
				foreach (object attribute in type.GetCustomAttributes(false))
				{
					// Each item is keyed by its id within a shared container element. A null value
					// such as a missing [Debug] leaves out that attribute, so a value from a file
					// stays. States without an editor type are not written.
					if (attribute is ToolWndAttribute)
						Set(Child(Child(package, "toolWindows", null), "toolWindow", ((ToolWndAttribute)attribute).ID),
							"class", type.FullName, "assembly", assemblyName, "debug", type.IsDefined(typeof(DebugAttribute), false) ? "true" : null);
					else if (attribute is EditorWndAttribute)
						Set(Child(Child(package, "editorWindows", null), "editorWindow", ((EditorWndAttribute)attribute).EditorId),
							"class", type.FullName, "assembly", assemblyName, "dataClass", ((EditorWndAttribute)attribute).DataClassFullName, "default", "true", "shared", "false");
					else if (attribute is MacroCommandAttribute)
						Set(Child(Child(package, "macroCommands", null), "macroCommand", ((MacroCommandAttribute)attribute).TagName),
							"class", type.FullName, "assembly", assemblyName);
					else if (attribute is OptionTopicAttribute)
						Set(Child(Child(package, "options", null), "optionTopic", ((OptionTopicAttribute)attribute).ID),
							"class", type.FullName, "assembly", assemblyName);
					else if (attribute is StateAttribute && ((StateAttribute)attribute).EditorType != null)
						Set(Child(Child(package, "states", null), "state", type.Name),
							"customEditorAssembly", ((StateAttribute)attribute).EditorType.Assembly.GetName().Name, "customEditorClass", ((StateAttribute)attribute).EditorType.FullName);
				}
				// DeclaredOnly keeps an inherited method from being registered again for each
				// derived type.
				foreach (MethodInfo method in type.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					foreach (object attribute in method.GetCustomAttributes(false))
						RegisterMenuItem(package, type, method, attribute);
			}
		}

		/// <summary>
		/// Writes a menu item that an attribute of a service method declares into mainMenu (menuItem elements by path of ids).
		/// </summary>
		private static void RegisterMenuItem(XmlElement package, Type type, MethodInfo method, object attribute)
		{
			// A menu item is found or made by its path and then updated. A separator is always
			// appended and never looked up, so each separator attribute adds another one.
			MenuItemServiceProviderMethodAttribute item = attribute as MenuItemServiceProviderMethodAttribute;
			MenuItemListAttribute list = attribute as MenuItemListAttribute;
			MenuItemSeparatorAttribute separator = attribute as MenuItemSeparatorAttribute;
			// Shortcut.None leaves the shortcut attribute out.
			if (item != null)
				Set(MenuNode(package, item.Path), "defaultLabel", item.Text, "mergeOrder", item.MergeOrder.ToString(), "mergeType", item.MergeType.ToString(),
					"iconID", item.IconId, "toolTip", item.ToolTip, "toolTipExpression", item.ToolTip, "shortcut", item.Shortcut == Shortcut.None ? null : item.Shortcut.ToString(),
					"enableState", item.EnabledExpression, "visibleState", item.VisibleExpression, "checkState", item.CheckedExpression,
					"actionType", "ServiceProvider", "actionClass", type.FullName, "actionMember", method.Name);
			else if (list != null)
				Set(MenuNode(package, list.ParentPath), "defaultLabel", list.ParentText, "mergeOrder", list.MergeOrder.ToString(), "mergeType", list.MergeType.ToString(),
					"itemType", "ItemList", "actionType", "ServiceProvider", "actionClass", type.FullName, "actionMember", method.Name);
			else if (separator != null)
				Set((XmlElement)MenuNode(package, separator.ParentPath).AppendChild(package.OwnerDocument.CreateElement("menuItem")),
					"itemType", "Separator", "mergeOrder", separator.MergeOrder.ToString());
		}

		/// <summary>
		/// The menuItem element of a path such as "Tools/Options"; missing ones are made, labelled with their id.
		/// </summary>
		private static XmlElement MenuNode(XmlElement package, string path)
		{
			XmlElement node = Child(package, "mainMenu", null);
			// Items missing on the path are made with their id as label; an item that already
			// exists keeps its label.
			foreach (string id in path.Split('/'))
				node = (XmlElement)node.SelectSingleNode("menuItem[@id='" + id + "']") ?? Set(Child(node, "menuItem", id), "defaultLabel", id);
			return node;
		}

		/// <summary>
		/// The child element of the name (and id, if one is given); made if missing.
		/// </summary>
		private static XmlElement Child(XmlElement parent, string name, string id)
		{
			// With no id the first child of the name is used, so all items of a kind share one
			// container such as toolWindows.
			XmlElement child = (XmlElement)parent.SelectSingleNode(id == null ? name : name + "[@id='" + id + "']");
			if (child == null)
			{
				child = (XmlElement)parent.AppendChild(parent.OwnerDocument.CreateElement(name));
				if (id != null)
					child.SetAttribute("id", id);
			}
			return child;
		}

		/// <summary>
		/// Sets the attributes given as name, value pairs; null values are left out.
		/// </summary>
		private static XmlElement Set(XmlElement element, params string[] namesAndValues)
		{
			// The array must hold name, value pairs: an odd length throws when the last value is
			// read.
			for (int i = 0; i < namesAndValues.Length; i += 2)
				if (namesAndValues[i + 1] != null)
					element.SetAttribute(namesAndValues[i], namesAndValues[i + 1]);
			return element;
		}

		#endregion
	}
}
