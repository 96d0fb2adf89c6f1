/*
 * Declares the enums, delegates and interfaces shared across the UI layer for action history,
 * document dialogs, drag sources, toolbars, start-up screens and change notifications. None of
 * them contains logic.
 */
using System.Drawing;
using System.Windows.Forms;

namespace ELDENIA.ADK.UI
{
    public enum ActionHistoryUpdateType
    {
        Unspecified = 0,
        Do = 1,
        Undo = 2,
        Add = 3,
        Remove = 4,
    }

    /// <summary>
    /// Callback that receives a status text and an integer progress value.
    /// </summary>
    public delegate void ConversionProgressNotificationDelegate(string progressText, int progressValue);

    public enum DialogType
    {
        NewDocument = 0,
        OpenDocument = 1,
    }

    public enum DocumentCompatibility
    {
        Identical = 0,
        Compatible = 1,
        Incompatible = 2,
        Unknown = 3,
    }

    public enum DocumentType
    {
        Backup = 0,
        Foreign = 1,
        Native = 2,
    }

    public enum EditMode
    {
        ReadOnly = 0,
        ReadWrite = 1,
        Undefined = 2,
    }

    public enum FrameworkFunctionalAreas
    {
        DataAccessSP = 0,
        MDITabSP = 1,
        MenuSP = 2,
        ResourceSP = 3,
        StateSP = 4,
        StatusBar = 5,
        ToolWindowsSP = 6,
        UserPreferencesSP = 7,
        ExplorerTW = 8,
        OutputTW = 9,
        PropertyTW = 10,
        TaskListTW = 11,
        XRefTW = 12,
        Navigation = 13,
        EditorWindows = 14,
        Graphics = 15,
        Help = 16,
        LocalSettings = 17,
        ExceptionLogDriver = 18,
        InitializationDriver = 19,
        MDIParent = 20,
        ParentFormDriver = 21,
    }

    public interface IActionHistoryContext
    {
        bool IsHistoryEnabled { get; }

        ActionHistory History { get; }

        ActionHistoryPath GetRootPath();

        /// <summary>
        /// objName defaults to null, so callers may pass only the root path.
        /// </summary>
        object GetContextByRootPath(ActionHistoryPath path, string objName = null);
    }

    public interface IActionHistoryItem
    {
        string Name { get; }

        bool CanDo { get; }

        /// <summary>
        /// Do and Undo each return a bool result, and each has a CanDo or CanUndo property
        /// alongside it.
        /// </summary>
        bool Do();

        bool CanUndo { get; }

        bool Undo();
    }

    public interface IDocumentDialog
    {
        DialogType DialogType { get; }

        void SetFilePath(string filePath);

        /// <summary>
        /// Receives an argument array and returns the WinForms DialogResult of the shown dialog.
        /// </summary>
        DialogResult ShowDocumentDialog(object[] args);
    }

    public interface IDragSource
    {
        /// <summary>
        /// Receives the point where a drag would start, so an implementer can refuse a drag by
        /// location.
        /// </summary>
        bool CanDrag(Point startLocation);

        object GetData();

        DragDropEffects GetEffects();
    }

    public interface IStartUpScreenDialog
    {
        string DialogLabel { get; }

        string IconKey { get; }
    }

    public interface IToolBarControlItem
    {
        int Order { get; }
    }

    public enum ManagementUpdate
    {
        Begin = 0,
        Cancel = 1,
        End = 2,
    }

    /// <summary>
    /// Handlers receive the sender and one ManagementUpdate value: Begin, Cancel or End.
    /// </summary>
    public delegate void ManagementUpdateEventHandler(object sender, ManagementUpdate update);

    public enum ModificationType
    {
        Insert = 0,
        Update = 1,
        UpdateHierarchical = 2,
        Delete = 3,
        UpdateParentHierarchical = 4,
    }

    public delegate void OpenCurrentObjectEventHandler(object sender, OpenCurrentObjectEventArgs e);

    public enum OpenCurrentObjectType
    {
        Dialog = 0,
        Framework = 1,
        Package = 2,
        Editor = 3,
    }

    /// <summary>
    /// Tells which data-access port a load notification concerns; the workspace service clears
    /// different opened flags depending on this value.
    /// </summary>
    public enum PackageType
    {
        Document = 0,
        Integration = 1,
    }
}
