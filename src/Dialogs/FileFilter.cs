/*
 * Builds and parses the pipe-separated filter strings that file dialogs use, where the text
 * alternates between a description and a semicolon-separated list of patterns. FileFilter keeps an
 * ordered FilterLines list. Parsing splits the text into description/pattern pairs and hands each
 * pair to FilterLine, and ToString joins the lines back together. The Add methods append lines
 * built from document extension info found through the registry service, plus summary lines whose
 * SortingPriority places them ahead of single-type lines when sorted. The all-supported line only
 * gathers extensions from lines that already exist, so it must be added after them.
 */
using System;
using System.Collections;

namespace ELDENIA.ADK.UI.Dialogs
{
	public class FileFilter 
	{
		/// <summary>
		/// One character separates each description from its patterns and also one pair from the
		/// next. After a split, an element's position (even or odd) decides whether it is a
		/// description or a pattern list.
		/// </summary>
		public const char _FILTER_LINE_SEPARATOR      = '|';
		public const char _FILTER_EXTENSION_SEPARATOR = ';';		

		/// <summary>
		/// Localized captions are loaded once per instance. _AllPackageDocumentFiles may hold a
		/// %package% placeholder, which is replaced with a package ID.
		/// </summary>
		protected string _AllFiles, _AllSupportedFiles, _AllDocumentFiles, _AllPackageDocumentFiles;
		protected FilterLines m_lines;

		public FileFilter()
		{
			// All four captions come from the same resource set in the application's resource
			// assembly, so CServiceManager.Instance must be usable before a FileFilter is
			// constructed.
			_AllFiles = ELDENIA.ADK.UI.Editors.ResourceReader.GetResourceString("ELDENIA.Arena.UI.Localization.ApplicationResources.TextResources.ApplicationCoreResources", CServiceManager.Instance.ApplicationResourceAssembly, "CommonDialogFilter.AllFls");
			_AllSupportedFiles = ELDENIA.ADK.UI.Editors.ResourceReader.GetResourceString("ELDENIA.Arena.UI.Localization.ApplicationResources.TextResources.ApplicationCoreResources", CServiceManager.Instance.ApplicationResourceAssembly, "CommonDialogFilter.AllSupportedFls");
			_AllPackageDocumentFiles = ELDENIA.ADK.UI.Editors.ResourceReader.GetResourceString("ELDENIA.Arena.UI.Localization.ApplicationResources.TextResources.ApplicationCoreResources", CServiceManager.Instance.ApplicationResourceAssembly, "CommonDialogFilter.AllPckDocFls");
			_AllDocumentFiles = ELDENIA.ADK.UI.Editors.ResourceReader.GetResourceString("ELDENIA.Arena.UI.Localization.ApplicationResources.TextResources.ApplicationCoreResources", CServiceManager.Instance.ApplicationResourceAssembly, "CommonDialogFilter.AllDocFls");
			
			m_lines = new FilterLines();
		}

		public static FileFilter FromFilter(string filter)
		{
			FileFilter ff = new FileFilter();
			ff.ParseFilter(filter);
			return ff;
		}

		public override string ToString()
		{
			string result = "";
			// A separator follows every line and the last one is then cut off; with no lines the
			// result stays empty. Example: lines X and Y give "X|Y|", which becomes "X|Y".
			foreach(FilterLine line in m_lines)
			{
				result += line.ToString() + FileFilter._FILTER_LINE_SEPARATOR;
			}
			if (result != null && result.Length > 0)
				result = result.Remove(result.Length - 1, 1);
			return result;
		}

		public FilterLines Lines
		{
			get { return m_lines; }
		}

		public FilterExtensions GetFilterExtensions()
		{
			return this.GetFilterExtensions(true);
		}

		#region Protected Methods
		/// <summary>
		/// Parse an active filter
		/// e.g. "Text files (*.txt)|*.txt|RTF files (*.rtf)|*.rtf"
		/// </summary>
		protected virtual void ParseFilter(string filter)
		{
			// filter must not be null, since Split is called on it directly.
			string[] filterLines = filter.Split(new char[] { FileFilter._FILTER_LINE_SEPARATOR });
			if (filterLines != null && filterLines.Length > 1)
			{
				// Each odd index is paired with the element before it. Text without a separator
				// yields no lines, and an odd element count leaves a trailing description unused.
				// Example: "T|*.t|R|*.r" splits into four parts, giving the pairs (0,1) and (2,3).
				for (int i = 1; i < filterLines.Length; i += 2)
				{
					// The pair is rejoined so that FilterLine parses it in the same single-line
					// format it accepts on its own.
					FilterLine line = FilterLine.FromFilterLine(
						filterLines[i-1] + FileFilter._FILTER_LINE_SEPARATOR + filterLines[i]);
					if (line != null)
						m_lines.Add(line);
				}
			}
		}

		/// <summary>
		/// Get all filter extensions in filter lines,
		/// to create a all supported files filter line
		/// </summary>
		protected FilterExtensions GetFilterExtensions(bool AllFilesExtValid)
		{
			FilterExtensions allFilters = new FilterExtensions();
			// Extensions are appended in line order, and no duplicate check is made at this level.
			foreach(FilterLine line in m_lines)
			{
				allFilters.AddRange(line.Extensions.ToArray());
			}
			// Passing false drops "*" so that the result lists concrete types only; the public
			// overload passes true and keeps it.
			if (!AllFilesExtValid && allFilters.Contains("*"))
			{
				allFilters.Remove("*");
			}
			return allFilters;
		}

		#endregion
		#region Public Filters
		public void AddAllSupportedFilesFilterLine()
		{
			// Priority 3 is the highest used here, so after sorting this line comes before
			// all-documents (2), package groups (1), single types (0) and all files (-1).
			FilterLine allSupportedFilterLine = new FilterLine(3);
			allSupportedFilterLine.Extensions.AddRange(this.GetFilterExtensions(false).ToArray());
			allSupportedFilterLine.Description = _AllSupportedFiles + " (" + allSupportedFilterLine.GetFullExtensions() + ")";
			m_lines.Add(allSupportedFilterLine);
		}

		public void AddAllFilesFilterLine()
		{
			// Priority -1 is the lowest used here, so this line sorts last.
			FilterLine allFilterLine = new FilterLine(-1);
			allFilterLine.Extensions.Add("*");
			allFilterLine.Description = _AllFiles + " (" + allFilterLine.GetFullExtensions() + ")";
			m_lines.Add(allFilterLine);
		}

		public void AddDocumentExtensionsFilterLines(DocumentExtensionInfo[] extensions)
		{
			if (extensions != null)
			{
				// tmpLines collects the summary lines and docLines the single-type lines; they are
				// appended in that order at the end.
				FilterLines tmpLines = new FilterLines();
				FilterLines docLines = new FilterLines();
				ArrayList packageIDs = new ArrayList();
				foreach(DocumentExtensionInfo extension in extensions)
					if (!packageIDs.Contains(extension.PackageID)) packageIDs.Add(extension.PackageID);
				for (int i = 0; i < packageIDs.Count; i++)
				{
					string packageID = (string)packageIDs[i];
					FilterLines packageLines = new FilterLines();
					FilterLine packageLine = null;
					foreach(DocumentExtensionInfo extension in extensions)
					{
						if (extension.PackageID == packageID)
						{
							// Each matching extension gets its own line with the default priority
							// 0.
							packageLine = new FilterLine();
							packageLine.Extensions.Add(extension.FileExtension);
							packageLine.Description = extension.DocumentTypeName + " (" + packageLine.GetFullExtensions() + ")";
							packageLines.Add(packageLine);
						}
					}
					docLines.AddRange(packageLines.ToArray());
					// A package group line is only made when the package has more than one
					// extension. A single extension would just repeat its own line.
					if (packageLines.Count > 1)
					{
						packageLine = new FilterLine(1);
						FilterExtensions documentExtensions = new FilterExtensions();
						foreach(FilterLine tmp in packageLines) documentExtensions.AddRange(tmp.Extensions.ToArray());
						packageLine.Extensions.AddRange(documentExtensions.ToArray());
						packageLine.Extensions.Sort();
						packageLine.Description = _AllPackageDocumentFiles.Replace("%package%", packageID) + " (" + packageLine.GetFullExtensions() + ")";
						tmpLines.Add(packageLine);
					}
				}
				// Example: extensions x and y from package P1 and z from P2 give docLines x, y, z.
				// P1 gets a group line (x;y). Because there are two packages, an all-documents
				// line (x;y;z) is placed at the front of tmpLines.
				if (packageIDs.Count > 1)
				{
					FilterLine filter = new FilterLine(2);
					FilterExtensions allFilters = new FilterExtensions();
					foreach (FilterLine line in docLines)
						allFilters.AddRange(line.Extensions.ToArray());
					filter.Extensions.AddRange(allFilters.ToArray());
					filter.Extensions.Sort();
					filter.Description = _AllDocumentFiles + " (" + filter.GetFullExtensions() + ")";
					tmpLines.Insert(0, filter);
				}
				// An empty extensions array reaches here with nothing to add.
				m_lines.AddRange(tmpLines.ToArray());
				m_lines.AddRange(docLines.ToArray());
			}
		}

		public void AddPackageCategoriesFilterLines(string[] packageIDs, params ELDENIA.ADK.UI.Registration.DocumentExtensionCategory[] categories)
		{
			if (packageIDs != null)
			{
				ArrayList extensions = new ArrayList();
				foreach (string packageID in packageIDs)
				{
					// Selects the documentExtension nodes of the package whose id attribute
					// matches. Each node's fileExtension attribute is then resolved to its
					// DocumentExtensionInfo.
					CRegistryNodeList nodes = CRegistryServiceProvider.Instance.SelectNodes("//package[@id='" + packageID + "']/documentManagements/documentManagement/documentExtensions/documentExtension");
					foreach(CRegistryNode node in nodes)
					{
						DocumentExtensionInfo extension = ELDENIA.ADK.UI.DocumentManagementBase.GetDocumentExtension(node.Attributes["fileExtension"]); 
						// With no categories given, every extension of the package is kept.
						if (categories != null && categories.Length > 0)
						{
							foreach(ELDENIA.ADK.UI.Registration.DocumentExtensionCategory category in categories)
							{
								// The break stops the same extension from being added twice when
								// categories contains repeats.
								if (category == extension.DocumentCategory)
								{
									extensions.Add(extension);
									break;
								}
							}
						}
						else extensions.Add(extension);
					}
				}
				this.AddDocumentExtensionsFilterLines((DocumentExtensionInfo[])extensions.ToArray(typeof(DocumentExtensionInfo)));
			}
		}

		public void AddPackageCategoriesFilterLines(params ELDENIA.ADK.UI.Registration.DocumentExtensionCategory[] categories)
		{
			ArrayList extensions = new ArrayList();
			// A null categories array queries nothing, so nothing is added. An empty one keeps
			// every extension of every package.
			if (categories != null)
			{
				CRegistryNodeList nodes = CRegistryServiceProvider.Instance.SelectNodes("//package/documentManagements/documentManagement/documentExtensions/documentExtension");
				foreach(CRegistryNode node in nodes)
				{
					DocumentExtensionInfo extension = ELDENIA.ADK.UI.DocumentManagementBase.GetDocumentExtension(node.Attributes["fileExtension"]); 
					if (categories.Length > 0)
					{
						foreach(ELDENIA.ADK.UI.Registration.DocumentExtensionCategory category in categories)
						{
							if (category == extension.DocumentCategory)
							{
								extensions.Add(extension);
								break;
							}
						}
					}
					else extensions.Add(extension);
				}
			}
			this.AddDocumentExtensionsFilterLines((DocumentExtensionInfo[])extensions.ToArray(typeof(DocumentExtensionInfo)));
		}

		public void AddIntegrationPackageCategoriesFilterLines(string iPackageID, params ELDENIA.ADK.UI.Registration.DocumentExtensionCategory[] categories)
		{
			ArrayList extensions = new ArrayList();
			// Only document managements whose integrationPackage attribute equals iPackageID
			// contribute; a null or empty categories array keeps all their extensions.
			CRegistryNodeList nodes = CRegistryServiceProvider.Instance.SelectNodes("//package/documentManagements/documentManagement[@integrationPackage='" + iPackageID + "']/documentExtensions/documentExtension");
			foreach(CRegistryNode node in nodes)
			{
				DocumentExtensionInfo extension = ELDENIA.ADK.UI.DocumentManagementBase.GetDocumentExtension(node.Attributes["fileExtension"]); 
				if (categories != null && categories.Length > 0)
				{
					foreach(ELDENIA.ADK.UI.Registration.DocumentExtensionCategory category in categories)
					{
						if (category == extension.DocumentCategory)
						{
							extensions.Add(extension);
							break;
						}
					}
				}
				else extensions.Add(extension);
			}
			this.AddDocumentExtensionsFilterLines((DocumentExtensionInfo[])extensions.ToArray(typeof(DocumentExtensionInfo)));
		}
		#endregion
	}

	public class FilterLine : IComparable
	{
		protected string m_description;
		protected FilterExtensions m_extensions;
		/// <summary>
		/// Defaults to 0 unless the priority constructor is used; CompareTo orders lines by this
		/// value first.
		/// </summary>
		protected int m_SortingPriority;

		public FilterLine()
		{
			m_extensions = new FilterExtensions();
		}

		public FilterLine(int sortingPriority) : this()
		{
			m_SortingPriority = sortingPriority;
		}

		public static FilterLine FromFilterLine(string filterLine)
		{
			FilterLine fl = new FilterLine();
			fl.ParseFilterLine(filterLine);
			return fl;
		}

		public string Description
		{
			get { return m_description; }
			set { m_description = value; }
		}

		public int SortingPriority
		{
			get { return m_SortingPriority; }
		}

		public FilterExtensions Extensions
		{
			get { return m_extensions; }
		}

		/// <summary>
		/// Parse a single filter line
		/// e.g. "Text files (*.txt)|*.txt"
		/// </summary>
		protected virtual void ParseFilterLine(string filter)
		{
			// The input must contain a separator. Without one the line keeps a null description
			// and no extensions.
			string[] parts = filter.Split(new char[] { FileFilter._FILTER_LINE_SEPARATOR });
			if (parts != null && parts.Length > 1)
			{
				Description = parts[0];
				string[] extensions = parts[1].Split(new char[] { FileFilter._FILTER_EXTENSION_SEPARATOR });
				foreach(string extension in extensions)
				{
					// Repeated patterns within one line are stored only once.
					if (!m_extensions.Contains(extension))
						m_extensions.Add(extension);
				}
			}
		}

		public string GetFullExtensions()
		{
			// Starts as null: in C#, null + string yields the string. With no extensions it stays
			// null, and ToString then ends with the bare separator.
			string result = null;
			foreach(FilterExtension extension in m_extensions)
			{
				result += extension.GetFullExtension() + FileFilter._FILTER_EXTENSION_SEPARATOR;
			}
			if (result != null)
				result = result.Remove(result.Length - 1, 1);
			return result;
		}

		public override string ToString()
		{
			return m_description + FileFilter._FILTER_LINE_SEPARATOR + GetFullExtensions();
		}

		public int CompareTo(object obj)
		{
			FilterLine other = obj as FilterLine;
			if (other != null)
			{
				// Higher priorities sort first, which gives a descending order.
				if (other.SortingPriority > SortingPriority)
					return 1;
				if (other.SortingPriority < SortingPriority)
					return -1;
				// Equal priorities fall back to a culture-sensitive comparison of the
				// descriptions.
				return string.Compare(Description, other.Description);
			}
			// Any object that is not a FilterLine compares as equal.
			return 0;
		}
	}

	/// <summary>
	/// Carries the position and the item involved in a collection change. Both values are fixed
	/// when the instance is constructed.
	/// </summary>
	public class CollectionEventArgs : EventArgs
	{
		private readonly int m_index;
		private readonly object m_item;

		public CollectionEventArgs(int index, object item)
		{
			m_index = index;
			m_item = item;
		}

		public int Index
		{
			get { return m_index; }
		}

		public object Item
		{
			get { return m_item; }
		}
	}
}
