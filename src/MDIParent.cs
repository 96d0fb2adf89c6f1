using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ELDENIA.ADK.UI.Services;

namespace ELDENIA.ADK.UI
{
	/// <summary>
	/// The MDI main window; the services add its menu, toolbars, status bar, tool windows and editors.
	/// </summary>
	public class MDIParent : Form
	{
		public MDIParent()
		{
			IsMdiContainer = true;
			Text = GeneralProperties.Instance.ProductName;
			Size = new Size(1024, 768);
		}

		/// <summary>
		/// Raised once the close is confirmed (no FormClosing handler cancelled it).
		/// </summary>
		public event EventHandler ClosingCommited;

		/// <summary>
		/// WM_CLOSE first closes the open documents as File/Close Solution and File/Close do, before the editors are asked;
		/// the window stays open when that close is cancelled, and while a modal dialog is up nothing is closed.
		/// </summary>
		protected override void WndProc(ref Message m)
		{
			if (m.Msg == 0x10 && !Application.OpenForms.Cast<Form>().Any(f => f.Modal))	// WM_CLOSE, not disabled by a modal dialog
			{
				CDataAccessServiceProvider data = CDataAccessServiceProvider.Instance;
				// The integration port takes precedence when both ports are loaded.
				DataAccessPort port = data.IntegrationPort.IsLoaded ? (DataAccessPort)data.IntegrationPort : data.DocumentPort;
				// When CloseDocument returns false, the message is dropped and the window stays
				// open.
				if (port.IsLoaded && !port.CloseDocument())
					return;
			}
			base.WndProc(ref m);
		}

		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			// FormClosing handlers run first, so e.Cancel holds their decision before
			// ClosingCommited is raised.
			base.OnFormClosing(e);
			if (!e.Cancel && ClosingCommited != null)
				ClosingCommited(this, EventArgs.Empty);
		}

		/// <summary>
		/// Commits the pending edit of the active editor; false if its validation failed.
		/// </summary>
		public bool ValidateEx()
		{
			Form child = ActiveMdiChild;
			// The child is validated before the parent; the parent is skipped when the child
			// fails.
			return (child == null || child.Validate()) && Validate();
		}
	}
}
