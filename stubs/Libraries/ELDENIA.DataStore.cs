// Stand-in for the ELDENIA data store (the document object store behind IMember and IRootMember).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using ELDENIA.DataStore.Compression.Core;

namespace ELDENIA.DataStore.Compression.Core
{
	/// <summary>
	/// The container a root is written into; tells how far a save has come.
	/// </summary>
	public class Container
	{
		public event ProgressHandler SaveProgress;

		internal void OnSaveProgress(double percentComplete)
		{
			if (SaveProgress != null)
				SaveProgress(this, new ProgressEventArgs(percentComplete));
		}
	}

	public class ProgressEventArgs : EventArgs
	{
		public ProgressEventArgs(double percentComplete)
		{
			PercentComplete = percentComplete;
		}

		public double PercentComplete { get; private set; }
	}

	public delegate void ProgressHandler(object sender, ProgressEventArgs e);
}

namespace ELDENIA.DataStore.Engine
{
	/// <summary>
	/// The properties every document keeps in its header.
	/// </summary>
	public enum CommonHeaderPropertiesEnum
	{
		DocumentID,
		DocumentFormat,
	}

	public interface IECCollection : IEnumerable
	{
	}

	public interface IMember : IDisposable
	{
		void Remove();
		string ID { get; }
		string Name { get; }
		object Owner { get; }
	}

	public interface IRootMember : ELDENIA.DataStore.Engine.IMember, IDisposable
	{
		object GetObjectByID(string id);
		void Load(string path, bool writeAccess);
		void InitNew();
		string DocumentMemo { get; set; }
		bool IsReadOnly { get; }
	}

	public interface IRootObject
	{
		RootSerializer RootSerializer { get; }
	}

	public enum IconDisplayFormat
	{
		w16h16 = 0,
	}

	public class RootSerializer
	{
		private readonly Container m_Container = new Container();

		public Container Container
		{
			get { return m_Container; }
		}
	}

	/// <summary>
	/// An object of a document: an XML element with an id, a name, properties and child members.
	/// </summary>
	public class Member : IMember
	{
		private const string ELEMENT = "member";

		protected RootMember m_Root;
		protected XmlElement m_Element;

		internal Member(RootMember root, XmlElement element)
		{
			m_Root = root;
			m_Element = element;
		}

		public string ID
		{
			get { return m_Element.GetAttribute("id"); }
		}

		public string Name
		{
			get { return this["name"]; }
			set { this["name"] = value; }
		}

		/// <summary>
		/// A property of the member; null if it has none of that name.
		/// </summary>
		public string this[string property]
		{
			get { return m_Element.HasAttribute(property) ? m_Element.GetAttribute(property) : null; }
			set { m_Element.SetAttribute(property, value); }
		}

		public virtual object Owner
		{
			get { return m_Element.ParentNode == m_Root.m_Element ? m_Root : (object)new Member(m_Root, (XmlElement)m_Element.ParentNode); }
		}

		public MemberCollection Members
		{
			get { return new MemberCollection(m_Element.ChildNodes.OfType<XmlElement>().Where(e => e.Name == ELEMENT).Select(e => new Member(m_Root, e))); }
		}

		public Member AddMember(string name)
		{
			XmlElement element = m_Element.OwnerDocument.CreateElement(ELEMENT);
			element.SetAttribute("id", Guid.NewGuid().ToString());
			m_Element.AppendChild(element);
			return new Member(m_Root, element) { Name = name };
		}

		public virtual void Remove()
		{
			m_Element.ParentNode.RemoveChild(m_Element);
		}

		public virtual void Dispose()
		{
		}

		internal Member Find(string id)
		{
			XmlElement element = m_Element.GetElementsByTagName(ELEMENT).OfType<XmlElement>().FirstOrDefault(e => e.GetAttribute("id") == id);
			return element == null ? null : new Member(m_Root, element);
		}
	}

	/// <summary>
	/// A snapshot of the child members of a member.
	/// </summary>
	public class MemberCollection : IECCollection, ICollection
	{
		private readonly List<Member> m_Members;

		internal MemberCollection(IEnumerable<Member> members)
		{
			m_Members = members.ToList();
		}

		public int Count
		{
			get { return m_Members.Count; }
		}

		public IEnumerator GetEnumerator()
		{
			return m_Members.GetEnumerator();
		}

		void ICollection.CopyTo(Array array, int index)
		{
			((ICollection)m_Members).CopyTo(array, index);
		}

		bool ICollection.IsSynchronized
		{
			get { return false; }
		}

		object ICollection.SyncRoot
		{
			get { return this; }
		}
	}

	/// <summary>
	/// The root of a document: loads the document from an XML file and saves it, reporting the progress.
	/// </summary>
	public class RootMember : Member, IRootMember, IRootObject
	{
		private readonly RootSerializer m_Serializer = new RootSerializer();
		private bool m_ReadOnly;

		public RootMember()
			: base(null, null)
		{
			m_Root = this;
		}

		/// <summary>
		/// The file the document was last loaded from or saved to.
		/// </summary>
		public string FilePath { get; private set; }

		public void InitNew()
		{
			XmlDocument document = new XmlDocument();
			m_Element = (XmlElement)document.AppendChild(document.CreateElement("document"));
			m_Element.SetAttribute("id", Guid.NewGuid().ToString());
			SetPropertyValueByName(CommonHeaderPropertiesEnum.DocumentID, Guid.NewGuid().ToString());
			m_ReadOnly = false;
		}

		public void Load(string path, bool writeAccess)
		{
			XmlDocument document = new XmlDocument();
			document.Load(path);
			m_Element = document.DocumentElement;
			FilePath = path;
			m_ReadOnly = !writeAccess || (File.GetAttributes(path) & FileAttributes.ReadOnly) != 0;
		}

		/// <summary>
		/// Writes the document to the file, member by member.
		/// </summary>
		public void Save(string path)
		{
			XmlNode[] children = m_Element.ChildNodes.Cast<XmlNode>().ToArray();
			using (XmlWriter writer = XmlWriter.Create(path, new XmlWriterSettings { Indent = true }))
			{
				writer.WriteStartElement(m_Element.Name);
				foreach (XmlAttribute attribute in m_Element.Attributes)
					attribute.WriteTo(writer);
				for (int i = 0; i < children.Length; i++)
				{
					children[i].WriteTo(writer);
					m_Serializer.Container.OnSaveProgress(100.0 * (i + 1) / children.Length);
				}
				writer.WriteEndElement();
			}
			FilePath = path;
		}

		public string DocumentMemo
		{
			get { return this["memo"]; }
			set { this["memo"] = value; }
		}

		public bool IsReadOnly
		{
			get { return m_ReadOnly; }
		}

		public override object Owner
		{
			get { return null; }
		}

		public object GetObjectByID(string id)
		{
			return id == ID ? this : Find(id);
		}

		public string GetPropertyValueByName(CommonHeaderPropertiesEnum property)
		{
			return this[property.ToString()];
		}

		public void SetPropertyValueByName(CommonHeaderPropertiesEnum property, string value)
		{
			this[property.ToString()] = value;
		}

		public RootSerializer RootSerializer
		{
			get { return m_Serializer; }
		}

		public override void Remove()
		{
			throw new InvalidOperationException("The root of a document cannot be removed.");
		}
	}
}
