using System;
using System.Xml;
using System.Windows.Forms;


using ELDENIA.ADK.UI.Services;
using ELDENIA.ADK.UI.Registration;

namespace ELDENIA.ADK.UI.Services
{
	#region CUserPreferencesService Class

	/// <summary>
	/// CUserPreferencesService allows quering user preferences as well as creating user interfaces
	/// for configuring user preferences based on option inforamtion defined in the registry.
	/// </summary>
	[ServiceProvider(ServiceStartup.Independent, new string[]{"CRegistryServiceProvider", "LocalSettingsServiceProvider"})]
	public class CUserPreferencesService: IDisposable
	{
        #region Constants

        private const string NODE_OPTIONS = "options";
		// Used when nothing is stored, so DocumentElement always exists for the appends in
		// SetOptionItemInternal.
		private const string EMPTY_OPTIONS = "<options/>";
		private const string NODE_TOPIC = "topic";
		private const string NODE_ITEM = "item";

		private const string ATTRIBUTE_ID = "id";
		private const string ATTRIBUTE_DATA_TYPE = "dataType";
		private const string ATTRIBUTE_VALUE = "value";

		#endregion

		#region Constructor and Base Method Overrides

		/// <summary>
		/// Default Constructor
		/// </summary>
		public CUserPreferencesService()
		{
			// Any failure is reported and swallowed, so the service is still constructed, with
			// whatever fields were assigned before the failure.
			try
			{
				m_Manager = CServiceManager.Instance;
				m_RegistryService = (CRegistryServiceProvider)m_Manager.Services[typeof(CRegistryServiceProvider)];
				m_LocalSettingsService = (LocalSettingsServiceProvider)m_Manager.Services[typeof(LocalSettingsServiceProvider)];

				// The document is loaded before the reset handler is attached, so m_XmlDocument
				// exists before the handler can reload it.
				LoadLocalSettings();
				m_LocalSettingsService.LocalSettingsReset += new EventHandler(m_LocalSettingsService_LocalSettingsReset);
			}
			catch(Exception E)
			{
                CReports.ReportError(E);
			}
		}

		//IDisposable methiod
		void IDisposable.Dispose()
		{
			// A new delegate instance removes the handler because delegate equality compares
			// target and method.
			m_LocalSettingsService.LocalSettingsReset -= new EventHandler(m_LocalSettingsService_LocalSettingsReset);
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// Returns the instance of UserPreferencesService by querying the service manager.
		/// </summary>
		public static CUserPreferencesService Instance
		{
			get
			{
				try
				{
					// A failing lookup is reported and yields null instead of an exception.
					return (CUserPreferencesService)CServiceManager.Instance.Services[typeof(CUserPreferencesService)];
				}
				catch(Exception E)
				{
                    CReports.ReportError(E);
					return null;
				}
			}
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Show options dialog for user to define options and save to LocalSetting Service
		/// The ShowOptions function is registered as the menu item 'Tools/Options'
		/// which when clicked on will trigger this ShowOptions function.
		/// </summary>
		/// <param name="sender">Sender object.</param>
		/// <param name="args">Event Arguments.</param>
        [MenuItemServiceProviderMethod("Tools/Options", "&Options...", 100000, null, "Display user options dialog", Shortcut.None)]
		public void ShowOptions(object sender, EventArgs args)
		{
			// The dialog is kept in a field while it is open, so a settings reset can reload its
			// content (see the reset handler).
			m_OptionsDialog = new OptionsDialog();
			m_OptionsDialog.SelectedOptionTopic = m_LastSelectedOptionTopic;
			// Only OK reloads the document. On Cancel, m_XmlDocument keeps what it had.
			if (m_OptionsDialog.ShowDialog() == DialogResult.OK)
			{
				//After Option Dialog OK, LocalSettings will be refreshed from LocalSettingsService. 
				//so each consumer of options can load option item information
				LoadLocalSettings();
			}
			// The topic is remembered after both OK and Cancel, so reopening shows the topic last
			// viewed.
			m_LastSelectedOptionTopic = m_OptionsDialog.SelectedOptionTopic; 
			m_OptionsDialog.Dispose();
			m_OptionsDialog = null;			
		}

		/// <summary>
		/// This method gets OptionItem's values by the option itemKey, default value is used, if itemKey has no value in LocalSetting Service
		/// </summary>
		/// <param name="itemKey">Option item key that defines the option in the registry. Optionservice
		/// and the Registry Service store options defined in the registry. The itemKey is in
		/// the format topicID/itemID(for e.g. "Organisms/Worm/SynapseTypes")</param>
		/// <returns>This method returns the value of the item object of type ObjectType of value 'item' is value is found in the settings
		/// else the default value of type ObjectType is returned. The returned object should be
		/// type casted appropirately. Returns null if the itemKey is invalid.</returns>
		public object GetOptionItem(string itemKey)
		{
			if (itemKey != null)
			{
				// Set the default return value.
                object result = null;

                string topicID = GetTopicFromKey(itemKey);
				string itemID = GetItemIDFromKey(itemKey);

				//1. local settings: get from local setting service
				string xPath = "//topic[@id='" + topicID + "']/item[@id='" + itemID +"']";
				// For key "Organisms/Worm/SynapseTypes" the path is
				// //topic[@id='Organisms/Worm']/item[@id='SynapseTypes'].
				XmlNode itemNode = m_XmlDocument.SelectSingleNode(xPath);
				XmlAttribute valueAttribute = null;
				if (itemNode != null)
					valueAttribute = (XmlAttribute)itemNode.Attributes.GetNamedItem(ATTRIBUTE_VALUE);
				if (valueAttribute != null)
				{
					XmlAttribute dataTypeAttribute = (XmlAttribute)itemNode.Attributes.GetNamedItem(ATTRIBUTE_DATA_TYPE);
					// An item without a dataType attribute is read as a string.
					result = ConvertOptionItemValue(valueAttribute.Value, dataTypeAttribute != null? dataTypeAttribute.Value: OptionItemDataType.String.ToString());
				}

				//2. if not found from local setting use default value
				else
				{
					// Builds the registered options panel to read its default. This throws for an
					// unregistered topic or an unknown item, and nothing here catches it.
					OptionItemInfo optionItem = GetOptionItemInfo(topicID, itemID);//must return to have tha data
					result = optionItem.DefaultValue;
				}

				return result;
			}
			else
			{
				CReports.ReportInfo("'CUserPreferencesService.GetOptionItem' method failed because of null input parameter.");
				return null;
			}
		}

		/// <summary>
		/// Sets the value of the option item specified by the itemKey. This method raises
		/// the OptionItemsGroupUpdated event.
		/// </summary>
		/// <param name="itemKey">Option item key that defines the option in the registry. Optionservice
		/// and the Registry Service store options defined in the registry. The itemKey is in
		/// the format topicID/itemID(for e.g. "Organisms/Worm/SynapseTypes")</param>
		/// <param name="newValue">The option item value that needs to be set.</param>
		public void SetOptionItem(string itemKey, string newValue)
		{
			SetOptionItemInternal(itemKey, newValue, OptionItemDataType.String);
		}

		/// <summary>
		/// Sets the value of the option item specified by the itemKey. This method raises
		/// the OptionItemsGroupUpdated event.
		/// </summary>
		/// <param name="itemKey">Option item key that defines the option in the registry. Optionservice
		/// and the Registry Service store options defined in the registry. The itemKey is in
		/// the format topicID/itemID(for e.g. "Organisms/Worm/SynapseTypes")</param>
		/// <param name="newValue">The option item value that needs to be set.</param>
		public void SetOptionItem(string itemKey, int newValue)
		{
			SetOptionItemInternal(itemKey, newValue.ToString(), OptionItemDataType.Integer);
		}

		/// <summary>
		/// Sets the value of the option item specified by the itemKey. This method raises
		/// the OptionItemsGroupUpdated event.
		/// </summary>
		/// <param name="itemKey">Option item key that defines the option in the registry. Optionservice
		/// and the Registry Service store options defined in the registry. The itemKey is in
		/// the format topicID/itemID(for e.g. "Organisms/Worm/SynapseTypes")</param>
		/// <param name="newValue">The option item value that needs to be set.</param>
		public void SetOptionItem(string itemKey, bool newValue)
		{
			SetOptionItemInternal(itemKey, newValue.ToString(), OptionItemDataType.Bool);
		}

		private void SetOptionItemInternal(string itemKey, string newValue, OptionItemDataType itemDataType)
		{
			if (itemKey != null)
			{
				// A null value is stored as an empty string.
				if (newValue == null)
				{
					newValue = "";
				}

                string topicID = GetTopicFromKey(itemKey);
				string itemID = GetItemIDFromKey(itemKey);

				//Part 1. update master XML
				string itempath = "//topic[@id='" + topicID + "']/item[@id='" + itemID +"']";
				XmlNode itemNode = m_XmlDocument.SelectSingleNode(itempath);
				XmlAttribute at;
				if (itemNode == null)//no value
				{
					//check wheter this is valid
					GetOptionItemInfo(topicID, itemID);

					//item
					string topicPath = "//topic[@id='" + topicID + "']";
					XmlNode topicNode = m_XmlDocument.SelectSingleNode(topicPath);
					if (topicNode == null)//topic
					{
						topicNode = m_XmlDocument.CreateNode(XmlNodeType.Element, NODE_TOPIC, "");
						at = m_XmlDocument.CreateAttribute(ATTRIBUTE_ID);
						at.Value = topicID;
						topicNode.Attributes.Append(at);
						m_XmlDocument.DocumentElement.AppendChild(topicNode);
					}
					itemNode = m_XmlDocument.CreateNode(XmlNodeType.Element, NODE_ITEM, "");
					topicNode.AppendChild(itemNode);
				}

				//create or update item values
				itemNode.RemoveAll();
				at = m_XmlDocument.CreateAttribute(ATTRIBUTE_ID);
				at.Value = itemID;
				itemNode.Attributes.Append(at);
				at = m_XmlDocument.CreateAttribute(ATTRIBUTE_DATA_TYPE);
				at.Value = itemDataType.ToString();
				itemNode.Attributes.Append(at);
				at = m_XmlDocument.CreateAttribute(ATTRIBUTE_VALUE);
				at.Value = newValue;
				itemNode.Attributes.Append(at);

				//Part 2. update LocalSetting, do this last as change will be notified by the service
				UpdateLocalSettings(null);
				// The event carries only the topic ID, e.g. "Organisms/Worm".
				OnOptionItemsGroupUpdated(topicID);//some consumers may already notified (thru broadcast message) that options were changed, but them don't know what group like in synapsecommand case,so we notify just updated groupID
			}
			else
			{
				CReports.ReportInfo("'CUserPreferencesService.SetOptionItemInternal' method failed because of null input parameter.");
			}
		}

		#endregion

        #region Internal or Private methods
		
		/// <summary>
		/// Returns the topic ID from the key
		/// eg. Organism/worm/SynapseTypes, returns Organism/worm
		/// </summary>
		/// <param name="itemKey"></param>
        public static string GetTopicFromKey(string itemKey)
        {
            // The topic is everything before the last '/'. "A/B/C" gives "A/B", "/C" gives "" (the
            // root topic), and "C" gives "C" while its item ID is "".
            int i = itemKey.LastIndexOf("/");
            if (i > -1)
            {
                if (i > 0)
                    return itemKey.Substring(0, i);
                else
                    return "";	//root topic
            }
            else //no '/', like from old code..
            {
                return itemKey;
            }
        }

		/// <summary>
		/// Returns the Item ID from the key
		/// eg. Organism/worm/SynapseTypes, returns SynapseTypes
		/// </summary>
		/// <param name="itemKey"></param>
		private string GetItemIDFromKey(string itemKey)
		{
			int i = itemKey.LastIndexOf("/");
			if (i > -1) 
			{
				// A trailing slash, e.g. "A/", gives an empty item ID.
				if (i < itemKey.Length - 1)
					return itemKey.Substring(i + 1);
				else
					return "";
			}
			else //no '/', like from old code..
			{
				return "";
			}
		}

		/// <summary>
		/// Reads the entire <options>...</options> node from settings
		/// </summary>
		private void LoadLocalSettings()
		{
			// Settings hold only the inner XML of the options element. It is wrapped here, e.g.
			// "<topic id='A'/>" becomes "<options><topic id='A'/></options>". Null or "" gives an
			// empty options element.
			string s = m_LocalSettingsService.GetLocalSettingsXml(CServiceManager.DefaultPackage, NODE_OPTIONS);
			// A new document replaces the old one, so XmlNode references taken earlier no longer
			// belong to it.
			m_XmlDocument = new XmlDocument();
			if (s == null || s == "")
				m_XmlDocument.LoadXml(EMPTY_OPTIONS);
			else
				m_XmlDocument.LoadXml("<" + NODE_OPTIONS + ">" + s + "</" + NODE_OPTIONS + ">");
		}

		/// <summary>
		/// Update and LocalSettings
		/// PARAMETER: because of change by signal from this object, inner xml
		/// could be the right way to update..
		/// </summary>
		private void UpdateLocalSettings(string optionsInnerXml)
		{
			// Given inner XML replaces the document's content. With null, the current document is
			// saved as it is.
			if (optionsInnerXml != null)
				m_XmlDocument.LoadXml("<" + NODE_OPTIONS + ">" + optionsInnerXml + "</" + NODE_OPTIONS + ">");
			// Only the inner XML is saved, matching the wrapping done in LoadLocalSettings.
			m_LocalSettingsService.SetLocalSettingsXml(CServiceManager.DefaultPackage, NODE_OPTIONS, m_XmlDocument.DocumentElement.InnerXml);
		}

		/// <summary>
		/// The topic itself (in app) can update our xml
		/// separately for itself (see UpdateLocalSettings comment too)
		/// </summary>
		/// <param name="innerXml"></param>
		public void UpdateOptionsXml(string innerXml)
		{
			UpdateLocalSettings(innerXml);
		}

		/// <summary>
		/// Converts option item value to correct data type
		/// it's static as well as when closing dialog also convert values
		/// </summary>
		internal static object ConvertOptionItemValue(string itemValue, string itemDataType)
		{
			OptionItemDataType dataType;
			try
			{
				// The type name is parsed case-insensitively. An unknown name, or null, falls back
				// to String.
				dataType = (OptionItemDataType)Enum.Parse(typeof(OptionItemDataType), itemDataType, true);
			}
			catch
			{
				dataType = OptionItemDataType.String;//bad... but..
			}
			switch (dataType)
			{
				case OptionItemDataType.Bool:
					// Only a case-insensitive "true" gives true: "True" is true, while "yes" or
					// "1" is false.
					return (itemValue.ToLower()==true.ToString().ToLower());
				case OptionItemDataType.Integer:
					// Convert.ToInt32 returns 0 for null and throws for non-numeric text.
					return Convert.ToInt32(itemValue);
				default:
					return itemValue;
			}
		}

		/// <summary>
		/// Fetches the OptionItemInfo object with the id 'itemID' from the
		/// options panel registered for the topic 'topicID'.
		/// </summary>
		/// <param name="topicID"></param>
		/// <param name="itemID"></param>
		/// <returns>OptionItemInfo</returns>
		private OptionItemInfo GetOptionItemInfo(string topicID, string itemID)
		{
			// Searches the optionTopic nodes of all packages and takes the first match.
			CRegistryNode topicNode = m_RegistryService.SelectSingleNode("//package/options/optionTopic[@id='" + topicID + "']");
			if (topicNode == null)
			{
				throw new Exception("'CUserPreferencesService.GetOptionItemInfo' method failed because '" +
					topicID + "' is not registered topic.");
            }
            Type classType;
            OptionsPanel optionsPanel;
            // The panel is created only to read its OptionItems. Any failure to find or create the
            // class surfaces as one generic exception.
            try
            {
                classType = ReflectionHelper.GetTypeFromAssembly(
                    topicNode.Attributes["assembly"],
                    topicNode.Attributes["class"]);
                optionsPanel = (OptionsPanel)ReflectionHelper.CreateInstance(classType, null);
            }
            catch
            {
                throw new Exception("Method 'CUserPreferencesService.GetOptionItemInfo' failed to load " +
                    "<optionTopic> information from registry.");
            }
			foreach (OptionItemInfo itemInfo in optionsPanel.OptionItems)
			{
				// IDs are compared case-sensitively, and the first matching item wins.
				if (itemInfo.DataID == itemID)
				{
					return itemInfo;
				}
			}
			throw new Exception("Option item '" + topicID + "/" + itemID + "' not found!");
		}

		/// <summary>
		/// This function was just put in.
		/// Because OptionItemInfo has a :
		/// DataType
		/// DataSource
		/// we could have given more information (not just
		/// the topicID) but the topicID is useful for control
		/// screens. This functional helps give a target
		/// for getting everthing we need.
		/// </summary>
		/// <param name="groupID"></param>
		internal void OnOptionItemsGroupUpdated(string groupID)
		{
			if (OptionItemsGroupUpdated != null)
				OptionItemsGroupUpdated(this, new OptionItemsGroupUpdatedArguments(groupID));
		}

		/// <summary>
		/// Expose entire xml doc as a raw xml string
		/// for useful cases its for now used by:
		/// selection panel
		/// platform
		/// </summary>
		public string OptionsToXml
		{
			get
			{
				// Includes the options root element, unlike the inner XML that is saved to local
				// settings.
				return m_XmlDocument.InnerXml;
			}
		}

		#endregion

		#region Private Event Handlers

		// After a reset, the document is reloaded, an open dialog is refreshed, and every
		// registered topic raises the update event, since any of them may have changed.
		private void m_LocalSettingsService_LocalSettingsReset(object sender, EventArgs e)
		{
			//"local settings are reseted, and that is option topic" so I guess we have to refresh us too
			LoadLocalSettings();
			if (m_OptionsDialog != null)
				m_OptionsDialog.ReLoadOptionsContent();

			foreach (CRegistryNode node in m_RegistryService.SelectNodes("//package/options/optionTopic"))
				OnOptionItemsGroupUpdated(node.Attributes[ATTRIBUTE_ID]);
		}
		#endregion

        #region Private Member Variables

        private CServiceManager m_Manager = null;
		private CRegistryServiceProvider m_RegistryService = null;
        private LocalSettingsServiceProvider m_LocalSettingsService = null;
		private XmlDocument m_XmlDocument = null;
		private OptionsDialog m_OptionsDialog = null;
		#endregion

        #region Public Events
        public event OptionItemsGroupUpdatedHandler OptionItemsGroupUpdated;

		#endregion	
		// The topic selected when the options dialog is opened for the first time.
		private string m_LastSelectedOptionTopic = @"Environment/Settings";
	}

	#endregion

	#region OptionItemsGroupUpdatedArguments

	/// <summary>
	/// Event arguments for the OptionItemsGroupUpdated event.
	/// </summary>
	/// <remarks>
	/// The group ID identifies the option topic whose items were updated.
	/// </remarks>
	public class OptionItemsGroupUpdatedArguments: EventArgs
	{
		//constructor
		public OptionItemsGroupUpdatedArguments(string groupID)
		{
			m_GroupID = groupID;
		}

		/// <summary>
		/// shows what part of the user preferences changed
		/// </summary>
		public string OptionItemsGroup
		{
			get
			{
				return m_GroupID;
			}
		}

		//members
		private string m_GroupID;
	}

	#endregion 

	#region OptionItemInfo

	/// <summary>
	/// Option Item Information
	/// </summary>
	public class OptionItemInfo
	{
		private string m_DataID;
		private OptionItemDataType m_DataType;
		private OptionItemDataSource m_DataSource;
		private object m_DefaultValue;
		/// <summary>
		/// Null until set. This is a separate value, not the one read from the data source.
		/// </summary>
		private string m_CurrentValue;
		private Control m_BoundControl;

		/// <summary>
		/// Each constructor fixes DataType from the type of the default value (string, bool, int).
		/// The default is kept as given, boxed for bool and int.
		/// </summary>
		public OptionItemInfo(Control boundControl, string dataID, string defaultValue, 
			OptionItemDataSource dataSource)
		{
			m_DataID = dataID;
			m_DefaultValue = defaultValue;
			m_DataType = OptionItemDataType.String;
			m_DataSource = dataSource;
			m_BoundControl = boundControl;
			m_CurrentValue = null;
		}

		// Saves information to local settings by default.
		public OptionItemInfo(Control boundControl, string dataID, string defaultValue)
			: this(boundControl, dataID, defaultValue, OptionItemDataSource.LocalSettings)
		{
		}

		public OptionItemInfo(Control boundControl, string dataID, bool defaultValue, 
			OptionItemDataSource dataSource)
		{
			m_DataID = dataID;
			m_DefaultValue = defaultValue;
			m_DataType = OptionItemDataType.Bool;
			m_DataSource = dataSource; 
			m_BoundControl = boundControl;
			m_CurrentValue = null;
		}

		// Saves information to local settings by default.
		public OptionItemInfo(Control boundControl, string dataID, bool defaultValue)
			: this(boundControl, dataID, defaultValue, OptionItemDataSource.LocalSettings)
		{
		}

		public OptionItemInfo(Control boundControl, string dataID, int defaultValue, 
			OptionItemDataSource dataSource)
		{
			m_DataID = dataID;
			m_DefaultValue = defaultValue;
			m_DataType = OptionItemDataType.Integer;
			m_DataSource = dataSource;
			m_BoundControl = boundControl;
			m_CurrentValue = null;
		}

		// Saves information to local settings by default.
		public OptionItemInfo(Control boundControl, string dataID, int defaultValue)
			: this(boundControl, dataID, defaultValue, OptionItemDataSource.LocalSettings)
		{
		}

		/// <summary>
		/// Gets the data type of the option item.
		/// </summary>
		public OptionItemDataType DataType
		{
			get
			{
				return m_DataType;
			}
		}

		/// <summary>
		/// Gets the data source of the option item.
		/// </summary>
		public OptionItemDataSource DataSource
		{
			get
			{
				return m_DataSource;
			}
		}

		/// <summary>
		/// Gets the default value of the option item. It can be one of Bool. Integer or String.
		/// Therefore the return type is set to object.
		/// </summary>
		public object DefaultValue
		{
			get
			{
				return m_DefaultValue;
			}
		}

		/// <summary>
		/// Gets the ID of this option item.
		/// </summary>
		public string DataID
		{
			get
			{
				return m_DataID;
			}
		}

		/// <summary>
		/// Returns the associated control
		/// </summary>
		public Control BoundControl
		{
			get
			{
				return m_BoundControl;
			}
		}

		/// <summary>
		/// Gets or sets the current value of the option item. This
		/// is not the value from the data source.
		/// </summary>
		internal string CurrentValue
		{
			get
			{
				return m_CurrentValue;
			}
			set
			{
				m_CurrentValue = value;
			}
		}
	}
	#endregion
}
