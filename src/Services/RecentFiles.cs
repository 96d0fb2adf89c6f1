using System;
using System.Collections.Generic;
using System.Xml;

namespace ELDENIA.ADK.UI.Services
{
	/// <summary>
	/// A recently opened document.
	/// </summary>
	public class RecentFile
	{
		public RecentFile(string fullPath)
		{
			Name = fullPath;
		}

		/// <summary>
		/// The full path of the document.
		/// </summary>
		public string Name { get; private set; }
	}

	/// <summary>
	/// Recently opened documents, the latest first, at most Depth of them.
	/// </summary>
	public class RecentFilesList
	{
		private readonly List<RecentFile> m_Files = new List<RecentFile>();
		private int m_Depth;

		internal RecentFilesList(int depth)
		{
			m_Depth = depth;
		}

		public event EventHandler Changed;

		/// <summary>
		/// Raised once Clear has emptied the list.
		/// </summary>
		public event EventHandler Cleared;

		public int Count
		{
			get { return m_Files.Count; }
		}

		public RecentFile this[int index]
		{
			get { return m_Files[index]; }
		}

		/// <summary>
		/// How many documents the list keeps; a smaller depth drops the oldest.
		/// </summary>
		internal int Depth
		{
			get { return m_Depth; }
			set
			{
				m_Depth = value;
				// Changed is raised only when the new depth actually removed entries.
				if (Trim())
					OnChanged();
			}
		}

		public void Clear()
		{
			m_Files.Clear();
			// Changed comes before Cleared, so the empty list is already stored when Cleared
			// handlers run.
			OnChanged();
			if (Cleared != null)
				Cleared(this, EventArgs.Empty);
		}

		/// <summary>
		/// Puts the document first; an older entry of the same path goes, and so do the documents beyond the depth.
		/// </summary>
		public void AddRecentFile(RecentFile file)
		{
			// Paths are compared with ordinal, case-sensitive equality, so paths differing only in
			// case stay as separate entries.
			m_Files.RemoveAll(f => f.Name == file.Name);
			m_Files.Insert(0, file);
			Trim();
			OnChanged();
		}

		private bool Trim()
		{
			// A depth of 0 keeps nothing. A negative depth makes RemoveRange throw
			// ArgumentOutOfRangeException.
			if (m_Files.Count <= m_Depth)
				return false;
			m_Files.RemoveRange(m_Depth, m_Files.Count - m_Depth);
			return true;
		}

		protected virtual void OnChanged()
		{
			if (Changed != null)
				Changed(this, EventArgs.Empty);
		}

		/// <summary>
		/// The list as XML elements &lt;file&gt;path&lt;/file&gt;, the latest first.
		/// </summary>
		internal string ToXml()
		{
			XmlElement files = new XmlDocument().CreateElement("files");
			foreach (RecentFile file in m_Files)
				files.AppendChild(files.OwnerDocument.CreateElement("file")).InnerText = file.Name;
			return files.InnerXml;
		}

		/// <summary>
		/// Reads the list that ToXml wrote (null or empty: none).
		/// </summary>
		internal void FromXml(string xml)
		{
			XmlElement files = new XmlDocument().CreateElement("files");
			// Entries are appended to the current list and no event is raised. Malformed XML
			// throws XmlException.
			files.InnerXml = xml ?? "";
			foreach (XmlNode file in files.SelectNodes("file"))
				m_Files.Add(new RecentFile(file.InnerText));
			Trim();
		}
	}

	/// <summary>
	/// The recent documents of one package, kept in the package's local settings.
	/// </summary>
	public class RecentFilesProcessor
	{
		private const string SettingsName = "recentFiles";

		internal RecentFilesProcessor(string packageId, int depth)
		{
			PackageId = packageId;
			RecentFiles = new RecentFilesList(depth);
			RecentFiles.FromXml(LocalSettingsServiceProvider.Instance.GetLocalSettingsXml(packageId, SettingsName));
			// This handler is subscribed after FromXml, so loading does not write the list back.
			// Every later change stores the whole list.
			RecentFiles.Changed += delegate { LocalSettingsServiceProvider.Instance.SetLocalSettingsXml(PackageId, SettingsName, RecentFiles.ToXml()); };
		}

		public string PackageId { get; private set; }

		public RecentFilesList RecentFiles { get; private set; }
	}
}
