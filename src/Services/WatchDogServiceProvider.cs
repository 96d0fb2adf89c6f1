/*
 * Debug service that listens on the service manager's parent form for Ctrl+Alt key combinations
 * and runs diagnostic actions: the overview dialog, a test form, the focused control's type,
 * marking all editor windows dirty, a graphics list, and a toggled rich tooltip. The constructor
 * needs CServiceManager.Instance to already have a Parent, because it sets KeyPreview and
 * subscribes KeyUp there. Dispose removes that subscription.
 */
using System;
using System.Windows.Forms;
using ELDENIA.ADK.UI.Design;
using ELDENIA.ADK.UI.Commands;
using ELDENIA.ADK.UI.Registration;
using ComCtrlsNet;

using System.Diagnostics;
using System.Security;
using System.Security.Policy;
using System.Security.Permissions;
using ELDENIA.ADK.UI.BusinessClasses;
using ELDENIA.ADK.UI.Workspace;
using ELDENIA.ADK.UI.Editors;
using ELDENIA.Winform;

namespace ELDENIA.ADK.UI.Services
{
	[Debug]
    [ServiceProvider(ServiceStartup.OnCreateAppHost)]
    public class WatchDogServiceProvider : IDisposable
    {
        TestForm m_tf;
        RichToolTip m_rtt;
        protected CServiceManager m_manager;

        #region Constructors

        public WatchDogServiceProvider()
        {
            m_manager = CServiceManager.Instance;
            ServiceLogInit();
        }

        #endregion

        #region Member Functions

        void IDisposable.Dispose()
        {
            // A new delegate for the same instance and method compares equal, so this removes the
            // handler added in ServiceLogInit.
            m_manager.Parent.KeyUp -= new KeyEventHandler(Parent_KeyUp);
        }

        public static WatchDogServiceProvider Instance
        {
            get
            {
                return (WatchDogServiceProvider)CServiceManager.Instance.Services[typeof(WatchDogServiceProvider)];
            }
        }

        public CServiceManager ServiceManager
        {
            get { return m_manager; }
        }
        private void ServiceLogInit()
        {
            // KeyPreview lets the form see key events before the focused child control, so the
            // shortcuts work wherever focus is.
            m_manager.Parent.KeyPreview = true;
            // Wire-up an event listener for the Ctrl+Alt key combinations
            m_manager.Parent.KeyUp += new KeyEventHandler(Parent_KeyUp);
        }

        void Parent_KeyUp(object sender, KeyEventArgs e)
        {
            // KeyData holds the key and all modifiers, so each case matches exactly Ctrl+Alt plus
            // the letter; adding Shift matches nothing.
            switch (e.KeyData)
            {
                case (Keys.S | Keys.Control | Keys.Alt):
                    m_manager.ShowOverviewDialog();
                    break;
                case (Keys.T | Keys.Control | Keys.Alt):
                    m_tf = new TestForm(this);
                    m_tf.Show();
                    break;
                case (Keys.F | Keys.Control | Keys.Alt):
                    MenuItemTest(null, EventArgs.Empty);
                    break;
                case (Keys.D | Keys.Control | Keys.Alt):
                    SetDirty(null, EventArgs.Empty);
                    break;
				case (Keys.G | Keys.Control | Keys.Alt):
					GraphicsList gl = new GraphicsList();
					gl.ShowDialog();
					gl.Dispose();
					break;
                case (Keys.R | Keys.Control | Keys.Alt):
				    // The first press shows the tooltip at the cursor; the next press closes and
				    // disposes it and clears the field.
				    if (m_rtt == null)
				    {
                        m_rtt = new RichToolTip(500);
                        m_rtt.Show(Cursor.Position, @"{\rtf\b Hello world!\b0\par AAAAAAAAAA\par \i Italic text for dummies y\i0}");
				    }
					else
					{
						m_rtt.Close();
						m_rtt.Dispose();
						m_rtt = null;
				    }
				        break;
				case (Keys.E | Keys.Control | Keys.Alt):
                    break;
            }
        }

        /// <summary>
        /// Descends through the first child containing focus at each level and returns the deepest
        /// one. For example, Form, then Panel, then a focused TextBox returns the TextBox, and a
        /// control with no focused child returns itself.
        /// </summary>
        public Control FocusedControl(Control fromCtrl)
        {
            foreach (Control ctrl in fromCtrl.Controls)
            {
                if (ctrl.ContainsFocus)
                {
                    return FocusedControl(ctrl);
                }
            }

            return fromCtrl;
        }


        public void MenuItemTest(object sender, EventArgs e)
        {
            Control ctrl = FocusedControl(CServiceManager.Instance.Parent);
            MessageBox.Show(ctrl.GetType().FullName);
        }
	    public void SetDirty(object sender, EventArgs e)
        {
            EditorWindowsCollection ewc = EditorWindowsServiceProvider.Instance.EditorWindows;
            foreach (EditorWindow ew in ewc)
            {
                ew.Dirty = true;
            }
        }

        #endregion

    }
}
