/*
 * List entries display through ToString, which returns each subclass's ListItemText result.
 */
using System;

namespace ELDENIA.ADK.UI
{
  public abstract class ListItem
  {
    protected abstract String ListItemText();

    public override string ToString()
    {
      return ListItemText();
    }
  }
}
