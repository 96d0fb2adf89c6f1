/*
 * Gives a RichTextBox an edit context menu, opened at the cursor when the right mouse button is
 * released, or at the control's centre by Shift+F10 or the Apps key. The menu combines clones of
 * the main menu's Edit Cut, Copy and Paste items with local Delete and Select All items, which are
 * enabled or disabled according to the current selection.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ComCtrlsNet;

using ELDENIA.ADK.UI.Services;

namespace ELDENIA.ADK.UI
{
    public class RichTextBoxEx : RichTextBox
    {
        private const string CONTEXT_MENU_CUT = "Edit/Cut";
        private const string CONTEXT_MENU_COPY = "Edit/Copy";
        private const string CONTEXT_MENU_PASTE = "Edit/Paste";

        public RichTextBoxEx()
            : base()
        {

        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        protected override void OnMouseUp(System.Windows.Forms.MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if ((e.Button & MouseButtons.Right) == MouseButtons.Right)
            {
                this.ShowContextMenu(System.Windows.Forms.Cursor.Position);
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Shift+F10 is handled on key down and Apps on key up; both open the menu at the
            // control's centre, converted to screen coordinates.
            if (e.Modifiers == Keys.Shift && e.KeyCode == Keys.F10)
            {
                this.ShowContextMenu(this.PointToScreen(new Point(this.Width / 2, this.Height / 2)));
            }
            base.OnKeyDown(e);
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            if (e.Modifiers == Keys.None && e.KeyCode == Keys.Apps)
            {
                this.ShowContextMenu(this.PointToScreen(new Point(this.Width / 2, this.Height / 2)));
            }
            base.OnKeyUp(e);
        }

        /// <summary>
        /// Delete is enabled only for an editable box with a selection; Select All is disabled when
        /// the whole text is already selected, for example a selection length of 12 in a text of 12
        /// characters.
        /// </summary>
        protected virtual void ShowContextMenu(Point position)
        {
            ContextMenuEx textMenu = new ContextMenuEx();
            MenuServiceProvider ms = MenuServiceProvider.Instance;
            textMenu.MenuItems.Add(ms.CloneMainMenuItem(CONTEXT_MENU_CUT));
            textMenu.MenuItems.Add(ms.CloneMainMenuItem(CONTEXT_MENU_COPY));
            textMenu.MenuItems.Add(ms.CloneMainMenuItem(CONTEXT_MENU_PASTE));

            ComCtrlsNet.MenuItemEx deleteMenuItem = new ComCtrlsNet.MenuItemEx("Delete", new EventHandler(this.OnDeleteSelectedText));
            deleteMenuItem.Enabled = (!this.ReadOnly && this.SelectionLength > 0);
            textMenu.MenuItems.Add(deleteMenuItem);
            textMenu.MenuItems.Add(new MenuItemEx("-"));

            MenuItemEx selectAllMenuItem = new MenuItemEx("Select All", new EventHandler(this.OnSelectAll));
            selectAllMenuItem.Enabled = this.SelectionLength != this.Text.Length;
            textMenu.MenuItems.Add(selectAllMenuItem);

            textMenu.TrackPopup(position, false);
        }
        /// <summary>
        /// Replacing the selection with an empty string deletes it; the caret is then put back
        /// where the selection began.
        /// </summary>
        private void OnDeleteSelectedText(object sender, EventArgs e)
        {
            int selectStart=this.SelectionStart;
            this.SelectedText = "";
            this.SelectionLength = 0;
            this.SelectionStart = selectStart;
        }

        private void OnSelectAll(object sender, EventArgs e)
        {
            this.SelectAll();
        }
    }
}
