/*
 * Hosts toolbar controls as bands in a band collection, wrapping each toolbar in a BandWrapper
 * keyed by its runtime type's simple name. Add sets up the band with no gripper, caption or icon,
 * on the current row, with a minimum size taken from the control, and links toolbar and band both
 * ways. Remove and the type indexer find the band again through that same name, and enumeration
 * yields the bands' child controls.
 */
namespace ELDENIA.ADK.UI.Toolbars
{
    using ComCtrlsNet;
    using ELDENIA.ADK.UI;
    using System;
    using System.Collections;
    using System.Windows.Forms;

    public class ToolbarCollection : IEnumerable
    {
        protected BandCollection m_bands;
        protected ToolbarEnumerator m_enumerator;

        public ToolbarCollection(BandCollection bands)
        {
            this.m_bands = bands;
            this.m_enumerator = new ToolbarEnumerator(this.m_bands.GetEnumerator());
        }

        /// <summary>
        /// Each call wraps a new band enumerator, so separate loops over the collection do not
        /// share position.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return new ToolbarEnumerator(this.m_bands.GetEnumerator());
        }

        public int Add(ToolbarBase toolbar)
        {
            ((Control) toolbar).Dock = DockStyle.None;
            BandWrapper wrapper = new BandWrapper();
            this.m_bands.Add(wrapper);
            wrapper.Child = (Control) toolbar;
            wrapper.Key = toolbar.GetType().Name;
            wrapper.GripSettings = GripperSettings.NotVisible;
            wrapper.NewRow = false;
            wrapper.ShowCaption = false;
            wrapper.ShowIcon = false;
            wrapper.UseCoolbarPicture = false;
            wrapper.MinHeight = ((Control) toolbar).Height;
            wrapper.MinWidth = ((Control) toolbar).MinimumSize.Width;
            toolbar.Band = wrapper;
            return this.m_bands.IndexOf(wrapper);
        }

        public void Remove(ToolbarBase toolbar)
        {
            // The band is found by the toolbar's type name rather than by the instance, so any
            // toolbar of the same type selects the same band.
            BandWrapper wrapper = this.m_bands[toolbar.GetType().Name];
            this.m_bands.Remove(wrapper);
            wrapper.Dispose();
        }

        public ToolbarBase this[Type toolbar]
        {
            get
            {
                return (ToolbarBase) this.m_bands[toolbar.Name].Child;
            }
        }
    }
}
