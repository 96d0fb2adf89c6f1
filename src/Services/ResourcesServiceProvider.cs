using System;
using System.Collections.Generic;
using System.IO;
using System.Resources;
using System.Windows.Forms;

using ELDENIA.ADK.UI.Registration;
using ELDENIA.ADK.UI.States;


namespace ELDENIA.ADK.UI.Services
{
  /// <summary>
  /// Manages application resources like text and image resources.
  /// </summary>
  [ServiceProvider(ServiceStartup.AutoOnCreate, "CRegistryServiceProvider", "CStateServiceProvider")]
  public class ResourcesServiceProvider : IDisposable
  {
    #region Construction and Destruction

    /// <summary>
    /// Initializes a new instance of the <see cref="ResourcesServiceProvider" /> class.
    /// </summary>
    public ResourcesServiceProvider()
    {
      m_manager = CServiceManager.Instance;
      m_registry = CRegistryServiceProvider.Instance;
      m_state = CStateServiceProvider.Instance;
      m_resources = new SortedList<string, ResourceManager>();
      // The default package's text is loaded at construction, so ApplicationResources works before
      // any document is open.
      LoadPackageTextResources(CServiceManager.DefaultPackage);
      m_state.SubscribeState(State_DocumentLoaded, "DataAccess_DocumentLoaded", true);
    }

    #region IDisposable Methods

    /// <summary>
    /// <see cref="IDisposable.Dispose" /> implementation.
    /// </summary>
    void IDisposable.Dispose()
    {
      m_state.UnsubscribeState(State_DocumentLoaded, "DataAccess_DocumentLoaded");
    }
    #endregion

    #endregion

    #region Public Properties

    /// <summary>
    /// Gets the singleton instance of the resources manager.
    /// </summary>
    public static ResourcesServiceProvider Instance { get { return (ResourcesServiceProvider)CServiceManager.Instance.Services[typeof(ResourcesServiceProvider)]; } }

    #endregion

    #region CSysUI Interface Methods

    /// <summary>
    /// Gets the data access interface.
    /// </summary>
    protected CDataAccessServiceProvider DataAccess {
      get {
        // The data access service is fetched on first use and then kept.
        if (m_dasp == null) {
          m_dasp = CDataAccessServiceProvider.Instance;
        }
        return m_dasp;
      }
    }

    /// <summary>
    /// Gets the application resources.
    /// </summary>
    public ResourceManager ApplicationResources
    {
      get
      {
        // This is null when the default package declares no textResource.
        if (m_resources.ContainsKey(CServiceManager.DefaultPackage))
          return m_resources[CServiceManager.DefaultPackage];
        else
          return null;
      }
    }

    /// <summary>
    /// Gets a specific text string in the application resources.
    /// </summary>
    public string ApplicationResourcesString(string name) {
      try {
        if (ApplicationResources != null) {
          return ApplicationResources.GetString(name);
        }
      }
      catch { }
      // Only exceptions turn into "". A name missing from a loaded table comes back from GetString
      // as null.
      return "";
    }

    /// <summary>
    /// Gets the document package resources if a package is loaded, null otherwise.
    /// </summary>
    public ResourceManager PackageResources
    {
      get
      {
        // This is null when no document is loaded, or when its package's table has not been loaded
        // into the cache.
        if (DataAccess.DocumentPort.IsLoaded && m_resources.ContainsKey(DataAccess.DocumentPort.DocumentPackageID))
          return m_resources[DataAccess.DocumentPort.DocumentPackageID];
        else
          return null;
      }
    }

    /// <summary>
    /// Gets a specific text string in the loaded document package resources.
    /// </summary>
    public string PackageResourcesString(string name) {
      try {
        if (PackageResources != null) {
          return PackageResources.GetString(name);
        }
      }
      catch { }
      return "";
    }

    /// <summary>
    /// Gets the integration package resources if a package is loaded, null otherwise.
    /// </summary>
    public ResourceManager IntegrationResources {
      get {
        if (DataAccess.IntegrationPort.IsLoaded && m_resources.ContainsKey(DataAccess.IntegrationPort.DocumentPackageID))
          return m_resources[DataAccess.IntegrationPort.DocumentPackageID];
        else
          return null;
      }
    }

    /// <summary>
    /// Gets a specific text string in the loaded integration package resources.
    /// </summary>
    public string IntegrationResourcesString(string name) {
      try {
        if (IntegrationResources != null) {
          return IntegrationResources.GetString(name);
        }
      }
      catch { }
      return "";
    }

    /// <summary>
    /// Gets a specific text string in the resources of the package with the specified id.
    /// </summary>
    public string PackageResourcesString(string packageId, string name)
    {
      try {
        // An unknown package id throws KeyNotFoundException, which ends up as "".
        return m_resources[packageId].GetString(name);
      }
      catch { }
      return "";
    }

    /// <summary>
    /// Lookup order is document package, then integration package, then application. The first
    /// non-null string wins. A missing resource set in a package table is skipped so the lookup can
    /// fall back; any other failure gives "".
    /// </summary>
    public string ResourcesString(string name) {
      try {
        string value = null;
        try {
          if (PackageResources != null) {
            value = PackageResources.GetString(name);
          }
        }
        catch (MissingManifestResourceException) { 
        }
        try {
          if(value == null && IntegrationResources != null) {
            value = IntegrationResources.GetString(name);
          }
        }
        catch (MissingManifestResourceException) { 
        }
        // The application lookup has no inner catch, so a failure there ends the whole lookup with
        // "".
        if (value == null && ApplicationResources != null) {
          value = ApplicationResources.GetString(name);
        }
        return value ?? "";
      } catch {
      }
      return "";
    }


    /// <summary>
    /// Open a resource file belonging to the specified package.
    /// </summary>
    /// <param name="resId">The resId of the resource file in the
    /// package registration file.</param>
    /// <param name="packageId">The package id.</param>
    /// <returns>The stream to read the resource file.</returns>
    public Stream GetPackageResourceFile(string resId, string packageId)
    {
      // Both ids are placed inside single-quoted XPath literals and must not contain apostrophes.
      var pkgFile = m_registry.SelectSingleNode("//applicationPackages/package[@id='" + packageId + "']/resources/resourceFile[@id='" + resId + "']");
      if (pkgFile != null) {
        // Enum.Parse is case-sensitive and throws for an unknown type name; this method does not
        // catch it.
        ResourceFileType type = (ResourceFileType)Enum.Parse(typeof(ResourceFileType), pkgFile.Attributes["type"]);
        switch (type) {
          case ResourceFileType.LOOSE:
            // The path is relative to the package folder. The caller owns the returned stream and
            // must dispose it.
            return new FileStream(Path.Combine(GetPackagePath(packageId), pkgFile.Attributes["path"]), FileMode.Open, FileAccess.Read);

          case ResourceFileType.EMBEDDEDRESOURCE: {
              var assemblyName = pkgFile.Attributes["assembly"];
              var assembly = ReflectionHelper.ProbeAssembly(assemblyName);
              // GetManifestResourceStream returns null when the assembly has no resource of that
              // name.
              return assembly.GetManifestResourceStream(pkgFile.Attributes["path"]);
            }
        }
      }
      return null;
    }

    public Stream GetDocumentPackageResourceFile(string resId) {
      if (CDataAccessServiceProvider.Instance.DocumentPort.IsLoaded) {
        return GetPackageResourceFile(resId, CDataAccessServiceProvider.Instance.DocumentPort.DocumentPackageID);
      }
      else {
        throw new System.Exception("Cannot get resource file. Document package not loaded.");
      }
    }

    public Stream GetIntegrationPackageResourceFile(string resId) {
      if (CDataAccessServiceProvider.Instance.IntegrationPort.IsLoaded) {
        return GetPackageResourceFile(resId, CDataAccessServiceProvider.Instance.IntegrationPort.DocumentPackageID);
      }
      else {
        throw new System.Exception("Cannot get resource file. Integration package not loaded.");
      }
    }

    /// <summary>
    /// Gets the path where a package with the specified id is located.
    /// </summary>
    /// <param name="packageId">The package id.</param>
    /// <returns>The package path if the package was found, the application startup path otherwise.</returns>
    protected string GetPackagePath(string packageId)
    {
      // An unregistered package falls back to the application startup folder.
      string path = Application.StartupPath;
      var pkg = m_registry.SelectSingleNode("//applicationPackages/package[@id='" + packageId + "']");
      if (pkg != null)
        path = Path.Combine(path, pkg.Attributes["defaultPath"]);
      return path;
    }

    /// <summary>
    /// Loads the text resources in a registered package.
    /// </summary>
    /// <param name="packageId">The packageId.</param>
    /// <returns>The retrieved resource manager.</returns>
    public ResourceManager LoadPackageTextResources(string packageId)
    {
      // Results are cached per package id. Only the first textResource of a package is used. A
      // package without one returns null and is not cached, so the registry is queried again on
      // the next call.
      if (!m_resources.ContainsKey(packageId)) {
        foreach (CRegistryNode res in m_registry.SelectNodes("//applicationPackages/package[@id='" + packageId + "']/resources/textResource")) {
          var assemblyName = res.Attributes["assembly"];
          var tableName = res.Attributes["table"];
          ResourceManager rm;
          // Tables whose name contains "Localization" are read from the application resource
          // assembly, not from the package assembly.
          if (tableName.Contains("Localization"))
            rm = new ResourceManager(tableName, CServiceManager.Instance.ApplicationResourceAssembly);
          else {
            var assembly = ReflectionHelper.ProbeAssembly(assemblyName);
            rm = new ResourceManager(tableName, assembly);
          }
          m_resources.Add(packageId, rm);
          return rm;
        }
        return null;
      }
      else
        return m_resources[packageId];
    }
    #endregion

    #region State Events
    /// <summary>
    /// Processes the <i>Document Loaded</i> state events.
    /// </summary>
    /// <param name="state">The event source state.</param>
    private void State_DocumentLoaded(StateBase state)
    {
      var stateCast = state as DataAccess_DocumentLoaded;
      if (stateCast != null) {
        try {
          CDataAccessServiceProvider dasp = CDataAccessServiceProvider.Instance;
          // Only a load is handled. An unload leaves cached tables in place for reuse.
          if (stateCast.Value) {
            // Package ids are joined with dots, e.g. "Core" and "Ext" give "Core.Ext".
            m_package = String.Join(".", dasp.DocumentPackages);
            // Load resources file. For both, in case of a short circuit.
            if (dasp.DocumentPort.IsLoaded) {
              LoadPackageTextResources(dasp.DocumentPort.DocumentPackageID);
            }
            if (dasp.IntegrationPort.IsLoaded) {
              LoadPackageTextResources(dasp.IntegrationPort.DocumentPackageID);
            }
          }
        }
        catch (Exception ex) {
          // Errors are reported, not rethrown, so one failing load does not break the state
          // notification.
          CReports.ReportError(ex);
        }
      }
    }
    #endregion

    #region Protected Member Variables

    /// <summary>Contains the service manager instance.</summary>
    protected CServiceManager m_manager;
    protected CRegistryServiceProvider m_registry;
    protected CStateServiceProvider m_state;
    protected string m_package;
    protected SortedList<string, ResourceManager> m_resources;
    #endregion

    #region Private Member Variables
    /// <summary>The data access port.</summary>
    private CDataAccessServiceProvider m_dasp;

    #endregion
  }
}
