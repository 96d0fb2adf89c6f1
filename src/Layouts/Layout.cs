/*
 * Defines serializable containers for saved layouts: a set of Layouts looked up by Id, each
 * holding name/value items that ControlLayout objects write and read. PersistLayout and
 * RestoreLayout hand a Layout to each ControlLayout in turn. Both containers convert to and from
 * XML through Services.XmlSerializeHelper and fall back to an empty container when reading fails.
 * Lookups scan linearly by Id or name, and adding an existing key updates that entry in place.
 */
using System;
using System.Collections;
using System.Collections.Generic;


namespace ELDENIA.ADK.UI.Layouts
{
	[Serializable]
	public class LayoutsArray
	{
		protected Layout[] m_layouts;
		
		public LayoutsArray()
		{
			m_layouts = new Layout[]{};
		}
		
		public LayoutsArray(Layout[] layouts)
		{
			m_layouts = layouts;
		}
		
		public Layout this[string Id]
		{
			get
			{
				// Returns null when no layout has that Id.
				return FindLayout(new Layout(Id));
			}
		}

		public Layout[] Layouts
		{
			get
			{
				return m_layouts;
			}
		}
		
		/// <summary>
		/// A layout with the same Id keeps its object but takes a copy of the new item array and
		/// its type; the copied array still points at the same LayoutItem objects. Otherwise the
		/// array is rebuilt one element longer.
		/// </summary>
		public void AddLayout(Layout l)
		{
			Layout inLay = FindLayout(l);
			if(inLay != null)
			{
				inLay.Items = (LayoutItem[])l.Items.Clone();
				inLay.LayoutType = l.LayoutType;
				return;
			}
			ArrayList al = new ArrayList(m_layouts);
			al.Add(l);
			m_layouts = (Layout[])(al.ToArray(typeof(Layout)));
		}
		
		/// <summary>
		/// Removes only the first layout with a matching Id; with no match the array is left
		/// unchanged.
		/// </summary>
		public void RemoveLayout(Layout l)
		{
			ArrayList al = new ArrayList(m_layouts);
			foreach(Layout li in al)
			{
				if(li.Id == l.Id)
				{
					al.Remove(li);
					m_layouts = (Layout[])(al.ToArray(typeof(Layout)));
					break;
				}
			}
		}
		
		protected Layout FindLayout(Layout l)
		{
			foreach(Layout la in m_layouts)
			{
				if(la.Id == l.Id)
					return la;
			}
			return null;
		}
		
		/// <summary>
		/// Any failure, including malformed XML or a root of another type, yields an empty set
		/// instead of an exception.
		/// </summary>
		public static LayoutsArray Deserialize(string xml)
		{
			LayoutsArray la;
			try
			{
				la = (LayoutsArray)Services.XmlSerializeHelper.XmlToObject(xml);
			}
			catch
			{
				la = new LayoutsArray();
			}
			return la;
		}

		public string Serialize()
		{
			return Services.XmlSerializeHelper.ObjectToXml(this);
		}		
	}

	[Serializable]
	public class Layout: ICloneable, System.Collections.IEnumerable
	{	
		protected LayoutType m_lType;
		protected string m_Id;
		protected LayoutItem[] m_items;
		
		public Layout ()
		{
			m_items = new LayoutItem[]{};
		}
		
		public Layout (string Id)
		{	
			m_Id = Id;
			m_items = new LayoutItem[]{};
		}
		
		public Layout (string Id, LayoutType lType)
		{	
			m_Id = Id;
			m_lType = lType;
			m_items = new LayoutItem[]{};
		}
		
		public Layout (string Id, LayoutType lType, LayoutItem[] items)
		{	
			m_Id = Id;
			m_lType = lType;
			m_items = items;
		}

        /// <summary>
        /// Deep copy: the array and every item are duplicated, so edits to the clone's items leave
        /// this layout unchanged.
        /// </summary>
        public Object Clone()
        {
			LayoutItem[] nitems = (m_items.Clone() as LayoutItem[]);
			for(int i = 0; i < nitems.Length; i++)
			{
				nitems[i] = (LayoutItem)(nitems[i].Clone());
			}
			return new Layout((m_Id != null) ? (m_Id.Clone() as string) : null, m_lType, nitems);
        }

        public LayoutItem this[string name]
		{
			get
			{
				// Null when no item has that name; ControlLayout.RestoreLayout checks for this.
				return FindLayoutItem(new LayoutItem(name));
			}
		}
		
		public LayoutType LayoutType
		{
			get
			{
				return m_lType;
			}
			set
			{
				m_lType = value;
			}
		}
		
		public string Id
		{
			get
			{
				return m_Id;
			}
		}
		
		public LayoutItem[] Items
		{
			get
			{
				return m_items;
			}
			set
			{
				m_items = value;
			}
		}
		
		public void RestoreLayout(IEnumerable<ControlLayout> controls)
		{
			if(controls != null)
			{
				foreach(ControlLayout cl in controls)
				{
					cl.RestoreLayout(this);
				}
			}
		}
		
		public void PersistLayout(IEnumerable<ControlLayout> controls)
		{
			if(controls != null)
			{
				foreach(ControlLayout cl in controls)
				{
					cl.StoreLayout(this);
				}
			}
		}
		
		public void Clear()
		{
			m_items = new LayoutItem[]{};
		}
		
		/// <summary>
		/// An item whose name already exists has its value updated in place instead of a second
		/// item being added.
		/// </summary>
		public void AddLayoutItem(LayoutItem li)
		{
			LayoutItem inInfo = FindLayoutItem(li);
			if(inInfo != null)
			{
				inInfo.Name = li.Name;
				inInfo.Value = li.Value;
				return;
			}
			ArrayList al = new ArrayList(m_items);
			al.Add(li);
			m_items = (LayoutItem[])(al.ToArray(typeof(LayoutItem)));
		}
		
		/// <summary>
		/// Removes the first item with that name; the array is rebuilt even when nothing matched.
		/// </summary>
		public void RemoveLayoutItem(LayoutItem li)
		{
			ArrayList al = new ArrayList(m_items);
			foreach(LayoutItem li_ in al)
			{
				if(li_.Name == li.Name)
				{
					al.Remove(li_);
					break;
				}
			}
			m_items = (LayoutItem[])(al.ToArray(typeof(LayoutItem)));
		}
		
		public LayoutItem FindLayoutItem(LayoutItem li)
		{
			foreach(LayoutItem il in m_items)
			{
				if(il.Name == li.Name)
				{
					return il;
				}
			}
			return null;
		}
		
		/// <summary>
		/// Falls back to an empty layout with no Id on any failure.
		/// </summary>
		public static Layout Deserialize(string xml)
		{
			Layout l;
			try
			{
				l = (Layout)Services.XmlSerializeHelper.XmlToObject(xml);
			}
			catch
			{
				l = new Layout();
			}
			return l;
		}

		public string Serialize()
		{
			return Services.XmlSerializeHelper.ObjectToXml(this);
		}
	
		#region IEnumerable Members

		public System.Collections.IEnumerator GetEnumerator()
		{
			return m_items.GetEnumerator();
		}
		#endregion
	}

	[Serializable]
	public class LayoutItem: ICloneable
	{
		protected string m_Name;
		protected string m_Value;

		public LayoutItem()
		{}
		
		public LayoutItem(string Name)
		{
			m_Name = Name;
			m_Value = null;
		}
		
		public LayoutItem(string Name, string Value)
		{
			m_Name = Name;
			m_Value = Value;
		}
		
		public Object Clone()
		{
			return new LayoutItem(m_Name == null ? null : m_Name.Clone() as string, m_Value == null ? null : m_Value.Clone() as String);
		}
		public string Name
		{
			get
			{
				return m_Name;
			}
			set
			{
				m_Name = value;
			}
		}
		
		public string Value
		{
			get
			{
				return m_Value;
			}
			set
			{
				m_Value = value;
			}
		}
	}
}
