/*
 * Caches System.Drawing.Icon objects by string id and owns them: Clear, Remove and Dispose dispose
 * each icon they drop.
 */
using System;
using System.Drawing;
using System.Collections;
using ComCtrlsNet;

namespace ELDENIA.ADK.UI.Services
{
	public class IconLibrary : IEnumerable, IDisposable
	{
		protected SortedList	m_list;

		public IconLibrary()
		{
			m_list = new SortedList();
		}

		#region IEnumerable interface
		/// <summary>
		/// Enumerates a copy of the values, so the library can change during the loop.
		/// </summary>
		public IEnumerator GetEnumerator()
		{
			return new ArrayList(m_list.Values).GetEnumerator();
		}
		#endregion

		#region IDisposable interface

		public void Dispose()
		{
			if(m_list != null)
				this.Clear();
			m_list = null;
		}

		#endregion

		#region public properties

		public System.Drawing.Icon this[string iconID]
		{
			get
			{
				return m_list[iconID] as System.Drawing.Icon;
			}
		}

		public int Count
		{
			get
			{
				return m_list.Count;
			}
		}
		#endregion

		#region public methods
		public bool Contains(string iconID)
		{
			return m_list.ContainsKey(iconID);
		}

		public void  Clear()
		{
			foreach(System.Drawing.Icon icon in m_list.Values)
				icon.Dispose();
			m_list.Clear();
		}

		public void Add(string iconID, System.Drawing.Icon icon)
		{
			m_list.Add(iconID, icon);
		}

		public void Remove(string iconID)
		{
			if(m_list.Contains(iconID))
			{
				this[iconID].Dispose();
				m_list.Remove(iconID);
			}
		}
		/// <summary>
		/// The icon made from the GetHicon handle is cloned so the stored icon holds its own
		/// handle, and the original handle is then released with DestroyIcon. Add throws if the id
		/// is already present.
		/// </summary>
		public System.Drawing.Icon AddBitmap(string iconID, System.Drawing.Bitmap bmp)
		{
			System.Drawing.Icon orig = System.Drawing.Icon.FromHandle(bmp.GetHicon());
			System.Drawing.Icon icon = orig.Clone() as System.Drawing.Icon;
			User32.DestroyIcon(orig.Handle);
			Add(iconID, icon);
			return icon;
		}
		#endregion
	}
}
