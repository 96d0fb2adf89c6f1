/*
 * Adapts a band enumerator so that looping over a toolbar collection yields each band's child
 * control rather than the band itself. Moving and resetting pass straight through to the wrapped
 * enumerator, which holds all position state.
 */
namespace ELDENIA.ADK.UI.Toolbars
{
    using ComCtrlsNet;
    using System.Collections;

    public class ToolbarEnumerator : IEnumerator
    {
        private BandCollection.BandEnumerator m_be;

        public ToolbarEnumerator(BandCollection.BandEnumerator be)
        {
            this.m_be = be;
        }

        bool IEnumerator.MoveNext()
        {
            return this.m_be.MoveNext();
        }

        void IEnumerator.Reset()
        {
            this.m_be.Reset();
        }

        object IEnumerator.Current
        {
            get
            {
                return this.m_be.Current.Child;
            }
        }
    }
}
