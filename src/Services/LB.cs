/*
 * Pairs a Bitmap with a native handle read from it, and declares serializable Test and Item
 * classes that hold an Item array and an int id.
 */
using System;
using System.Drawing;

namespace ELDENIA.ADK.UI.Services
{
	public class LB
	{
		public LB(Bitmap bmp)
		{
			_lostBitmap = bmp;
			// The Image field read here depends on whether the Mono.Runtime type resolves.
			_lbHandle = (IntPtr) ReflectionHelper.GetFieldValue(Type.GetType("Mono.Runtime") == null ? "nativeImage" : "nativeObject", _lostBitmap, typeof(Image));
		}
		public Bitmap _lostBitmap;
		public IntPtr _lbHandle;
	}

	[Serializable]
	public class Test
	{
		public Test()
		{
		}

		public Test(Item[] itms)
		{
			m_itms = itms;
		}
		private Item[] m_itms;
	}
	[Serializable]
	public class Item
	{
		public Item() { }
		public Item(int id)
		{
			m_id = id;
		}
		private int m_id;
	}
}
