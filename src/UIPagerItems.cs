/*
 * Two list entries: one shows an editor window's current title, the other names the document
 * reported by the data access provider's Instance.
 */
using System;
using System.Windows.Forms;
using ComCtrlsNet;
using ELDENIA.ADK.UI.Editors;
using ELDENIA.ADK.UI.Services;

namespace ELDENIA.ADK.UI
{
  public class ListItemEditor : ListItem
  {
    protected EditorWindow m_editor;

    public ListItemEditor(EditorWindow editor)
    {
      m_editor = editor;
    }

    public EditorWindow Editor
    {
      get
      {
        return m_editor;
      }
    }

    protected override String ListItemText()
    {
      return m_editor.Text;
    }
  }

  public class ListItemDocument : ListItem
  {
    private CDataAccessServiceProvider m_dasp;

    public ListItemDocument()
    {
      // Holds the provider taken at construction; the document name is read again on every
      // ToString call.
      m_dasp = CDataAccessServiceProvider.Instance;
    }

    protected override String ListItemText()
    {
      return "Document \"" + m_dasp.DocumentPort.DocumentName + "\"";
    }
  }
}
