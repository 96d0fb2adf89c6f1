using System;
using System.Collections.Generic;

using System.Xml.Serialization;
using ELDENIA.ADK.UI.Services;
using ELDENIA.ADK.UI.Registration;
using ELDENIA.ADK.UI.Layouts;

namespace ELDENIA.ADK.UI.Workspace
{
    public class LayoutsCollection : System.Collections.IEnumerable, ICloneable
    {
        protected System.Collections.ArrayList m_list = null;
        #region Constructors
        public LayoutsCollection()
        {
            m_list = new System.Collections.ArrayList();
        }
        private LayoutsCollection(System.Collections.ICollection data)
        {
            m_list = new System.Collections.ArrayList(data);
        }
        #endregion
        #region IEnumerable Members
        ///  This is used to support foreach type enumeration
        public System.Collections.IEnumerator GetEnumerator()
        {
            return m_list.GetEnumerator();
        }
        #endregion

        #region Member functions
        public object Clone()
        {
            System.Collections.ArrayList clone = m_list.Clone() as System.Collections.ArrayList;
            for (int i = 0; i < clone.Count; i++)
            {
                clone[i] = (clone[i] as Layout).Clone();
            }
            return new LayoutsCollection(clone);
        }
        // Return the count of layouts held.
        public int Count { get { return m_list.Count; } }
        // Return boolean value indicating layout called is present in collection.
        public bool Contains(Layout ls)
        {
            return m_list.Contains(ls);
        }
        // Return boolean value indicating layout called is present in collection.
        public bool Contains(System.String layoutId)
        {
            return this[layoutId] != null;
        }
        // Return the index of the layout in the collection, or -1 if absent.
        public int IndexOf(Layout ls)
        {
            return m_list.IndexOf(ls);
        }
        // Empty collection
        public void Clear()
        {
            m_list.Clear();
        }
        #endregion

        #region Property implementations.

        // Retrieve layout by index.
        // In C#, this property is accessed using the square brackets with
        // an index value.  ie layoutInstance[1]
        public Layout this[int index]
        {
            get
            {
                return m_list[index] as Layout;
            }
        }
        // Retrieve layout by layout name.
        public Layout this[String layoutId]
        {
            get
            {
                foreach (Layout layout in m_list)
                {
                    if (layout.Id == layoutId)
                    {
                        return layout;
                    }
                }
                return null;
            }
        }

        #endregion
        #region set operations

        // Add a single layout to the collection.
        public int Add(Layout ls)
        {
            return m_list.Add(ls);
        }
        // Add an array of layouts to the collection.
        public void AddRange(Layout[] lss)
        {
            foreach (Layout l in lss)
            {
                Add(l);
            }
        }
        // Remove a layout if it already exists in the collection
        public void Remove(Layout ls)
        {
            m_list.Remove(ls);
        }
        // Remove a layout if it already exists in the collection
        public void Remove(string id)
        {
            Layout ls = this[id];
            if (ls != null) m_list.Remove(ls);
        }
        #endregion set operations

        #region Layout collection operations

        // add the supplied layout to the collection removing
        // an existing instance of the same layout name (id) if present.
        public void AddLayout(Layout l)
        {
            Layout prev = this[l.Id];
            if(prev != null)
                Remove(prev);
            Add(l);
        }
        // Create a new layout from the supplied xml,
        // store it in the layout collection and use it to
        // restore the controls.
        public void RestoreLayoutFromXML(String xml, ControlLayout[] controls)
        {
            Layout layout = Layout.Deserialize(xml);
            if (layout != null)
            {
                AddLayout(layout);
                layout.RestoreLayout(controls);
            }
        }

        // Restore the layout from the identified layout
        // onto the supplied controls.  Each control must be 
        // defined with a control type and an id
        public void RestoreLayout(String layoutId, IEnumerable<ControlLayout> controls)
        {

            Layout layout = this[layoutId];
            if (layout != null)
            {
                layout.RestoreLayout(controls);
            }
        }

        // Save the layout for the controls identified.
        // Create the layout if it does not exist.
        public Layout PersistLayout(string layoutId, LayoutType ltype, IEnumerable<ControlLayout> controls)
        {
            Layout layout = this[layoutId];
            if (layout == null)
            {
                layout = new Layout(layoutId);
            }
            layout.LayoutType = ltype;
            layout.PersistLayout(controls);
            AddLayout(layout);
            return layout;
        }
        #endregion

    }
}
