/*
 * Keeps one process-wide registry of CommonDialogEx instances keyed by string id, created in the
 * static constructor and reached through Instance.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using Microsoft.Win32;

namespace ELDENIA.ADK.UI.Dialogs
{
	/// <summary>
	/// Common dialog implementation
	/// </summary>
	/// <export_doc>false</export_doc>
	public class CDI : MarshalByRefObject
	{
		private Hashtable m_dialogs = null;

		private static CDI m_instance;
		static CDI()
		{
			m_instance = new CDI();
		}
		

		public override object InitializeLifetimeService()
		{
			// A null lease keeps the remoted singleton alive for as long as the process runs.
			return null;
		}

		public static CDI Instance
		{
			get
			{
				return m_instance;
			}
		}

		private CDI(): base()
		{
			m_dialogs = new Hashtable();
		}

		public CommonDialogEx this[string id]
		{
			get
			{
				return m_dialogs[id] as CommonDialogEx;
			}
		}

		public bool Contains( string id )
		{
			return m_dialogs.ContainsKey( id );
		}

		public void Add( string id, CommonDialogEx dialog )
		{
			// Hashtable.Add throws on an id that is already present, so check Contains first.
			m_dialogs.Add( id, dialog );
		}

		public void Remove( string id )
		{
			m_dialogs.Remove( id );
		}
	}
}
