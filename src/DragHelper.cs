/*
 * Makes a WinForms control act as a drag source. A left-button press over a point the IDragSource
 * accepts arms a small box around the press point. Moving outside that box with the button still
 * held starts DoDragDrop with the source's data and effects. Releasing the button or pressing
 * Escape during a drag disarms the box, and Dispose detaches the handlers hooked in the
 * constructor.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ELDENIA.ADK.UI
{
    public class DragHelper : IDisposable
    {
        protected Control     m_control;
        protected IDragSource m_dragSource;
        /// <summary>
        /// Rectangle.Empty means no drag is armed. Any other value is the threshold box around the
        /// last qualifying press.
        /// </summary>
        protected Rectangle   m_dragBoxFromMouseDown;

        public DragHelper(Control dragControl, IDragSource dragSource)
        {
            this.m_control = dragControl;
            this.m_dragSource = dragSource;

            m_control.MouseDown += new MouseEventHandler(this.m_control_MouseDown);
            m_control.MouseMove += new MouseEventHandler(this.m_control_MouseMove);
            m_control.MouseUp += new MouseEventHandler(this.m_control_MouseUp);
            m_control.QueryContinueDrag += new QueryContinueDragEventHandler(this.m_control_QueryContinueDrag);
        }

        public void Dispose()
        {
            // Removing a freshly created delegate works because delegates compare equal by target
            // and method, so each line detaches the handler added in the constructor.
            m_control.MouseDown -= new MouseEventHandler(this.m_control_MouseDown);
            m_control.MouseMove -= new MouseEventHandler(this.m_control_MouseMove);
            m_control.MouseUp -= new MouseEventHandler(this.m_control_MouseUp);
            m_control.QueryContinueDrag -= new QueryContinueDragEventHandler(this.m_control_QueryContinueDrag);
        }

        private void m_control_MouseDown(object sender, MouseEventArgs e)
        {
            if ((e.Button == MouseButtons.Left) && (this.m_dragSource.CanDrag(e.Location)))
            {
		        // With a DragSize of 4x4 and a press at (100,50), the box starts at (98,48) and
		        // covers x 98 to 101 and y 48 to 51. The pointer must leave it before a drag
		        // begins.
		        Size dragSize = SystemInformation.DragSize;
        
		        // Create a rectangle using the DragSize, with the mouse position being
		        // at the center of the rectangle.
		        this.m_dragBoxFromMouseDown = new Rectangle(new Point(e.X - (dragSize.Width / 2),
            				                                          e.Y - (dragSize.Height / 2)), dragSize);
	        }
	        else
            {
                // Reset the rectangle if the mouse is not over a draggable item.
                this.m_dragBoxFromMouseDown = Rectangle.Empty;
            }
        }

        private void m_control_MouseUp(object sender, MouseEventArgs e)
        {
            this.m_dragBoxFromMouseDown = Rectangle.Empty;
        }

        private void m_control_MouseMove(object sender, MouseEventArgs e)
        {
			// All three conditions must hold: the left button is still down, MouseDown armed a
			// box, and the pointer has left it. A click without movement therefore never starts a
			// drag.
			if ((e.Button == MouseButtons.Left) &&
		        (m_dragBoxFromMouseDown != Rectangle.Empty) &&
		        (!m_dragBoxFromMouseDown.Contains(e.X, e.Y)))
            {
        		// DoDragDrop does not return until the drag completes or is cancelled.
        		m_control.DoDragDrop(this.m_dragSource.GetData(), this.m_dragSource.GetEffects());
            }
        }

        private void m_control_QueryContinueDrag(object sender, QueryContinueDragEventArgs e)
        {
            if (e.EscapePressed)
            {
                // Clearing the box means that, after Escape, a new MouseDown is needed before
                // another drag can start.
                this.m_dragBoxFromMouseDown = Rectangle.Empty;
            }
        }
    }
}
