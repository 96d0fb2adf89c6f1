/*
 * Holds internal string constants for the assembly. The groups, as their comments label them, are
 * attribute and tag names, the accepted words for button, merge, action and item types, default
 * identifiers, and the keywords that open terms in condition expressions.
 */
using System;

namespace ELDENIA.ADK.UI
{
	/// <summary>
	/// Summary description for MenuGlobals.
	/// </summary>
	internal class MenuGlobals
	{
		// Attribute Values
		internal const string c_idAtt = "id";
		internal const string c_assemblyAtt = "assembly";
		/// <summary>
		/// c_classAtt and c_documentManagementClassAtt hold the same text, "class", so they cannot
		/// be told apart by value.
		/// </summary>
		internal const string c_classAtt = "class";

		internal const string c_actionAssemblyAtt = "actionAssembly";
		internal const string c_actionClassAtt = "actionClass";
		internal const string c_actionMemberAtt = "actionMember";
		internal const string c_actionTypeAtt = "actionType";
		internal const string c_actionParameter = "actionParameter";
		internal const string c_defaultLabelAtt = "defaultLabel";
		internal const string c_mergeOrderAtt = "mergeOrder";
		internal const string c_mergeTypeAtt = "mergeType";
		internal const string c_itemTypeAtt = "itemType";
		internal const string c_shortcutAtt = "shortcut";
		internal const string c_iconAtt = "iconID";
		internal const string c_orderAtt = "order";
		internal const string c_contextAtt = "contextID";
		internal const string c_menuResourceTableAtt = "table";
		internal const string c_menuDescription = "toolTip";
		internal const string c_menuItemPathAtt = "reference";
		internal const string c_menuItemDefaultAtt = "default";

		internal const string c_enableStateAtt = "enableState";
		internal const string c_visibleStateAtt = "visibleState";
		internal const string c_checkStateAtt = "checkState";
		internal const string c_statusBarTextAtt = "statusBarText";

		// Tag Values
		internal const string c_packagesTag = "applicationPackages";
		internal const string c_packageTag = "package";
		internal const string c_mainMenuTag = "mainMenu";
		internal const string c_menuItemTag = "menuItem";
		internal const string c_toolbarTag = "toolbar";
		internal const string c_toolbarItemTag = "toolbarItem";
		internal const string c_resourcesTag = "resources";
		internal const string c_menuResourceTag = "menuResource";
		internal const string c_documentManagementsTag = "documentManagements";
		internal const string c_documentManagementTag = "documentManagement";
		internal const string c_documentManagementClassAtt = "class";

		// Button Type
		internal const string c_buttonTypeSeparator = "Separator";
		/// <summary>
		/// c_buttonTypeSeparator, c_itemTypeSeparator and c_itemType_Separator all hold
		/// "Separator", so a comparison against any one of them matches the others.
		/// </summary>
		internal const string c_buttonTypePush = "PushButton";
		internal const string c_buttonTypeToggle = "ToggleButton";
		internal const string c_buttonTypeControl = "Control";
		// MergeType
		internal const string c_mergeTypeAdd = "Add";
		internal const string c_mergeTypeMerge = "Merge";
		internal const string c_mergeTypeRemove = "Remove";
		internal const string c_mergeTypeReplace = "Replace";
		// ActionType
		internal const string c_actionTypeServiceProv = "ServiceProvider";
		internal const string c_actionTypeBusinessClass = "BusinessClass"; // calls an action class
		internal const string c_actionTypeToolWindow = "ToolWindow";	// shows specified tool window
		internal const string c_actionTypeEditorWindow = "EditorWindow";	// shows specified editor window
		internal const string c_actionTypeDocumentManagement = "DocumentManagement";
		internal const string c_actionTypeDialog = "Dialog";	// shows specified dialog
		// Item Type
		internal const string c_itemTypeItemGroup = "ItemGroup";
		internal const string c_itemTypeItemList = "ItemList";
		internal const string c_itemTypeSeparator = "Separator";
		internal const string c_itemTypeDefault = "StandardItem";
		// _Item Types
		internal const string c_itemType_Separator = "Separator";
		// Default Values
		internal const string c_appPackageID = "Application";
		/// <summary>
		/// Because the suffix begins with an underscore, a package resource context id is its
		/// package id followed by "_PACKAGE".
		/// </summary>
		internal const string c_packageContext = "_PACKAGE";  // context appended to each package resource context id
		internal const string c_iconBlankID = "Blank";
		internal const string c_toolbarLayout = "toolBarLayout";

		// The description is suffixed to the resource ID
		internal const string c_descriptionSuffix = "#Description";

		// Intro to state, service and tool window keywords
		internal const string C_KEYWORD_STATE = "STATE";
		/// <summary>
		/// ExpressionHelper compares C_KEYWORD_STATE against the upper-cased first segment of a
		/// state name, so the keyword is written in upper case. The service, tool window,
		/// management and resource hooks there skip their first segment without comparing it to any
		/// of these constants.
		/// </summary>
		internal const string C_KEYWORD_SERVICE = "SERVICE";
		internal const string C_KEYWORD_TOOLWINDOW = "TOOLWINDOW";
		internal const string C_KEYWORD_MANAGEMENT = "MANAGEMENT";
		internal const string C_KEYWORD_RESOURCE = "RESOURCE";
	}
}
