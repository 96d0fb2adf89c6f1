namespace ELDENIA.ADK.UI.Services
{
	using System;
	using System.Xml;
	using System.IO;
	using System.Diagnostics;
	using ELDENIA.ADK.UI.Registration;
	using System.Threading;

	/// <summary>
	/// A service that contains convenient methods to access configuration information 
	/// from the LocalSettings.xml file.
	/// </summary>
	/// <remarks>
	///	<para>The LocalSettings file is a physical document located in the application data folder.
	///This file contains local machine specific settings information, like UI layout and size.
	///Local settings information is publicly accessible through <see cref="LocalSettingsServiceProvider"/> instance.</para>
	///	<para>LocalSettings.xml contains a collection of "package" elements. Each package is named with unique id.
	///Initial structure is built dynamically when the file does not exist yet, one package element
	///for each package found in the registry service.</para>
	///	<para>A package may define a "localSettingsTemplate" resource in the registry. Its "assembly"
	///and "name" attributes identify an embedded resource whose content is used as the initial
	///content of the package element.</para>
	///	<para>Local Settings Service supports the following API:</para>
	///	<list type="bullet"><item>
	///		<term><see cref="ResetLocalSettings"/></term>
	///		<description>Causes to rebuild the initial structure of LocalSettings.xml.
	///		This API removes all data, that was set to the LocalSettings.xml.</description></item><item>
	///		<term><see cref="GetLocalSettings"/></term>
	///		<description>The API returns an <see cref="XmlNode"/> of the requested setting element
	///		within the package element, creating it if it does not exist.</description></item><item>
	///		<term><see cref="GetLocalSettingsXml"/></term>
	///		<description>The API returns the inner xml of the requested setting element.</description></item><item>
	///		<term><see cref="SetLocalSettings"/></term>
	///		<description>The API replaces the content of the requested setting element with the given
	///		xml and saves the document in LocalSettings.xml on local file system.</description></item><item>
	///		<term><see cref="SetLocalSettingsXml"/></term>
	///		<description>Same as <see cref="SetLocalSettings"/>, taking the xml as a string.</description></item>
	///	</list>
	///<h2 id="Local_Settigs_Examples">Local Settings Examples</h2>
	///<code lang="XML">
	///		<![CDATA[
	///<localSettings>
	///	<package id="com.example.Core.Layout.UI.MainFrame">
	///		<mainframelayout windowstate="Maximized" height="100" width="100" 
	///		xloc="" yloc="" toolbarsrow="0" mdimainhwnd="0" />
	///	</package>
	///	<package id="com.example.Core.Layout.UI.ControlList">
	///		<visiblerows rows="5" />
	///	</package>
	///</localSettings>
	///			]]>
	///</code>
	///</remarks>
	[ServiceProviderAttribute(ServiceStartup.Load, new string[]{"CRegistryServiceProvider"})]
	public class LocalSettingsServiceProvider : IDisposable
	{
		/// <summary>
		/// The name of the Local settings file.
		/// </summary>
		private const string m_filename = "LocalSettings.xml";

		/// <summary>
		/// This prefix is used as a prefix to refer the root of a path within LocalSettings document.
		/// </summary>
		private const string m_XPathPrefix = "//localSettings/package";

		// Each IOException adds a 1.5 s pause, so fifteen failed attempts wait about 22.5 s. Other
		// errors are retried without a pause.
		private const int FILE_ACCESS_COLLISION_NUMBER_OF_ATTEMPTS = 15;

		/// <summary>
		///	Holds the CServiceManager instance.
		/// </summary>
		protected CServiceManager m_manager;
		/// <summary>
		///	Holds the registry instance.
		///	Local settings are dependent on proper information provided by the Registry.
		/// </summary>
		protected CRegistryServiceProvider m_registry;

		/// <summary>
		///	Holds the FileInfo instance.
		/// </summary>
		private FileInfo                 m_file = null;

		/// <summary>
		/// Holds the XmlDocument instance.
		/// </summary>
		private XmlDocument              m_document = null;

		/// <summary>
		/// Holds the FileStream instance
		/// </summary>
		private FileStream               m_stream = null;

		/// <summary>
		/// Last write timestamp.
		/// </summary>
		private DateTime                 m_lastWriteStamp;

		/// <summary>
		/// Occurs when Local Settings have been rebuilt (re-initialized).
		/// </summary>
		public event EventHandler LocalSettingsReset;

		/// <summary>
		/// Creates a new instance of the <see cref="LocalSettingsServiceProvider"/> type.
		/// </summary>
		public LocalSettingsServiceProvider()
		{
			m_manager = CServiceManager.Instance;
			m_registry = CRegistryServiceProvider.Instance;
			// Loading in the constructor creates the file from the template as soon as the service
			// starts, if the file is missing.
			LoadLocalSettings();
		}

		#region IDisposable implementation

		/// <summary>
		/// Performs a disposing of the object resources.
		/// </summary>
		void IDisposable.Dispose()
		{
			// Only the file stream is closed; the loaded document stays in memory.
			if (m_stream != null)
			{
				m_stream.Close();
			}
		}

		#endregion // IDisposable implementation

		/// <summary>
		/// Provides simple way to access LocalSettingsServiceProvider object.
		/// </summary>
		/// <returns>An instance of <see cref="LocalSettingsServiceProvider"/></returns>
		public static LocalSettingsServiceProvider Instance
		{
			get { return (LocalSettingsServiceProvider) CServiceManager.Instance.Services[typeof(LocalSettingsServiceProvider)]; }
		}

		/// <summary>
		/// Provides the location of folder where local settings file is stored.
		/// </summary>
		/// <returns>A string representing the full path to the folder containing local settings file.</returns>
		public string LocalSettingsFolder
		{
			get
			{
				return ADKSetup.ApplicationDataFolder;
			}
		}

		/// <summary>
		/// Causes the local settings to be rebuilt or reinitialized.
		/// </summary>
		public void ResetLocalSettings()
		{
			FileInfo file = GetFile();
			// The stream this service holds open is closed before the template is rewritten, so
			// its own handle does not block the write.
			if (m_stream != null)
			{
				m_stream.Close();
			}

			CheckFile(file, true);
			try
			{
				LoadDocument(file);
			}
			catch (Exception ex)
			{
				// Load errors after a reset are reported instead of thrown, and the reset event is
				// raised anyway.
				CReports.ReportError(this, ex);
			}

			OnLocalSettingsReset();
		}

		/// <summary>
		/// Returns the specified local settings.
		/// </summary>
		/// <param name="packageId">Package-ID name of local settings to search for.</param>
		/// <param name="name">Name of local settings to search for.</param>
		/// <returns>SettingsXml</returns>
		public XmlNode GetLocalSettings(string packageId, string name)
		{
			// Reloads from disk if the file was written by someone else since the last load or
			// save.
			XmlDocument doc = LoadLocalSettings();
			if (doc != null)
			{
				// A missing setting element is created in memory only. It is written to disk only
				// when a Set method saves.
				return SelectSingleNode(doc, packageId, name);
			}
			return null;
		}

		/// <summary>
		/// Returns xml text of the specified local settings.
		/// </summary>
		/// <param name="packageId">Package-ID name of local settings to search for.</param>
		/// <param name="name">Name of local settings to search for.</param>
		/// <returns>SettingsXml</returns>
		public string GetLocalSettingsXml(string packageId, string name)
		{
			XmlNode localSettings = GetLocalSettings(packageId, name);
			if (localSettings != null)
			{
				return localSettings.InnerXml;
			}
			return null;
		}

		/// <summary>
		/// Sets the specified local settings.
		/// </summary>
		/// <param name="packageId">Package-ID name of local settings to search for.</param>
		/// <param name="name">Name of local settings to search for.</param>
		/// <param name="fragment">Document fragment.</param>
		public void SetLocalSettings(string packageId, string name, XmlNode fragment)
		{
			SetLocalSettingsXml(packageId, name, fragment.OuterXml);
		}

		/// <summary>
		/// Sets the specified local settings.
		/// </summary>
		/// <param name="packageId">Package-ID name of local settings to search for.</param>
		/// <param name="name">Name of local settings to search for.</param>
		/// <param name="xmlFragment">Xml fragment.</param>
		public void SetLocalSettingsXml(string packageId, string name, string xmlFragment)
		{
			XmlDocument doc = LoadLocalSettings();
			if (doc != null)
			{
				XmlDocumentFragment fragment = doc.CreateDocumentFragment();
				// Invalid xml throws here, before the existing content is removed.
				fragment.InnerXml = xmlFragment;
				XmlNode element = SelectSingleNode(doc, packageId, name);
				if (element != null)
				{
					// RemoveAll drops the attributes as well as the child nodes of the setting
					// element.
					element.RemoveAll();
					element.AppendChild(fragment);
					SaveLocalSettings();
				}
			}
		}

		/// <summary>
		/// Refreshes and returns a FileInfo object, which represents
		/// the file on file system.
		/// </summary>
		/// <returns>The FileInfo instance for the file.</returns>
		protected FileInfo GetFile()
		{
			if (m_file == null)
			{
				m_file = new FileInfo(Path.Combine(LocalSettingsFolder, m_filename));
			}
			// Refresh makes Exists and LastWriteTime reflect the disk rather than values cached
			// earlier.
			m_file.Refresh();
			return m_file;
		}

		/// <summary>
		/// Checks local settings file existence and writes an XML file template with default local settings data.
		/// </summary>
		/// <param name="file">Local settings file.</param>
		/// <param name="overwriteExisting">whether or not it should overwrite an existing file</param>
		protected void CheckFile(FileInfo file, bool overwriteExisting)
		{
			if (overwriteExisting)
			{
				int attempt = 0;
				bool writeSuccess = false;
				Exception caughtError = null;

				do
				{
					try
					{
						// write file
						WriteXmlFileTemplate(file.FullName);

						// success: fall out of loop
						writeSuccess = true;
					}
					catch (Exception ex)
					{
						// Only IO errors, usually another process holding the file, are worth
						// waiting for.
						if (ex is System.IO.IOException)
						{
							// pause a little to let the other app
							// release its lock on the file.
							Thread.Sleep(1500);
						}

						// output for debug
						Trace.WriteLine(new Exception("---:\r\n", ex));

						caughtError = ex;
					}

					if (writeSuccess)
					{
						break;
					}

					// else, retry, failing eventually after 15 attempts...
				} while (++attempt < FILE_ACCESS_COLLISION_NUMBER_OF_ATTEMPTS);


				if (!writeSuccess)
				{
					// After the last attempt the most recent error is passed on as the inner
					// exception.
					throw new Exception("Cannot write data to local settings document.", caughtError);
				}
			}
			else if (!file.Exists)
			{
				WriteXmlFileTemplate(file.FullName);
			}
		}

		/// <summary>
		/// Writes an XML file template with default local settings data.
		/// </summary>
		/// <param name="fileName">The local settings file.</param>
		protected void WriteXmlFileTemplate(string fileName)
		{
			XmlDocument doc = new XmlDocument();

			doc.AppendChild(doc.CreateElement("localSettings"));
			foreach (CRegistryNode package in m_registry.SelectNodes("//package"))
			{
				var packageId = package.Attributes["id"];

				// create package folder element
				XmlElement element = doc.CreateElement("package");

				// create attribute id
				XmlAttribute attr = doc.CreateAttribute("id");
				attr.InnerText = packageId;
				element.Attributes.Append(attr);

				// set package folder element inner xml with local settings template
				element.InnerXml = GetLocalSettingsTemplate(packageId);

				// attach element to document
				doc.FirstChild.AppendChild(element);
			}

			if (File.Exists(fileName))
			{
				// Resetting the attributes to Archive clears ReadOnly, so Save can overwrite the
				// file.
				File.SetAttributes(fileName, FileAttributes.Archive);
			}
			doc.Save(fileName);
		}

		/// <summary>
		/// Returns local settings template for a given package
		/// </summary>
		/// <param name="packageId">package id</param>
		/// <returns>package local configuration xml string</returns>
		/// <remarks>The template is read from the embedded resource named by the package's
		/// localSettingsTemplate resource in the registry.</remarks>
		protected string GetLocalSettingsTemplate(string packageId)
		{
			CRegistryNode localSettingsTemplate = m_registry.SelectSingleNode("//package[@id='" + packageId + "']/resources/localSettingsTemplate");
			if (localSettingsTemplate != null)
			{
				// Read Xml from package resource
				XmlDocument doc = new XmlDocument();
				// With no resolver, external DTDs and entities are not fetched while loading.
				doc.XmlResolver = null;
				var assembly = ReflectionHelper.ProbeAssembly(localSettingsTemplate.Attributes["assembly"]);
				using (Stream template = ELDENIA.ADK.UI.ResourceHelper.GetManifestResourceStream(
						assembly,
						localSettingsTemplate.Attributes["name"]))
					doc.Load(template);
				// Only the children of the template's root element are used; the root's own name
				// and attributes are dropped.
				return doc.DocumentElement.InnerXml;
			}
			return "";
		}

		/// <summary>
		/// Loads Xml document and defines the attribute of the file on local file system.
		/// </summary>
		/// <param name="file">The FileInfo instance of the local settings file.</param>
		private void LoadDocument(FileInfo file)
		{
			// Clears ReadOnly so that the ReadWrite open succeeds.
			file.Attributes = FileAttributes.Archive;
			// The stream stays open for the lifetime of the service and is reused by
			// SaveLocalSettings. Sharing ReadWrite lets other processes open the same file.
			m_stream = new FileStream(file.FullName, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite);
			m_document = new XmlDocument();
			m_document.XmlResolver = null;
			m_document.Load(m_stream);

			// LoadLocalSettings compares this stamp to detect writes made outside this service.
			m_lastWriteStamp = file.LastWriteTime;
		}

		/// <summary>
		/// Locks a local settings file of local file system.
		/// </summary>
		protected void LockLocalSettings()
		{
			// Locks the whole file range while it is written. Other processes touching that range
			// get IOException until the lock is released.
			m_stream.Lock(0, long.MaxValue);
		}

		/// <summary>
		/// Unlocks a local settings file of local file system.
		/// </summary>
		protected void UnlockLocalSettings()
		{
			m_stream.Unlock(0, long.MaxValue);
		}

		/// <summary>
		/// Saves a local settings in a document and saves the document on the local file system.
		/// </summary>
		protected void SaveLocalSettings()
		{
			FileInfo file = GetFile();
			file.Attributes = FileAttributes.Archive;
			LockLocalSettings();
			try
			{
				// Truncating before saving keeps a shorter document from leaving old bytes at the
				// end of the file.
				m_stream.Position = 0;
				m_stream.SetLength(0);
				m_document.Save(m_stream);
				m_stream.Flush();
			}
			finally
			{
				UnlockLocalSettings();
			}
			// The stamp is taken from the time just set, so the next LoadLocalSettings does not
			// treat this save as an outside change.
			file.LastWriteTime = DateTime.Now;
			m_lastWriteStamp = file.LastWriteTime;
		}

		/// <summary>
		/// This procedure gets called whenever we're asked for the Local Settings document.
		/// It makes certain that the document has been loaded and ready for use.
		/// </summary>
		/// <returns>A <see cref="XmlDocument"/> instance of the local settings file.</returns>
		protected XmlDocument LoadLocalSettings()
		{
			FileInfo file = GetFile();
			if (m_document == null)
			{
				// Writes the template only when the file does not exist yet.
				CheckFile(file, false);
				try
				{
					LoadDocument(file);
				}
				catch (Exception)
				{
					// Reset Local Settings
					ResetLocalSettings();
				}
			}
			else if (file.LastWriteTime > m_lastWriteStamp)
			{
				m_stream.Close();
				m_document = null;
				LoadLocalSettings();
			}

			return m_document;
		}

		/// <summary>
		/// Creates a package folder element and child element.
		/// The child element is empty.
		/// </summary>
		/// <param name="xdoc">Local settings to add element to.</param>
		/// <param name="packageId">Package-ID name of the local settings associated to given package.</param>
		/// <param name="name">Name of the local setting element to added.</param>
		/// <returns><see cref="XmlNode"/> - created element</returns>
		protected XmlNode CreateLocalSettingsElement(XmlDocument xdoc, string packageId, string name)
		{
			XmlNode package = xdoc.SelectSingleNode("//localSettings/package[@id='"+ packageId +"']");
			if (package == null) 
			{
				// create package element
				XmlElement xPackage = xdoc.CreateElement("package");

				// create attribute 
				XmlAttribute xAttr = xdoc.CreateAttribute("id");
				xAttr.Value = packageId;
				xPackage.Attributes.Append(xAttr);
				// A new package element is appended under the localSettings root.
				xdoc.DocumentElement.AppendChild(xPackage);
				
				// create setting element and attach
				XmlElement xSetting = xdoc.CreateElement(name);
				return xPackage.AppendChild(xSetting);
			}

			// create setting element and attach
			XmlElement newSetting = xdoc.CreateElement(name);
			return package.AppendChild(newSetting);
		}

		/// <summary>
		/// Selects the requested node of local settings.
		/// </summary>
		/// <param name="doc">The local settings document.</param>
		/// <param name="packageId">The id of the local settings to search for.</param>
		/// <param name="xmlElementName">The element name to search for.</param>
		/// <returns>The node that was searched for.</returns>
		protected XmlNode SelectSingleNode(XmlDocument doc, string packageId, string xmlElementName)
		{
			// The element name is used as an XPath step, and the first matching element wins.
			XmlNode xmlNd = doc.SelectSingleNode(m_XPathPrefix + "[@id='" + packageId + "']/" + xmlElementName);
			if (xmlNd != null)
			{
				return xmlNd;
			}
			else
			{
				return CreateLocalSettingsElement(doc, packageId, xmlElementName);
			}
		}

		/// <summary>
		/// Raises the <see cref="LocalSettingsReset"/> event.
		/// </summary>
		protected virtual void OnLocalSettingsReset()
		{
			if (LocalSettingsReset != null)
			{
				LocalSettingsReset(this, EventArgs.Empty);
			}
		}
	}
}
