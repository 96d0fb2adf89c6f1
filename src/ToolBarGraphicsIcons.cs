/*
 * Toolbar base class that answers two custom window messages, each carrying a button index in
 * WParam and a buffer pointer in LParam. One copies the button's tooltip text, the other the key
 * of its 16x16 icon, both cut to at most 40 characters; other messages go to the normal ToolBar
 * handling.
 */
namespace ELDENIA.ADK.UI
{
    using ComCtrlsNet;
    using ELDENIA.ADK.UI.Services;
    using System;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;

    public class ToolBarGraphicsIcons : ToolBar
    {
        public ToolBarGraphicsIcons()
        {
            SetStyle(ControlStyles.Selectable, false); // as on Windows, a click leaves the focus where it is (Mono's ToolBar takes it)
        }

        protected override void Dispose(bool disposing)
        {
            // Detaches the image list before the base disposal.
            this.ImageList = null;
            base.Dispose(disposing);
        }

        protected override void WndProc(ref Message m)
        {
            switch (m.Msg)
            {
                case 0x784:
                    try
                    {
                        string sourceText;
                        STRINGBUFFER80 stringbuffer = default(STRINGBUFFER80);
                        // An out-of-range index, null text or failed write lands in the catch and
                        // sets the result to -1; success sets 1.
                        int index = (int) m.WParam;
                        sourceText = base.Buttons[index].ToolTipText;
                        // Example: a 55-character tooltip is cut to its first 40 characters.
                        stringbuffer.szText = sourceText.Substring(0, Math.Min(sourceText.Length, 40));
                        Marshal.StructureToPtr(stringbuffer, m.LParam, true);
                        m.Result = new IntPtr(1);
                    }
                    catch
                    {
                        m.Result = new IntPtr(-1);
                    }
                    return;

                case 0x785:
                    try
                    {
                        string iconKey;
                        STRINGBUFFER80 stringbuffer = default(STRINGBUFFER80);
                        int buttonIndex = (int) m.WParam;
                        ToolBarButton button = base.Buttons[buttonIndex];
                        // The icon key is looked up from the button's image index in the shared
                        // graphics service.
                        iconKey = GraphicsServiceProvider.Instance.Icons16x16.GetByIconIndex(button.ImageIndex).Key;
                        stringbuffer.szText = iconKey.Substring(0, Math.Min(iconKey.Length, 40));
                        Marshal.StructureToPtr(stringbuffer, m.LParam, true);
                        m.Result = new IntPtr(1);
                    }
                    catch
                    {
                        m.Result = new IntPtr(-1);
                    }
                    return;
            }
            base.WndProc(ref m);
        }
    }
}
