/*
 * Records the open editor windows (editor ID, object ID, edit mode) and which one is active, and
 * reopens them on restore through the editor and data-access services. It has no control of its
 * own, so the base class holds null and only these overrides are used.
 */
using System;

using ELDENIA.ADK.UI.Editors;
using ELDENIA.ADK.UI.BusinessClasses;
using ELDENIA.ADK.UI.Services;
namespace ELDENIA.ADK.UI.Layouts
{
	public class EditorsLayout: ControlLayout
	{		
		public EditorsLayout(): base(null)
		{
		}
		
		/// <summary>
		/// Clears the layout first, so it holds only this snapshot. The ActiveEditor entry is added
		/// before the editor entries, and its value equals one of their names,
		/// "editorID[objectID]".
		/// </summary>
		public override void StoreLayout(Layout layout)
		{
			layout.Clear();
			EditorWindow ed = EditorWindowsServiceProvider.Instance.ActiveEditorWindow;
			
			if(ed != null)
			{
				LayoutItem li = new LayoutItem("ActiveEditor", string.Format("{0}[{1}]", ed.Editor.ID, ed.DataObject.ID));
				layout.AddLayoutItem(li);
			}
			
			foreach(EditorWindow ew in EditorWindowsServiceProvider.Instance.EditorWindows)
			{
				LayoutItem editor = new LayoutItem(string.Format("{0}[{1}]", ew.Editor.ID, ew.DataObject.ID), string.Join(";", 
					new string[] {ew.Editor.ID, ew.DataObject.ID, ew.EditorMode.ToString()}));
				layout.AddLayoutItem(editor);
			}
		}

		/// <summary>
		/// Relies on ActiveEditor coming before its editor's entry so the name comparison can
		/// match. Any exception in an entry, such as a missing object or an unparsable mode, skips
		/// only that entry. The active window is activated after all windows are opened.
		/// </summary>
		public override void RestoreLayout(Layout layout)
		{
			string activeEditor = null;
			EditorWindow activeEditorWindow = null;
			
			foreach(LayoutItem li in layout)
			{
				if(li.Name == "ActiveEditor")
				{
					activeEditor = li.Value;
				}
				else
				{
					string[] values = li.Value.Split(';');
					try
					{
						string editor = values[0];
						object obj = CDataAccessServiceProvider.Instance.DocumentPort.DocumentRoot.GetObjectByID(values[1]);
						BCObjectBase bc = (BCObjectBase)CDataAccessServiceProvider.Instance.CreateBusinessClass(obj);
						EditMode mode = (EditMode)Enum.Parse(typeof(EditMode), values[2]);
						EditorWindow ew = EditorWindowsServiceProvider.Instance.OpenEditor(editor, bc, mode);
						if(li.Name == activeEditor)
							activeEditorWindow = ew;
					}
					catch
					{
					}
				}				
			}
			
			if(activeEditorWindow != null)
				activeEditorWindow.Activate();
		}
	}
}
