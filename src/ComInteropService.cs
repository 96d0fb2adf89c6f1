/*
 * Declares enums that carry platform SDK constants for active-object registration, type-library
 * registration and running object table flags. It also declares the dispatch interface through
 * which COM clients open or close a document, activate the application, or call a service method
 * by name.
 */
using System;
using System.Runtime.InteropServices;

using Microsoft.Win32;

using ELDENIA.ADK.UI;
using ELDENIA.ADK.UI.Services;

namespace ELDENIA.ADK
{
    enum ActiveObjectFlag : uint
    {
        ACTIVEOBJECT_STRONG,
        ACTIVEOBJECT_WEAK,
    }

    /* These are constants from the platform SDK that were put into a C# context */
    enum REGKIND : int
    {
        REGKIND_DEFAULT = 0,
        REGKIND_REGISTER = 1,
        REGKIND_NONE = 2,
    }

    /// <summary>
    /// The values 0x1 and 0x2 are single bits, so the two flags can be combined with a bitwise OR.
    /// </summary>
    enum RotFlag : int
    {
        NONE = 0,
        ROTFLAGS_REGISTRATIONKEEPSALIVE = 0x1,
        ROTFLAGS_ALLOWANYCLIENT = 0x2
    }

    /// <summary>
    /// Late-bound clients call members by these dispatch IDs, so IDs 1 to 4 must keep their numbers
    /// if members are renamed or reordered.
    /// </summary>
    [ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIDispatch),
    Guid("E6E5FFFE-E54C-4370-9741-B89F6B3B2DF8")]
    public interface IApplicationServerService
    {
        [DispId(1)]
        void OpenDocument(string fullPath, Object[] args);

        [DispId(2)]
        void CloseDocument();

        [DispId(3)]
        void Activate();

        [DispId(4)]
        void RunServiceMethod(string service, string methodName, Object[] arg);
    }
}
