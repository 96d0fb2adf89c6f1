using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ELDENIA.ADK.UI.Editors;
using ELDENIA.ADK.UI.States;

namespace ELDENIA.ADK.UI.Services
{
	/// <summary>
	/// Asks whether to save the changes of the dirty editor windows (and of the document) before they close.
	/// </summary>
	public class SaveDialog : Form
	{
		private readonly CheckedListBox m_Items = new CheckedListBox();

		public SaveDialog()
		{
			m_Items.CheckOnClick = true;
			// Unchecking the document item is vetoed, so its box can never be cleared; SaveEditors
			// never returns it, so the check only mirrors that rule.
			m_Items.ItemCheck += delegate(object sender, ItemCheckEventArgs e)
			{
				// the document is saved whenever the user saves
				if (m_Items.Items[e.Index] is ListItemDocument)
					e.NewValue = CheckState.Checked;
			};
			InitializeDialog(this, "Save changes to the following items?", m_Items, DialogResult.Yes, DialogResult.No, DialogResult.Cancel);
		}

		/// <summary>
		/// Lists the dirty editors, and the document if it is dirty and showDocumentItem; Yes saves, No discards.
		/// With nothing dirty nothing is asked: Discard.
		/// </summary>
		public PromptResult ShowSaveDialog(bool showDocumentItem)
		{
			foreach (EditorWindow editor in EditorWindowsServiceProvider.Instance.EditorWindows)
				if (editor.Dirty)
					m_Items.Items.Add(new ListItemEditor(editor), true);
			StateBoolean dirty = CStateServiceProvider.Instance.GetState(typeof(DataAccess_Dirty)) as StateBoolean;
			if (showDocumentItem && dirty != null && dirty.Value)
				m_Items.Items.Add(new ListItemDocument(), true);
			// With no dirty editor and no listed document, the dialog is never shown and Discard
			// is returned.
			if (m_Items.Items.Count == 0)
				return PromptResult.Discard;
			// Closing through the title bar or with Escape yields Cancel, which falls to the
			// default branch.
			switch (ShowDialog(CServiceManager.Instance.Parent))
			{
				case DialogResult.Yes:
					return PromptResult.Save;
				case DialogResult.No:
					return PromptResult.Discard;
				default:
					return PromptResult.Cancel;
			}
		}

		/// <summary>
		/// The checked editors.
		/// </summary>
		public EditorWindow[] SaveEditors
		{
			// OfType drops the document item, so only ListItemEditor entries come back, in list
			// order.
			get { return m_Items.CheckedItems.OfType<ListItemEditor>().Select(item => item.Editor).ToArray(); }
		}

		/// <summary>
		/// Lays a dialog out: the prompt on top, the content, and a button per result at the bottom right.
		/// </summary>
		internal static void InitializeDialog(Form dialog, string prompt, Control content, params DialogResult[] buttons)
		{
			Label label = new Label();
			label.Text = prompt;
			label.Dock = DockStyle.Top;
			content.Dock = DockStyle.Fill;
			FlowLayoutPanel buttonPanel = new FlowLayoutPanel();
			buttonPanel.FlowDirection = FlowDirection.RightToLeft;
			buttonPanel.Dock = DockStyle.Bottom;
			buttonPanel.Height = 34;
			// Buttons are added in reverse to a right-to-left panel, so they read from the left in
			// the given order. Controls[0] is the last result and Controls[Length - 1] the first.
			// With Yes, No, Cancel, Yes is the accept button (Enter) and Cancel the cancel button
			// (Escape). At least one result is required, or index -1 throws.
			foreach (DialogResult result in buttons.Reverse())
			{
				Button button = new Button();
				button.Text = result.ToString();
				button.DialogResult = result;
				buttonPanel.Controls.Add(button);
			}
			dialog.AcceptButton = (IButtonControl)buttonPanel.Controls[buttons.Length - 1];
			dialog.CancelButton = (IButtonControl)buttonPanel.Controls[0];
			// Docking is laid out in reverse of the add order. The button panel and the label
			// claim their edges first, and the content, added first, fills what is left.
			dialog.Controls.Add(content);
			dialog.Controls.Add(label);
			dialog.Controls.Add(buttonPanel);
			dialog.Text = GeneralProperties.Instance.ProductName;
			dialog.ClientSize = new Size(360, 240);
			dialog.FormBorderStyle = FormBorderStyle.FixedDialog;
			dialog.MinimizeBox = dialog.MaximizeBox = dialog.ShowInTaskbar = false;
			dialog.StartPosition = FormStartPosition.CenterParent;
		}
	}
}
