using System;
using System.Collections;
using System.Windows.Forms;

namespace ELDENIA.ADK.UI.Services
{
	public class OptionsDialog : Form
	{
		internal Hashtable m_EnabledStatusList;
		public OptionsDialog() { }
		public string SelectedOptionTopic { get; set; }
		public void ReLoadOptionsContent() { throw new NotImplementedException("area J"); }
	}
}
