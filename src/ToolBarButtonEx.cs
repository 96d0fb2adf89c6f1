/*
 * Represents a toolbar button defined by a registry menu item, whose visibility, enablement,
 * pushed state and tooltip follow expressions over named states held by a state service.
 * FromMenuRegNode builds it from the menu definition; each expression or trigger setter moves its
 * state subscriptions from the old value to the new one, so the service calls back into the
 * matching update method when those states change. UpdateState re-evaluates everything and raises
 * StateChange once if anything differed, which ApplicationToolBar uses to repaint. ReleaseSources
 * drops those subscriptions before a button is discarded, and Dispose also drops the
 * disabled-items subscription.
 */
namespace ELDENIA.ADK.UI
{
    using ComCtrlsNet;
    using ELDENIA.ADK.UI.Services;
    using ELDENIA.ADK.UI.States;
    using System;
    using System.Windows.Forms;

    public class ToolBarButtonEx : ToolBarButton, IComparable, IToolBarControlItem, IMenuItem
    {
        /// <summary>
        /// Used for every subscription and by Dispose, so a button needs a non-null state service
        /// to be disposed.
        /// </summary>
        protected CStateServiceProvider _stateService;
        protected string _menuItemRef;
        protected int _Order;
        protected MenuItemEx.ActionTypeValues _actionType;
        protected string _actionAssembly;
        protected string _actionClass;
        protected string _actionMember;
        protected string _actionParameter;
        protected string _enabledExpression;
        protected string _visibleExpression;
        protected string _checkedExpression;
        /// <summary>
        /// State names whose change runs a full UpdateState rather than a single property update.
        /// </summary>
        protected string[] _triggers;
        protected string _defaultToolTipText;
        protected string _toolTipResourceKey;
        /// <summary>
        /// Null when the public constructor is used; UpdateCultureInfo then skips the resource
        /// lookups and falls back to the default tooltip.
        /// </summary>
        internal MenuResourceHelper _resHelper;

        /// <summary>
        /// Raised by UpdateState only when the visible, enabled or pushed state actually changed.
        /// </summary>
        public event EventHandler StateChange;

        /// <summary>
        /// Unlike the internal constructor, this one does not subscribe to
        /// Application_DisabledMenuItems, so such a button reacts to that state only when
        /// UpdateState runs for another reason.
        /// </summary>
        public ToolBarButtonEx(CStateServiceProvider StateService)
        {
            this._menuItemRef = "";
            this._actionParameter = "";
            this._defaultToolTipText = "";
            this._toolTipResourceKey = "";
            this._stateService = StateService;
            this._resHelper = null;
        }

        internal ToolBarButtonEx(CStateServiceProvider StateService, MenuResourceHelper resHelper)
        {
            this._menuItemRef = "";
            this._actionParameter = "";
            this._defaultToolTipText = "";
            this._toolTipResourceKey = "";
            this._stateService = StateService;
            this._resHelper = resHelper;
            // Any change to the disabled menu items runs a full UpdateState.
            this._stateService.SubscribeState<Application_DisabledMenuItems>(new StateChangeHandler(this.UpdateTriggerStateHandler));
        }

        internal static ToolBarButtonEx FromMenuRegNode(CRegistryNode RegMnuNode, string MenuItemRef, int ButtonOrder, string ButtonType, string[] triggers, CStateServiceProvider StateService, GraphicsServiceProvider GraphicsService, MenuResourceHelper ResHelp)
        {
            // The internal constructor is used, so the button follows the disabled-menu-items
            // state.
            ToolBarButtonEx button = new ToolBarButtonEx(StateService, ResHelp);
            button.MenuItemRef = MenuItemRef;
            button.Order = ButtonOrder;
            button.Triggers = triggers;
            // Unknown or absent item types fall back to a push button.
            switch (ButtonType)
            {
                case "Separator":
                    button.Style = ToolBarButtonStyle.Separator;
                    break;
                case "PushButton":
                    button.Style = ToolBarButtonStyle.PushButton;
                    break;
                case "ToggleButton":
                    button.Style = ToolBarButtonStyle.ToggleButton;
                    break;
                default:
                    button.Style = ToolBarButtonStyle.PushButton;
                    break;
            }
            // Separators need no menu definition and keep their defaults, so they skip state
            // evaluation.
            if (button.Style == ToolBarButtonStyle.Separator)
            {
                return button;
            }
            if (RegMnuNode == null)
            {
                // Thrown for a non-separator without a menu definition;
                // ApplicationToolBar.ReloadToolbar catches and reports it, skipping that button.
                throw new NullReferenceException(string.Format("Cannot find MenuItem definition for ToolBarButton ID=\"{0}\"", MenuItemRef));
            }
            if (RegMnuNode.Attributes["iconID"] != null)
            {
                button.ImageIndex = GraphicsService.GetPictureIndex(RegMnuNode.Attributes["iconID"]);
            }
            else
            {
                // Menu items without an iconID get the picture registered as "Blank".
                button.ImageIndex = GraphicsService.GetPictureIndex("Blank");
            }
            // Each expression setter subscribes to the states its expression reads, so a later
            // change re-evaluates only that property.
            button.EnabledExpression = RegMnuNode.Attributes["enableState"];
            button.VisibleExpression = RegMnuNode.Attributes["visibleState"];
            button.CheckedExpression = RegMnuNode.Attributes["checkState"];
            // A menu definition that is itself a separator turns the button into a separator even
            // if the toolbar item asked for another style, though UpdateState below still runs.
            if (RegMnuNode.Attributes["itemType"] != "Separator")
            {
                button.ActionAssembly = RegMnuNode.Attributes["actionAssembly"];
                button.ActionClass = RegMnuNode.Attributes["actionClass"];
                button.ActionMember = RegMnuNode.Attributes["actionMember"];
                button.ActionParameter = RegMnuNode.Attributes["actionParameter"];
                button.DefaultToolTip = RegMnuNode.Attributes["defaultLabel"];
                button.ToolTipResourceKey = RegMnuNode.Attributes["toolTip"];
                string actionType = RegMnuNode.Attributes["actionType"];
                // Labels map onto differently named values (EditorWindow to Editor, ToolWindow to
                // View); an absent or unknown label becomes ServiceProvider.
                switch (actionType)
                {
                    case "ServiceProvider":
                        button.ActionType = MenuItemEx.ActionTypeValues.ServiceProvider;
                        break;
                    case "EditorWindow":
                        button.ActionType = MenuItemEx.ActionTypeValues.Editor;
                        break;
                    case "BusinessClass":
                        button.ActionType = MenuItemEx.ActionTypeValues.Business;
                        break;
                    case "ToolWindow":
                        button.ActionType = MenuItemEx.ActionTypeValues.View;
                        break;
                    case "DocumentManagement":
                        button.ActionType = MenuItemEx.ActionTypeValues.DocumentManagement;
                        break;
                    case "Dialog":
                        button.ActionType = MenuItemEx.ActionTypeValues.Dialog;
                        break;
                    default:
                        button.ActionType = MenuItemEx.ActionTypeValues.ServiceProvider;
                        break;
                }
                // Runs after DefaultToolTip and ToolTipResourceKey are set, because the tooltip
                // lookup reads both.
                button.UpdateCultureInfo();
            }
            else
            {
                button.Style = ToolBarButtonStyle.Separator;
            }
            // Sets the initial visible, enabled and pushed values; when called from
            // ApplicationToolBar.ReloadToolbar, the toolbar attaches its StateChange handler only
            // later in AddButton, so this first evaluation notifies nobody there.
            button.UpdateState();
            return button;
        }

        protected override void Dispose(bool disposing)
        {
            // Setting null removes any tooltip-expression subscriptions; the other expressions and
            // triggers are released through ReleaseSources.
            this.DefaultToolTip = null;
            this._stateService.UnsubscribeState<Application_DisabledMenuItems>(new StateChangeHandler(this.UpdateTriggerStateHandler));
            base.Dispose(disposing);
        }

        public string MenuItemRef
        {
            get
            {
                return this._menuItemRef;
            }
            set
            {
                // Null is stored as an empty string, so lookups and the disabled-items check never
                // see null.
                this._menuItemRef = (value != null) ? value : "";
            }
        }

        public string DefaultToolTip
        {
            get
            {
                return this._defaultToolTipText;
            }
            set
            {
                // Skipping an unchanged value prevents subscribing the same handler twice.
                if (this._defaultToolTipText != value)
                {
                    string[] states;
                    int num;
                    // A leading '(' marks the text as an expression; the states it names were
                    // subscribed when it was set, so they are unsubscribed here before the value
                    // is replaced.
                    if ((this._defaultToolTipText != null) && (this._defaultToolTipText.Length > 0) && (this._defaultToolTipText[0] == '('))
                    {
                        states = TextExpressionChecker.StatesList(this._defaultToolTipText);
                        for (num = 0; num < states.Length; num++)
                        {
                            this._stateService.UnsubscribeState(new StateChangeHandler(this.UpdateCultureInfoHandler), states[num]);
                        }
                    }
                    this._defaultToolTipText = value;
                    if ((this._defaultToolTipText != null) && (this._defaultToolTipText.Length > 0) && (this._defaultToolTipText[0] == '('))
                    {
                        states = TextExpressionChecker.StatesList(this._defaultToolTipText);
                        for (num = 0; num < states.Length; num++)
                        {
                            // Each state named in the new expression re-runs UpdateCultureInfo
                            // when it changes, refreshing the evaluated tooltip.
                            this._stateService.SubscribeState(new StateChangeHandler(this.UpdateCultureInfoHandler), states[num], true);
                        }
                    }
                }
            }
        }

        public string ToolTipResourceKey
        {
            get
            {
                return this._toolTipResourceKey;
            }
            set
            {
                this._toolTipResourceKey = (value != null) ? value : "";
            }
        }

        public int Order
        {
            get
            {
                return this._Order;
            }
            set
            {
                this._Order = value;
            }
        }

        public string ActionAssembly
        {
            get
            {
                return this._actionAssembly;
            }
            set
            {
                this._actionAssembly = value;
            }
        }

        public string ActionClass
        {
            get
            {
                return this._actionClass;
            }
            set
            {
                this._actionClass = value;
            }
        }

        public string ActionMember
        {
            get
            {
                return this._actionMember;
            }
            set
            {
                this._actionMember = value;
            }
        }

        public string ActionParameter
        {
            get
            {
                // Reads and writes both turn null into an empty string.
                if (this._actionParameter != null)
                {
                    return this._actionParameter;
                }
                return "";
            }
            set
            {
                this._actionParameter = (value == null) ? "" : value;
            }
        }

        public MenuItemEx.ActionTypeValues ActionType
        {
            get
            {
                return this._actionType;
            }
            set
            {
                this._actionType = value;
            }
        }

        public string EnabledExpression
        {
            get
            {
                return this._enabledExpression;
            }
            set
            {
                // The old expression is still in the field while the subscriptions move, which is
                // why the assignment comes after the call.
                if (this._enabledExpression != value)
                {
                    this.ResubscribeExpressionStates(this._enabledExpression, value, new StateChangeHandler(this.UpdateEnabledStateHandler));
                    this._enabledExpression = value;
                }
            }
        }

        public string VisibleExpression
        {
            get
            {
                return this._visibleExpression;
            }
            set
            {
                if (this._visibleExpression != value)
                {
                    this.ResubscribeExpressionStates(this._visibleExpression, value, new StateChangeHandler(this.UpdateVisibleStateHandler));
                    this._visibleExpression = value;
                }
            }
        }

        public string CheckedExpression
        {
            get
            {
                return this._checkedExpression;
            }
            set
            {
                if (this._checkedExpression != value)
                {
                    this.ResubscribeExpressionStates(this._checkedExpression, value, new StateChangeHandler(this.UpdatePushedStateHandler));
                    this._checkedExpression = value;
                }
            }
        }

        public string[] Triggers
        {
            get
            {
                return this._triggers;
            }
            set
            {
                // This is a reference comparison, so assigning a different array with the same
                // names still unsubscribes and resubscribes all of them.
                if (this._triggers != value)
                {
                    int num;
                    if (this._triggers != null)
                    {
                        for (num = 0; num < this._triggers.Length; num++)
                        {
                            this._stateService.UnsubscribeState(new StateChangeHandler(this.UpdateTriggerStateHandler), this._triggers[num]);
                        }
                    }
                    this._triggers = value;
                    if (this._triggers != null)
                    {
                        for (num = 0; num < this._triggers.Length; num++)
                        {
                            // Every trigger state runs a full UpdateState, not just one property.
                            this._stateService.SubscribeState(new StateChangeHandler(this.UpdateTriggerStateHandler), this._triggers[num], true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Lookup order: the resource string for ToolTipResourceKey, then the resource string keyed
        /// by MenuItemRef, then the default tooltip through UpdateToolTip. For example, with no
        /// resource for the key or for "File/Open", a defaultLabel of "Open" becomes the tooltip.
        /// </summary>
        internal void UpdateCultureInfo()
        {
            string toolTip = null;
            if (this._resHelper != null)
            {
                toolTip = this._resHelper.GetString(this.ToolTipResourceKey);
            }
            if ((toolTip == null) || (toolTip == ""))
            {
                if (this._resHelper != null)
                {
                    toolTip = this._resHelper.GetString(this._menuItemRef);
                }
                if ((toolTip == null) || (toolTip == ""))
                {
                    toolTip = this.UpdateToolTip();
                }
            }
            base.ToolTipText = toolTip;
        }

        public string UpdateToolTip()
        {
            if ((this.DefaultToolTip != null) && (this.DefaultToolTip != ""))
            {
                // Text not starting with '(' is a literal label and is returned as is.
                if (this.DefaultToolTip[0] != '(')
                {
                    return this.DefaultToolTip;
                }
                // The evaluated pieces are concatenated with no separator; when evaluation yields
                // nothing, the raw expression text is shown instead.
                string[] strArray = TextExpressionHelper.Evaluate(this.DefaultToolTip);
                if ((strArray != null) && (strArray.Length > 0))
                {
                    return string.Join("", strArray);
                }
                return this.DefaultToolTip;
            }
            return "";
        }

        /// <summary>
        /// Returns true only when Visible changed, so UpdateState can tell whether to raise
        /// StateChange; no expression means visible.
        /// </summary>
        public bool UpdateVisibleState()
        {
            bool visible = base.Visible;
            if ((this._visibleExpression != null) && (this._visibleExpression != ""))
            {
                base.Visible = ExpressionHelper.Evaluate(this._visibleExpression, true, true);
            }
            else
            {
                base.Visible = true;
            }
            return (visible != base.Visible);
        }

        public bool UpdateEnabledState()
        {
            bool enabled = base.Enabled;
            // The application-wide disabled state wins over the enabled expression: if MenuItemRef
            // is listed in FullIDs or All is set, the button is disabled whatever the expression
            // says.
            if (Application_DisabledMenuItems.Value.FullIDs.Contains(this.MenuItemRef) || Application_DisabledMenuItems.Value.All)
            {
                base.Enabled = false;
            }
            else if ((this._enabledExpression != null) && (this._enabledExpression != ""))
            {
                base.Enabled = ExpressionHelper.Evaluate(this._enabledExpression, false, true);
            }
            else
            {
                base.Enabled = true;
            }
            return (enabled != base.Enabled);
        }

        /// <summary>
        /// No checked expression leaves the button unpushed.
        /// </summary>
        public bool UpdatePushedState()
        {
            bool pushed = base.Pushed;
            if ((this._checkedExpression != null) && (this._checkedExpression != ""))
            {
                base.Pushed = ExpressionHelper.Evaluate(this._checkedExpression, false, true);
            }
            else
            {
                base.Pushed = false;
            }
            return (pushed != base.Pushed);
        }

        public void UpdateState()
        {
            bool changed = false;
            // The tooltip is refreshed first but never counts as a change.
            this.UpdateCultureInfo();
            // Using |= instead of || keeps all three updates running after the first one reports a
            // change; short-circuiting would leave the later properties stale.
            changed |= this.UpdateVisibleState();
            changed |= this.UpdateEnabledState();
            changed |= this.UpdatePushedState();
            if (changed)
            {
                this.OnStateChange();
            }
        }

        /// <summary>
        /// The single-property handlers update their property without raising StateChange; only
        /// UpdateState, reached through triggers or the disabled-items state, notifies the toolbar.
        /// </summary>
        private void UpdateVisibleStateHandler(StateBase state)
        {
            this.UpdateVisibleState();
        }

        private void UpdateEnabledStateHandler(StateBase state)
        {
            this.UpdateEnabledState();
        }

        private void UpdatePushedStateHandler(StateBase state)
        {
            this.UpdatePushedState();
        }

        private void UpdateTriggerStateHandler(StateBase state)
        {
            this.UpdateState();
        }

        private void UpdateCultureInfoHandler(StateBase state)
        {
            this.UpdateCultureInfo();
        }

        /// <summary>
        /// Moves the subscriptions of the states that an expression reads to the new expression.
        /// </summary>
        private void ResubscribeExpressionStates(string oldExpression, string newExpression, StateChangeHandler handler)
        {
            // Unsubscribing comes before subscribing, so a state read by both expressions is
            // removed and then added again rather than added a second time first.
            foreach (string state in ExpressionChecker.StatesList(oldExpression))
            {
                this._stateService.UnsubscribeState(handler, state);
            }
            foreach (string state in ExpressionChecker.StatesList(newExpression))
            {
                this._stateService.SubscribeState(handler, state, false);
            }
        }

        /// <summary>
        /// Setting each property to null runs its setter, which unsubscribes the states of the old
        /// value; the Application_DisabledMenuItems subscription stays until Dispose.
        /// </summary>
        public void ReleaseSources()
        {
            this.DefaultToolTip = null;
            this.EnabledExpression = null;
            this.VisibleExpression = null;
            this.CheckedExpression = null;
            this.Triggers = null;
        }

        public int CompareTo(object obj)
        {
            // Anything that is not an IToolBarControlItem compares as equal.
            IToolBarControlItem item = obj as IToolBarControlItem;
            if (item == null)
            {
                return 0;
            }
            // Example: Order 3 against Order 5 gives -1, so this button sorts first.
            if (this.Order < item.Order)
            {
                return -1;
            }
            if (this.Order == item.Order)
            {
                return 0;
            }
            if (this.Order > item.Order)
            {
                return 1;
            }
            return 0;
        }

        public override string ToString()
        {
            return this.ToString(0);
        }

        /// <summary>
        /// Builds a one-line description prefixed by Indent spaces; if any part throws, the text
        /// built so far is returned.
        /// </summary>
        public string ToString(int Indent)
        {
            string str = "";
            try
            {
                string indent = "";
                for (int i = 1; i <= Indent; i++)
                {
                    indent = indent + " ";
                }
                str = str + indent + base.GetType().Name;
                str = str + string.Format("Text=\"{0}\"", base.Text);
                str = str + string.Format("; Order=\"{0}\"", this.Order);
                str = str + string.Format("; {0}", base.Pushed ? "Checked" : "Unchecked");
                str = str + string.Format("; {0}", base.Enabled ? "Enabled" : "Disabled");
                str = str + string.Format("; {0}", base.Visible ? "Visible" : "Invisible");
                str = str + string.Format("; Triggers=\"{0}\"", this.Triggers != null ? string.Join(",", this.Triggers) : "");
                str = str + string.Format("; ToolTipText=\"{0}\"", base.ToolTipText);
                str = str + string.Format("; actionType=\"{0}\"", this.ActionType);
                str = str + string.Format("; actionAsembly=\"{0}\"", this.ActionAssembly);
                str = str + string.Format("; actionClass=\"{0}\"", this.ActionClass);
                return (str + string.Format("; actionMember=\"{0}\"", this.ActionMember));
            }
            catch (Exception)
            {
                return str;
            }
        }

        protected void OnStateChange()
        {
            // Checking for null avoids invoking an event that has no handlers.
            if (this.StateChange != null)
            {
                this.StateChange(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Exposes MenuItemRef as the full ID that UpdateEnabledState checks against the disabled
        /// list.
        /// </summary>
        string IMenuItem.FullID
        {
            get
            {
                return this.MenuItemRef;
            }
        }
    }
}
