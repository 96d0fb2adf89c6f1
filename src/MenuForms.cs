/*
 * Connects Windows Forms menus to an application state service and to menu resources. Each
 * MenuItemMSP stores expression strings for its visibility, enabled state, checked state, text and
 * hint. While the inherited IsMainMenuRoot is true, the item subscribes a handler to every state
 * named in those expressions, and each state change calls UpdateItemState to evaluate them again.
 * MainMenuMSP joins the Windows clipboard viewer chain and refreshes the cut, copy and paste
 * states when the clipboard changes while the main window has focus. MenuResourceHelper looks up
 * menu strings in package resources first, then integration resources, then application resources.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using ComCtrlsNet;

namespace ELDENIA.ADK.UI
{
    #region ContextMenuMSP

    // MSPContextMenu

    [DefaultProperty("MenuItems")]
    [ToolboxItem(false)]
    public class ContextMenuMSP : ContextMenuEx
    {
        #region "CONSTRUCTORS"

        static ContextMenuMSP()
        {
            // Runs once for the type and fills the static image strip from an embedded bitmap,
            // passing a 16 by 16 image size.
            _menuImages = MenuCommonHelper.LoadBitmapStrip(typeof(ContextMenuMSP), "ELDENIA.ADK.UI.Services.Resources.ImagesPopupMenu.bmp", new Size(16, 16), true, new Point(0, 0));
            // OSFeature.GetVersionPresent returns null when the feature is missing, so this flag
            // is true only where layered windows are available.
            _supportsLayered = (OSFeature.Feature.GetVersionPresent(OSFeature.LayeredWindows) != null);
        }

        #endregion // CONSTRUCTORS
    }

    #endregion

    #region MainMSPMenu

    // MSPMainMenu

    internal class MainMenuMSP : MainMenuEx
    {
        /// <summary>
        /// Handle of the next window in the clipboard viewer chain. Dispose sets it to -1 once this
        /// menu has left the chain.
        /// </summary>
        private System.IntPtr nextClipboardViewer;

        public MainMenuMSP() 
            : base()
        {
            // Registers this menu's handle as a clipboard viewer. From then on Windows sends
            // WM_DRAWCLIPBOARD and WM_CHANGECBCHAIN to WndProc, and SetClipboardViewer returns the
            // previous viewer, which becomes our successor.
            nextClipboardViewer = (IntPtr)User32.SetClipboardViewer((int)this.Handle);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The -1 check makes the call safe to repeat: ChangeClipboardChain runs at most
                // once, and the handle is then marked as unlinked.
                if (this.nextClipboardViewer != new IntPtr(-1))
                {
                    User32.ChangeClipboardChain(this.Handle, this.nextClipboardViewer);
                    this.nextClipboardViewer = new IntPtr(-1);
                }
            }
            base.Dispose(disposing);
        }

        protected override void WndProc(ref Message m)
        {
            switch (m.Msg)
            {
                case User32.WM_DRAWCLIPBOARD:
                    // Only if the Main Window is focused, the clipboard has been changed inside the application.
                    // All other clipboard changes in a foreign application will be ignored.
                    if (CServiceManager.Instance.Parent.ContainsFocus)
                    {
                        ELDENIA.ADK.UI.Services.MenuServiceProvider.Instance.ClipboardHelper.RefreshCutCopyStates();
                        ELDENIA.ADK.UI.Services.MenuServiceProvider.Instance.ClipboardHelper.RefreshPasteState();
                    }

                    // Always, the clipboard has been changed, the next Window in the clipboard chain will be informed
                    User32.SendMessage(this.nextClipboardViewer, m.Msg, m.WParam, m.LParam);
                    break;

                // In WM_CHANGECBCHAIN, WParam is the window leaving the chain and LParam is the
                // window after it. If the leaving window is our successor, we link straight to its
                // successor. Otherwise the message is passed on down the chain.
                case User32.WM_CHANGECBCHAIN:
                    if (m.WParam == this.nextClipboardViewer)
                        this.nextClipboardViewer = m.LParam;
                    else
                        User32.SendMessage(this.nextClipboardViewer, m.Msg, m.WParam, m.LParam);
                    break;

                // Every other message, menu messages included, goes to the base class.
                default:
                    base.WndProc(ref m);
                    break;
            }

        }

    }

    #endregion

    #region MenuItemMSP

    // MenuCommand

    [DefaultEvent("Click")]
    [DefaultProperty("Text")]
    [ToolboxItem(false)]
    internal class MenuItemMSP : MenuItemEx
    {
        #region "VARIABLES"
        /// <summary>
        /// Cached state service. GetStateService returns it when it is set, and otherwise looks up
        /// the service from the service manager.
        /// </summary>
        private ELDENIA.ADK.UI.Services.CStateServiceProvider _stateService;

        /// <summary>
        /// Each flag records whether this item's handlers are registered for one kind of
        /// expression. The setters and Subscribe/UnsubscribeExpressionStates check the flags so
        /// handlers are not added twice or removed when they were never added.
        /// </summary>
        protected bool _subscribedVisibility;
        protected bool _subscribedEnability;
        protected bool _subscribedChecking;
        protected bool _subscribedLabeling;

        /// <summary>
        /// Expressions start as empty strings. The Update methods treat both null and "" as having
        /// no expression.
        /// </summary>
        protected string _enabledExpression = "";
        protected string _visibleExpression = "";
        protected string _checkedExpression = "";
        protected string _hintExpression = "";
        protected string _textExpression = "";
        protected string _toolTipResourceKey = "";
        #endregion VARIABLES

        public MenuItemMSP() { }

        /// <summary>
        /// The constructors that take text also store it as the text expression. UpdateText later
        /// treats it either as a literal or resource fallback, or, if it starts with '(', as an
        /// expression.
        /// </summary>
        public MenuItemMSP(string text)
            : base(text) 
        {
            _textExpression = text;
        }

        public MenuItemMSP(string text, EventHandler clickHandler)
            : base(text, clickHandler) 
        {
            _textExpression = text;
        }

        public MenuItemMSP(string text, Shortcut shortcut)
            : base(text, shortcut) 
        {
            _textExpression = text;
        }

        public MenuItemMSP(string text, Shortcut shortcut, EventHandler clickHandler)
            : base(text, shortcut, clickHandler) 
        {
            _textExpression = text;
        }

        public MenuItemMSP(string text, ImageList imageList, int imageIndex)
            : base(text, imageList, imageIndex) 
        {
            _textExpression = text;
        }

        public MenuItemMSP(string text, ImageList imageList, int imageIndex, Shortcut shortcut)
            : base(text, imageList, imageIndex, shortcut) 
        {
            _textExpression = text;
        }

        public MenuItemMSP(string text, ImageList imageList, int imageIndex, EventHandler clickHandler)
            : base(text, imageList, imageIndex, clickHandler) 
        {
            _textExpression = text;
        }

        public MenuItemMSP(string text, ImageList imageList, int imageIndex, Shortcut shortcut, EventHandler clickHandler)
            : base(text, imageList, imageIndex, shortcut, clickHandler) 
        {
            _textExpression = text;
        }

        /// <summary>
        /// The base copy runs with false, so no children are copied there. The expressions are
        /// assigned through the properties, which runs each setter's subscription logic. With
        /// IncludeChildren, every child is deep-copied recursively. The foreach cast requires every
        /// child to be a MenuItemMSP, or it throws InvalidCastException.
        /// </summary>
        public MenuItemMSP(MenuItemMSP Template, bool IncludeChildren)
            : base(Template, false)
        {
            CheckedExpression = Template.CheckedExpression;
            EnabledExpression = Template.EnabledExpression;
            VisibleExpression = Template.VisibleExpression;
            ToolTipResourceKey = Template.ToolTipResourceKey;
            AutoGeneratedItem = Template.AutoGeneratedItem;
            HintTextExpression = Template.HintTextExpression;
            TextExpression = Template.TextExpression;
            if (IncludeChildren)
            {
                foreach (MenuItemMSP subMenuCommand in Template.MenuItems)
                {
                    MenuItems.Add(new MenuItemMSP(subMenuCommand, true));
                }
            }
        }


        /// <summary>
        /// A separator with merge order 10999 and no visibility expression.
        /// </summary>
        public static MenuItemMSP CreateSeparatorItem()
        {
            return CreateSeparatorItem(10999, null);
        }

        public static MenuItemMSP CreateSeparatorItem(int MergeOrder)
        {
            return CreateSeparatorItem(MergeOrder, null);
        }
        /// <summary>
        /// The text "-" marks the item as a separator, and UpdateText leaves such items alone. A
        /// MergeOrder of zero or less falls back to 10999: CreateSeparatorItem(0) gets 10999,
        /// CreateSeparatorItem(300) keeps 300. A null visibleExpression makes UpdateVisibleState
        /// keep the separator visible.
        /// </summary>
        public static MenuItemMSP CreateSeparatorItem(int MergeOrder, string visibleExpression)
        {
            MenuItemMSP sep = new MenuItemMSP("-");
            sep.MergeOrder = (MergeOrder > 0) ? MergeOrder : 10999;
            sep.VisibleExpression = visibleExpression;
            return sep;
        }

        [DefaultValue(true)]
        public new MenuItemEx ParentCommand
        {
            get { return _parentCommand; }
        }

        /// <summary>
        /// The `as` cast turns any parent that is not a MenuItemMSP into null before the typed
        /// overload runs.
        /// </summary>
        public override void SetParentCommand(MenuItemEx ParentCommandObj)
        {
            SetParentCommand(ParentCommandObj as MenuItemMSP);
        }

        /// <summary>
        /// The order matters because IsMainMenuRoot depends on the current parent. Subscriptions
        /// are dropped while the old parent is still in place, the parent is swapped, and then
        /// subscriptions are made for the new placement. SubscribeExpressionStates also evaluates
        /// the item's state right away. Assigning the same parent again does nothing.
        /// </summary>
        public void SetParentCommand(MenuItemMSP ParentCommandObj)
        {
            if (_parentCommand != ParentCommandObj)
            {
                if (IsMainMenuRoot)
                {
                    UnsubscribeExpressionStates();
                }

                _parentCommand = ParentCommandObj;

                if (IsMainMenuRoot)
                {
                    SubscribeExpressionStates();
                }
            }
        }


        public override object ParentControl
        {
            get { return _parentControl; }
        }

        /// <summary>
        /// Follows the same unsubscribe, swap, subscribe order as SetParentCommand. It also passes
        /// the new owner to the child collection.
        /// </summary>
        public override void SetParentControl(object ParentControlObj)
        {
            if (ParentControlObj != _parentControl)
            {
                if (IsMainMenuRoot)
                {
                    UnsubscribeExpressionStates();
                }

                _parentControl = ParentControlObj;
                MenuItems.OwnerControl = ParentControlObj;

                if (IsMainMenuRoot)
                {
                    SubscribeExpressionStates();
                }
            }
        }

        #region Definition der Properties

        public string ToolTipResourceKey
        {
            get { return _toolTipResourceKey; }
            // A null key is stored as "", so the getter never returns null.
            set { _toolTipResourceKey = (value == null) ? "" : value; }
        }

        /// <summary>
        /// When the value changes, the handlers for every state named in the old expression are
        /// removed, but only if they were registered. The new value is stored, and while the item
        /// is a main menu root, a handler is subscribed for each state in the new expression. The
        /// third argument here is true, whereas SubscribeExpressionStates passes false.
        /// </summary>
        public string EnabledExpression
        {
            get { return _enabledExpression; }
            set
            {
                if (_enabledExpression != value)
                {
                    if (_subscribedEnability && (_enabledExpression != null))
                    {
                        foreach (string state in ExpressionChecker.StatesList(_enabledExpression))
                        {
                            GetStateService().UnsubscribeState(new ELDENIA.ADK.UI.Services.StateChangeHandler(UpdateEnabledStateHandler), state);
                        }
                        _subscribedEnability = false;
                    }
                    _enabledExpression = value;
                    if (IsMainMenuRoot && (_enabledExpression != null))
                    {
                        foreach (string state in ExpressionChecker.StatesList(_enabledExpression))
                        {
                            GetStateService().SubscribeState(new ELDENIA.ADK.UI.Services.StateChangeHandler(UpdateEnabledStateHandler), state, true);
                        }
                        _subscribedEnability = true;
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same remove, store, resubscribe sequence as EnabledExpression, with
        /// UpdateVisibleStateHandler.
        /// </summary>
        public string VisibleExpression
        {
            get { return _visibleExpression; }
            set
            {
                if (_visibleExpression != value)
                {
                    if (_subscribedVisibility && (_visibleExpression != null))
                    {
                        foreach (string state in ExpressionChecker.StatesList(_visibleExpression))
                        {
                            GetStateService().UnsubscribeState(new ELDENIA.ADK.UI.Services.StateChangeHandler(UpdateVisibleStateHandler), state);
                        }
                        _subscribedVisibility = false;
                    }
                    _visibleExpression = value;
                    if (IsMainMenuRoot && (_visibleExpression != null))
                    {
                        foreach (string state in ExpressionChecker.StatesList(_visibleExpression))
                        {
                            GetStateService().SubscribeState(new ELDENIA.ADK.UI.Services.StateChangeHandler(UpdateVisibleStateHandler), state, true);
                        }
                        _subscribedVisibility = true;
                    }
                }
            }
        }


        /// <summary>
        /// Uses the same sequence again, with UpdateCheckedStateHandler.
        /// </summary>
        public string CheckedExpression
        {
            get { return _checkedExpression; }
            set
            {
                if (_checkedExpression != value)
                {
                    if (_subscribedChecking && (_checkedExpression != null))
                    {
                        foreach (string state in ExpressionChecker.StatesList(_checkedExpression))
                        {
                            GetStateService().UnsubscribeState(new ELDENIA.ADK.UI.Services.StateChangeHandler(UpdateCheckedStateHandler), state);
                        }
                        _subscribedChecking = false;
                    }
                    _checkedExpression = value;
                    if (IsMainMenuRoot && (_checkedExpression != null))
                    {
                        foreach (string state in ExpressionChecker.StatesList(_checkedExpression))
                        {
                            GetStateService().SubscribeState(new ELDENIA.ADK.UI.Services.StateChangeHandler(UpdateCheckedStateHandler), state, true);
                        }
                        _subscribedChecking = true;
                    }
                }
            }
        }

        /// <summary>
        /// Follows the same pattern, but gets the state names from TextExpressionChecker, because
        /// text expressions have their own syntax.
        /// </summary>
        public string TextExpression
        {
            get { return _textExpression; }
            set
            {
                if (_textExpression != value)
                {
                    if (_subscribedLabeling && (_textExpression != null))
                    {
                        foreach (string state in TextExpressionChecker.StatesList(_textExpression))
                        {
                            GetStateService().UnsubscribeState(new ELDENIA.ADK.UI.Services.StateChangeHandler(UpdateLabelStateHandler), state);
                        }
                        _subscribedLabeling = false;
                    }
                    _textExpression = value;
                    if (IsMainMenuRoot && (_textExpression != null))
                    {
                        foreach (string state in TextExpressionChecker.StatesList(_textExpression))
                        {
                            GetStateService().SubscribeState(new ELDENIA.ADK.UI.Services.StateChangeHandler(UpdateLabelStateHandler), state, true);
                        }
                        _subscribedLabeling = true;
                    }
                }
            }
        }


        /// <summary>
        /// The hint expression subscribes to nothing. UpdateItemState reads it only when the item
        /// is visible but disabled.
        /// </summary>
        public string HintTextExpression
        {
            get { return _hintExpression; }

            set
            {
                if (_hintExpression != value)
                {
                    _hintExpression = value;
                }
            }
        }


        #endregion

        #region ClonMethoden
        /// <summary>
        /// Copies this item's own settings and expressions without any children.
        /// MenuItemsMergeSupport.MemberwiseMergeMenuItems relies on this.
        /// </summary>
        public override MenuItemEx CloneMemberwise()
        {
            return new MenuItemMSP(this, false);
        }
        #endregion ClonMethoden

        /// <summary>
        /// Detaches the item from the first container that applies: the parent command, then an
        /// owning main menu, context menu or menu service. If none applies, nothing happens.
        /// </summary>
        public override void Remove()
        {
            if (ParentCommand != null)
            {
                ParentCommand.MenuItems.Remove(this);
            }
            else if ((ParentControl != null) && (ParentControl is MainMenuEx))
            {
                (ParentControl as MainMenuEx).MenuItems.Remove(this);
            }
            else if ((ParentControl != null) && (ParentControl is ContextMenuEx))
            {
                (ParentControl as ContextMenuEx).MenuItems.Remove(this);
            }
            else if ((ParentControl != null) && (ParentControl is ELDENIA.ADK.UI.Services.MenuServiceProvider))
            {
                (ParentControl as ELDENIA.ADK.UI.Services.MenuServiceProvider).MenuItems.Remove(this);
            }
        }


        /// <summary>
        /// Refreshes the state of the whole subtree first, so the new ToolStripMenuItem copies
        /// current values. A hidden item is returned invisible and gets no click handler. For a
        /// visible item, the Shortcut value is cast to Keys, since WinForms defines Shortcut values
        /// as key combinations.
        /// </summary>
        public ToolStripItem CreateToolStripItem()
        {
            UpdateItemState(true);

            ToolStripMenuItem tsmi = new ToolStripMenuItem(Text);
            if (Visible)
            {
                tsmi.ImageIndex = ImageIndex;
                if (Shortcut != Shortcut.None) tsmi.ShortcutKeys = (Keys)Shortcut;
                if (!Enabled) tsmi.Enabled = false;
                if (Checked) tsmi.Checked = true;

                tsmi.Click += new EventHandler(PerformClickEventHandler);
            }
            else
            {
                tsmi.Visible = false;
            }
            return tsmi;
        }

        private void PerformClickEventHandler(object Source, EventArgs e)
        {
            PerformClick();
        }


        #region Funktionen

        /// <summary>
        /// Throws NullReferenceException when no state service is registered, because subscribing
        /// and unsubscribing cannot work without one.
        /// </summary>
        private ELDENIA.ADK.UI.Services.CStateServiceProvider GetStateService()
        {
            if (_stateService != null)
                return _stateService;

            ELDENIA.ADK.UI.Services.CStateServiceProvider stateService = CServiceManager.Instance.Services[typeof(ELDENIA.ADK.UI.Services.CStateServiceProvider)] as ELDENIA.ADK.UI.Services.CStateServiceProvider;
            if (stateService != null)
                return stateService;

            throw new NullReferenceException("Running State Service Provider is essential for MenuService's root menu items");
        }

        /// <summary>
        /// Evaluates the expressions again just before the base click runs, so the click sees the
        /// current visibility and enabled state.
        /// </summary>
        public override void PerformClick()
        {
            UpdateItemState();
            base.PerformClick();
        }

        public void UpdateItemState()
        {
            UpdateItemState(false);
        }

        /// <summary>
        /// Visibility is evaluated first, and a hidden item skips its text, enabled, checked and
        /// hint updates. The hint is evaluated only for disabled items, so an enabled item keeps
        /// its earlier HintText. Recursion reaches only children that are MenuItemMSP. The state
        /// handlers call the non-recursive form.
        /// </summary>
        public void UpdateItemState(bool recursive)
        {
            UpdateVisibleState();
            if (Visible)
            {
                UpdateText();
                UpdateEnabledState();
                UpdateCheckedState();
                if (!Enabled) UpdateHintText();
            }
            if (recursive)
            {
                foreach (MenuItemEx subItem in MenuItems)
                    if (subItem is MenuItemMSP)
                        (subItem as MenuItemMSP).UpdateItemState(recursive);
            }
        }

        /// <summary>
        /// Without an expression the item is always visible. Note that the second Evaluate argument
        /// is true here but false for the enabled and checked expressions.
        /// </summary>
        public void UpdateVisibleState()
        {
            if (_visibleExpression != null && _visibleExpression != "")
                Visible = ExpressionHelper.Evaluate(_visibleExpression, true, true);
            else
                Visible = true;
        }

        /// <summary>
        /// The application-wide disabled list wins over the expression. If its All flag is set, or
        /// its FullIDs contain this item's FullID, the item is disabled whatever the expression
        /// says.
        /// </summary>
        public void UpdateEnabledState()
        {
            if (ELDENIA.ADK.UI.States.Application_DisabledMenuItems.Value.FullIDs.Contains(FullID) || ELDENIA.ADK.UI.States.Application_DisabledMenuItems.Value.All)
                Enabled = false;
            else if (_enabledExpression != null && _enabledExpression != "")
                Enabled = ExpressionHelper.Evaluate(_enabledExpression, false, true);
            else
                Enabled = true;
        }

        /// <summary>
        /// Separators are never checked, and an item without a checked expression is unchecked.
        /// </summary>
        public void UpdateCheckedState()
        {
            if (ItemType == ItemTypeValues.Separator)
                Checked = false;
            else if (_checkedExpression != null && _checkedExpression != "")
                Checked = ExpressionHelper.Evaluate(_checkedExpression, false, true);
            else
                Checked = false;
        }

        /// <summary>
        /// The evaluated lines are joined with CRLF: a result of {"a","b"} gives "a\r\nb". A null
        /// or empty result, or no hint expression, clears HintText.
        /// </summary>
        public void UpdateHintText()
        {

            if (HintTextExpression != null && HintTextExpression != "")
            {
                string[] strHintText = TextExpressionHelper.Evaluate(_hintExpression);
                if (strHintText != null && strHintText.Length > 0) HintText = string.Join("\r\n", strHintText);
                else HintText = null;
            }
            else
                HintText = null;
        }

        /// <summary>
        /// Separators (Text "-") keep their text. A text expression that does not start with '(' is
        /// a literal. For it, the resource with this item's FullID is looked up: FullID "File.Open"
        /// evaluates "(true-&gt;resource.File.Open)". A non-empty first part is used, and otherwise
        /// the literal is shown. An expression starting with '(' is evaluated directly, and its
        /// parts are concatenated. An empty expression gives empty text.
        /// </summary>
        public void UpdateText()
        {
            if (Text == null || Text != "-")
            {

                if (TextExpression != null && TextExpression != "")
                {

                    if (TextExpression[0] != '(')
                    {
                        string[] strTx = TextExpressionHelper.Evaluate(string.Format("(true->resource.{0})", FullID));
                        if (strTx != null && strTx.Length > 0 && strTx[0] != null && strTx[0] != "")
                            Text = string.Join("", strTx);
                        else
                            Text = TextExpression;
                    }
                    else
                    {
                        string[] strTx = TextExpressionHelper.Evaluate(TextExpression);
                        if (strTx != null && strTx.Length > 0)
                            Text = string.Join("", strTx);
                        else
                            Text = TextExpression;
                    }
                }
                else
                {
                    Text = "";
                }
            }
        }


        #region States

        /// <summary>
        /// Every state handler ignores the state argument and evaluates the whole item again,
        /// without recursion.
        /// </summary>
        private void UpdateVisibleStateHandler(ELDENIA.ADK.UI.States.StateBase state)
        {
            UpdateItemState();
        }

        private void UpdateEnabledStateHandler(ELDENIA.ADK.UI.States.StateBase state)
        {
            UpdateItemState();
        }

        private void UpdateCheckedStateHandler(ELDENIA.ADK.UI.States.StateBase state)
        {
            UpdateItemState();
        }

        private void UpdateLabelStateHandler(ELDENIA.ADK.UI.States.StateBase state)
        {
            UpdateItemState();
        }

        /// <summary>
        /// Each kind of expression is subscribed only if its flag is still false. The enabled
        /// handler is always subscribed to Application_DisabledMenuItems, even without an enabled
        /// expression, because UpdateEnabledState reads that state. Text subscribes only for
        /// expressions starting with '(', since literal text goes through the resource lookup
        /// instead. The final UpdateItemState applies the current values right away.
        /// </summary>
        private void SubscribeExpressionStates()
        {
            if (!_subscribedVisibility && _visibleExpression != null)
            {
                foreach (string state in ExpressionChecker.StatesList(_visibleExpression))
                {
                    GetStateService().SubscribeState(new ELDENIA.ADK.UI.Services.StateChangeHandler(UpdateVisibleStateHandler), state, false);
                }
                _subscribedVisibility = true;
            }
            if (!_subscribedEnability)
            {
                GetStateService().SubscribeState<ELDENIA.ADK.UI.States.Application_DisabledMenuItems>(new ELDENIA.ADK.UI.Services.StateChangeHandler(UpdateEnabledStateHandler));
                if (_enabledExpression != null)
                {
                    foreach (string state in ExpressionChecker.StatesList(_enabledExpression))
                    {
                        GetStateService().SubscribeState(new ELDENIA.ADK.UI.Services.StateChangeHandler(UpdateEnabledStateHandler), state, false);
                    }
                }
                _subscribedEnability = true;
            }
            if (!_subscribedChecking && _checkedExpression != null)
            {
                foreach (string state in ExpressionChecker.StatesList(_checkedExpression))
                {
                    GetStateService().SubscribeState(new ELDENIA.ADK.UI.Services.StateChangeHandler(UpdateCheckedStateHandler), state, false);
                }
                _subscribedChecking = true;
            }
            if (!_subscribedLabeling && _textExpression != null)
            {
                if (_textExpression != "" && _textExpression[0] == '(')
                {
                    foreach (string state in TextExpressionChecker.StatesList(_textExpression))
                    {
                        GetStateService().SubscribeState(new ELDENIA.ADK.UI.Services.StateChangeHandler(UpdateLabelStateHandler), state, false);
                    }
                }
                _subscribedLabeling = true;
            }
            UpdateItemState();
        }

        /// <summary>
        /// Mirrors SubscribeExpressionStates: it removes exactly the handlers that were added
        /// there, including the Application_DisabledMenuItems one, and resets each flag.
        /// </summary>
        private void UnsubscribeExpressionStates()
        {
            if (_subscribedVisibility && _visibleExpression != null)
            {
                foreach (string state in ExpressionChecker.StatesList(_visibleExpression))
                {
                    GetStateService().UnsubscribeState(new ELDENIA.ADK.UI.Services.StateChangeHandler(UpdateVisibleStateHandler), state);
                }
                _subscribedVisibility = false;
            }
            if (_subscribedEnability)
            {
                GetStateService().UnsubscribeState<ELDENIA.ADK.UI.States.Application_DisabledMenuItems>(new ELDENIA.ADK.UI.Services.StateChangeHandler(UpdateEnabledStateHandler));
                if (_enabledExpression != null)
                {
                    foreach (string state in ExpressionChecker.StatesList(_enabledExpression))
                    {
                        GetStateService().UnsubscribeState(new ELDENIA.ADK.UI.Services.StateChangeHandler(UpdateEnabledStateHandler), state);
                    }
                }
                _subscribedEnability = false;
            }
            if (_subscribedChecking && _checkedExpression != null)
            {
                foreach (string state in ExpressionChecker.StatesList(_checkedExpression))
                {
                    GetStateService().UnsubscribeState(new ELDENIA.ADK.UI.Services.StateChangeHandler(UpdateCheckedStateHandler), state);
                }
                _subscribedChecking = false;
            }
            if (_subscribedLabeling && _textExpression != null)
            {
                if (_textExpression != "" && _textExpression[0] == '(')
                {
                    foreach (string state in TextExpressionChecker.StatesList(_textExpression))
                    {
                        GetStateService().UnsubscribeState(new ELDENIA.ADK.UI.Services.StateChangeHandler(UpdateLabelStateHandler), state);
                    }
                }
                _subscribedLabeling = false;
            }
        }
        #endregion States


        #region Debug

        /// <summary>
        /// Builds the base line without children and appends the expressions. The
        /// "TooltipExpression" label shows the hint expression. Children are appended one level
        /// deeper, each on a new line.
        /// </summary>
        public override string ToString(int Indent, bool WithSubItems)
        {
            string result = base.ToString(Indent, false);
            result += String.Format("; VisibleExpression: \"{0}\"", VisibleExpression);
            result += String.Format("; EnabledExpression: \"{0}\"", EnabledExpression);
            result += String.Format("; CheckedExpression: \"{0}\"", CheckedExpression);
            result += String.Format("; TooltipExpression: \"{0}\"", _hintExpression);
            if (WithSubItems)
            {
                foreach (MenuItemEx subMenuCommand in MenuItems)
                {
                    result += "\r\n" + subMenuCommand.ToString(Indent + 1);
                }
            }
            return result;
        }
        #endregion Debug
        #endregion Funktionen
    }
    #endregion


    #region MenuResourceHelper
    /// <summary>
    /// Holds up to three resource managers, tried in the order package, integration, application.
    /// Reload replaces all three.
    /// </summary>
    internal class MenuResourceHelper
    {
        private System.Resources.ResourceManager _IntegrationRes;
        private System.Resources.ResourceManager _PackageRes;
        private System.Resources.ResourceManager _AppRes;

        public MenuResourceHelper(CRegistryServiceProvider RegistryService, string activeIntegrationID, string activePackageID)
        {
            Reload(RegistryService, activeIntegrationID, activePackageID);
        }

        /// <summary>
        /// The application resources are always loaded. The integration and package managers are
        /// loaded only for a non-empty ID other than "Application", and are otherwise set to null
        /// so GetString skips them.
        /// </summary>
        public void Reload(CRegistryServiceProvider registryService, string activeIntegrationID, string activePackageID)
        {
            _AppRes = GetMenuResourceManager(registryService, "Application");

            if (activeIntegrationID != null && activeIntegrationID != "" && activeIntegrationID != "Application")
            {
                _IntegrationRes = GetMenuResourceManager(registryService, activeIntegrationID);
            }
            else
            {
                _IntegrationRes = null;
            }

            if (activePackageID != null && activePackageID != "" && activePackageID != "Application")
            {
                _PackageRes = GetMenuResourceManager(registryService, activePackageID);
            }
            else
            {
                _PackageRes = null;
            }
        }

        /// <summary>
        /// An empty key returns "" at once. Each later source is tried only while the value so far
        /// is null or "". ResourceManager.GetString returns null for a missing key, so the result
        /// can be null when the last source consulted has no entry.
        /// </summary>
        public string GetString(string Key)
        {
            string menuResValue = "";

            if (Key == "")
            {
                return menuResValue;
            }

            // Package menu resource
            if (_PackageRes != null)
            {
                menuResValue = _PackageRes.GetString(Key);
            }

            // Integration menu resource
            if (menuResValue == null || menuResValue == "")
            {
                if (_IntegrationRes != null)
                {
                    menuResValue = _IntegrationRes.GetString(Key);
                }
            }

            // Application menu resource
            if (menuResValue == null || menuResValue == "")
            {
                if (_AppRes != null)
                {
                    menuResValue = _AppRes.GetString(Key);
                }
            }

            return menuResValue;
        }

        private System.Resources.ResourceManager GetMenuResourceManager(CRegistryServiceProvider registryService, string packageID)
        {
            System.Resources.ResourceManager locRes = null;
            if (packageID != null && packageID != "")
            {
                CRegistryNode packageNode = registryService.SelectSingleNode(string.Format("//{0}/{1}[@{2}='{3}']/{4}/{5}",
                                                                                 "applicationPackages", "package", "id", packageID, "resources", "menuResource"));
                if (packageNode != null)
                {
                    System.Reflection.Assembly assembly = ReflectionHelper.ProbeAssembly(packageNode.Attributes["assembly"]);
                    if (assembly != null)
                    {
                        string resourceName = ResourceHelper.SearchAssemblyResourceFile(assembly, packageNode.Attributes["table"]);

                        if (resourceName == null || resourceName == "")
                        {
                            // Wenn keine Package-Resource gefunden wurde, dann schaue in der Resourcen-Datei des Hostingassemblys
                            resourceName = ResourceHelper.SearchAssemblyResourceFile(CServiceManager.Instance.ApplicationResourceAssembly, packageNode.Attributes["table"]);
                            if (resourceName != null && resourceName != "")
                            {
                                assembly = CServiceManager.Instance.ApplicationResourceAssembly;
                            }
                        }

                        if (resourceName != null && resourceName != "")
                        {
                            locRes = new System.Resources.ResourceManager(resourceName, assembly);
                        }
                    }
                }
            }
            return locRes;
        }

        /// <summary>
        /// Keeps only manifest names ending in "&lt;resourceName&gt;.resources". The loop runs
        /// backwards so that removals never shift entries not yet visited. Among several matches,
        /// the one with the fewest dot-separated parts wins, and the first one wins a tie. For
        /// "Menu", "A.Menu.resources" (3 parts) beats "A.B.Menu.resources" (4 parts) and yields
        /// "A.Menu". No match gives null.
        /// </summary>
        public static string SearchAssemblyResourceFile(System.Reflection.Assembly assembly, string resourceName)
        {
            string result = null;
            string searchStr = resourceName + ".resources";

            System.Collections.ArrayList list = new System.Collections.ArrayList();
            list.AddRange(assembly.GetManifestResourceNames());
            for (int i = list.Count - 1; i >= 0; i--)
            {
                string file = (string)list[i];
                if (!file.EndsWith(searchStr))
                {
                    list.Remove(file);
                }
            }

            if (list.Count > 0)
            {
                if (list.Count > 1)
                {
                    int setFile = 0;
                    int lastCount = 5000;

                    foreach (string file in list)
                    {
                        int count = file.Split(new char[] { '.' }).Length;
                        if (count < lastCount)
                        {
                            setFile = list.IndexOf(file);
                            lastCount = count;
                        }
                    }
                    result = CutResourceName((string)list[setFile]);
                }
                else
                {
                    result = CutResourceName((string)list[0]);
                }
            }
            return result;
        }

        /// <summary>
        /// Strips the trailing ".resources" to give the base name that ResourceManager expects:
        /// "A.Menu.resources" becomes "A.Menu".
        /// </summary>
        protected static string CutResourceName(string resourceName)
        {
            return resourceName.Substring(0, resourceName.LastIndexOf(".resources"));
        }
    }

    #endregion
}
