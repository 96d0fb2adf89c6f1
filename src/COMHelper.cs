using System;
using System.Runtime.InteropServices;
using System.Diagnostics.CodeAnalysis;
using Microsoft.Win32;

namespace ELDENIA.ADK {
  /// <summary>
  /// These imports return the HRESULT as an int and raise no exception on failure, so callers must
  /// check the result.
  /// </summary>
  class Oleaut32 {
    [DllImport("oleaut32.dll")]
    public static extern int GetActiveObject(ref Guid clsid, IntPtr reserved,[MarshalAs(UnmanagedType.Interface)] out Object unk);

    [DllImport("oleaut32.dll")]
    public static extern int RegisterActiveObject([MarshalAs(UnmanagedType.IUnknown)] Object punk, ref Guid rclsid, ActiveObjectFlag dwFlags, out int pdwRegister);

    [DllImport("oleaut32.dll")]
    public static extern int RevokeActiveObject(int dwRegister, ref Object pvReserved);

    [DllImport("oleaut32.dll", CharSet = CharSet.Unicode)]
    public static extern int LoadTypeLibEx(string strTypeLibName, REGKIND regKind, [MarshalAs(UnmanagedType.Interface)]out System.Runtime.InteropServices.ComTypes.ITypeLib TypeLib);

    [DllImport("oleaut32.dll", CharSet = CharSet.Unicode)]
    public static extern int RegisterTypeLib(System.Runtime.InteropServices.ComTypes.ITypeLib TypeLib, String szFullPath, String szHelpDirs);
  }

  public static class COMHelper
  {
    public const string PSDispatchGuid = "{00020420-0000-0000-C000-000000000046}";

    /// <summary>
    /// Converts a Guid to a string using the standard output format.
    /// </summary>
    /// <param name="guid">The Guid.</param>
    /// <returns>The output string.</returns>
    public static string GuidToString(Guid guid) {
      // Guid.ToString() gives lowercase digits without braces; the registry keys written below use
      // the braced uppercase form.
      return "{" + guid.ToString().ToUpper() + "}";
    }

    /// <summary>
    /// Gets a Guid associated with a class type.
    /// </summary>
    /// <param name="t">The type.</param>
    /// <returns>The Guid.</returns>
    public static string GetGuidForType(Type t) {
      return GuidToString(t.GUID);
    }

    /// <summary>
    /// Gets a LibId associated with the library for a class type.
    /// </summary>
    /// <param name="t">The type.</param>
    /// <returns>The LibId.</returns>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Interoperability", "CA1404:CallGetLastErrorImmediatelyAfterPInvoke", Justification="This is not p/invoke")]
    public static string GetTypeLibGuidForAssembly(Type t) {
      return GuidToString(Marshal.GetTypeLibGuidForAssembly(t.Assembly));
    }

    /// <summary>
    /// Gets a version for the library for a class type.
    /// </summary>
    /// <param name="t">The type.</param>
    /// <returns>The version.</returns>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Interoperability", "CA1404:CallGetLastErrorImmediatelyAfterPInvoke", Justification="This is not p/invoke")]
    public static string GetTypeLibVersionForAssembly(Type t) {
      // These starting values are always overwritten by the out parameters.
      int major = 1;
      int minor = 0;
      Marshal.GetTypeLibVersionForAssembly(t.Assembly, out major, out minor);
      // For example, major 2 and minor 5 give "2.5".
      return major + "." + minor;
    }

    /// <summary>
    /// Registers an interface type in the registry under HKEY_CLASSES_ROOT\Interface\.
    /// </summary>
    /// <param name="ifType">The type, which must be an interface type and marked with the
    /// <i>Guid</i> attribute.</param>
    public static void RegisterInterface(Type ifType) {

      // CreateSubKey opens an existing key, so registering again overwrites the values in place.
      // Writing under HKEY_CLASSES_ROOT usually needs administrative rights.
      using (RegistryKey rootNode =
        Microsoft.Win32.Registry.ClassesRoot.CreateSubKey("Interface\\"
          + GetGuidForType(ifType))) {
        rootNode.SetValue(null, ifType.Name);

        // Both the ProxyStubClsid and ProxyStubClsid32 keys point at the PSDispatch proxy/stub,
        // which COM then uses to marshal calls on this interface.
        using (RegistryKey stubKey = rootNode.CreateSubKey("ProxyStubClsid"))
          stubKey.SetValue(null, PSDispatchGuid);

        using (RegistryKey stubKey32 = rootNode.CreateSubKey("ProxyStubClsid32"))
          stubKey32.SetValue(null, PSDispatchGuid);

        using (RegistryKey typeLibKey = rootNode.CreateSubKey("TypeLib")) {
          // Ties the interface to the type library of the assembly that declares it.
          typeLibKey.SetValue(null, GetTypeLibGuidForAssembly(ifType));
          typeLibKey.SetValue("Version", GetTypeLibVersionForAssembly(ifType));
        }
      }
    }

    /// <summary>
    /// Unregisters an interface type in the registry under HKEY_CLASSES_ROOT\Interface\.
    /// </summary>
    /// <param name="ifType">The type of the interface to unregister.</param>
    public static void UnregisterInterface(Type ifType) {
      // This overload throws when the key does not exist, so unregistering an interface that was
      // never registered fails.
      Microsoft.Win32.Registry.ClassesRoot.DeleteSubKeyTree("Interface\\"
        + GetGuidForType(ifType));
    }
  }

  /// <summary>
  /// Represents a task with an heuristic to determine if it can be executed.
  /// </summary>
  public class ServerTask {
    #region Construction and destruction
    /// <summary>
    /// Initializes a new instance of the <see cref="ServerTask"/> class.
    /// </summary>
    /// <param name="canDoFunc">The <i>can do</i> function.</param>
    /// <param name="doAct">The action.</param>
    public ServerTask(Func<bool> canDoFunc, Action doAct) {
      m_canDo = canDoFunc;
      m_do = doAct;
    }
    #endregion

    #region Public Properties
    /// <summary>
    /// Gets a value indicating whether the task can be executed.
    /// </summary>
    public bool CanDo {
      // The function runs on every read, so the answer reflects the current state and is never
      // cached.
      get { return m_canDo(); }
    }
    #endregion

    #region Public Methods
    /// <summary>
    /// Does this Task.
    /// </summary>
    public void Do() {
      // Runs the action without consulting CanDo.
      m_do();
    }
    #endregion

    #region Private Members
    /// <summary>
    /// The <i>can do</i> function.
    /// </summary>
    Func<bool> m_canDo;
    /// <summary>
    /// The action.
    /// </summary>
    Action m_do;

    #endregion
  }
}
