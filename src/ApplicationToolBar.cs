/*
 * Builds and maintains a flat toolbar whose buttons come from registry definitions. ReloadToolbar
 * finds the toolbar node for a package and context, resolves each toolbarItem to a menuItem
 * definition, turns it into a ToolBarButtonEx, sorts the buttons by Order and adds them in one
 * batch. Each reload first removes the existing buttons, detaching their StateChange handlers and
 * releasing their state subscriptions. Adding or removing buttons asks a parent ToolBarControl to
 * recompute its minimum size, and a button's StateChange repaints the bar at once.
 */
namespace ELDENIA.ADK.UI
{
    using ComCtrlsNet;
    using ELDENIA.ADK.UI.Services;
    using System;
    using System.Collections;
    using System.Drawing;
    using System.Windows.Forms;

    public class ApplicationToolBar : ToolBarGraphicsIcons, IDisposable
    {
        /// <summary>
        /// Context ID of the last reload by package and context; it is set even when no toolbar
        /// node matches, and the node-based overload leaves it unchanged.
        /// </summary>
        public string CurrentContextID { get; private set; }

        public ApplicationToolBar(ToolBarButtonClickEventHandler OnClick)
        {
            if (OnClick != null)
            {
                this.ButtonClick += OnClick;
            }
            this.Divider = false;
            this.Appearance = ToolBarAppearance.Flat;
            this.BorderStyle = BorderStyle.None;
            this.ButtonSize = new Size(20, 20);
        }

        internal void ReloadToolbar(string PackageID, string ContextID, CRegistryServiceProvider RegistryService, CStateServiceProvider StateService, GraphicsServiceProvider GraphicsService, MenuResourceHelper ResHelp)
        {
            this.CurrentContextID = ContextID;
            // Example: package "P" and context "Edit" give
            // //applicationPackages/package[@id='P']/toolbar[@contextID='Edit']; a null result
            // leaves the bar empty after the reload below.
            CRegistryNode toolBarRegNode = RegistryService.SelectSingleNode(string.Format("//{0}/{1}[@{2}='{3}']/{4}[@{5}='{6}']", new object[] { "applicationPackages", "package", "id", PackageID, "toolbar", "contextID", ContextID }));
            this.ReloadToolbar(toolBarRegNode, PackageID, RegistryService, StateService, GraphicsService, ResHelp);
        }

        internal void ReloadToolbar(CRegistryNode ToolBarRegNode, string PackageID, CRegistryServiceProvider RegistryService, CStateServiceProvider StateService, GraphicsServiceProvider GraphicsService, MenuResourceHelper ResHelp)
        {
            // Buttons are cleared first, so a missing toolbar node yields an empty bar rather than
            // keeping the previous buttons.
            this.RemoveAllButtons();
            if (ToolBarRegNode != null)
            {
                this.ImageList = GraphicsService.ImageList;
                // Buttons are collected here and added in one batch, so the parent's minimum size
                // is recomputed once instead of per button.
                ArrayList toAdd = new ArrayList();
                foreach (CRegistryNode itemNode in ToolBarRegNode.SelectNodes("toolbarItem"))
                {
                    // Any exception while building one item, such as a missing menu definition or
                    // a non-numeric order, is reported, and only that item is skipped.
                    try
                    {
                        string reference;
                        string[] menuItemIds;
                        string commandText;
                        CRegistryNode menuRegNode = null;
                        string menuItemRef = itemNode.Attributes["reference"];
                        // An empty or absent reference becomes "-", which FromMenuRegNode stores
                        // as the button's MenuItemRef.
                        if ((menuItemRef == null) || (menuItemRef == ""))
                        {
                            menuItemRef = "-";
                        }
                        // Convert.ToInt32 turns a missing order attribute into 0.
                        int buttonorder = Convert.ToInt32(itemNode.Attributes["order"]);
                        string buttonType = itemNode.Attributes["itemType"];
                        if (buttonType != "Separator")
                        {
                            reference = itemNode.Attributes["reference"];
                            // A reference with slashes names a nested menu path; for example
                            // "File/Open" appends /menuItem[@id='File']/menuItem[@id='Open'] under
                            // the package's mainMenu.
                            if (reference.Contains("/"))
                            {
                                menuItemIds = reference.Split(new char[] { '/' });
                            }
                            else
                            {
                                menuItemIds = new string[] { reference };
                            }
                            commandText = string.Format("//{0}/{1}[@{2}='{3}']/{4}", new object[] { "applicationPackages", "package", "id", PackageID, "mainMenu" });
                            foreach (string menuItemId in menuItemIds)
                            {
                                commandText = commandText + string.Format("/{0}[@{1}='{2}']", "menuItem", "id", menuItemId);
                            }
                            menuRegNode = RegistryService.SelectSingleNode(commandText);
                            // When the package's own menu has no such item, the same path is tried
                            // under the mainMenu of the "Application" package.
                            if (menuRegNode == null)
                            {
                                commandText = string.Format("//{0}/{1}[@{2}='{3}']/{4}", new object[] { "applicationPackages", "package", "id", "Application", "mainMenu" });
                                foreach (string menuItemId in menuItemIds)
                                {
                                    commandText = commandText + string.Format("/{0}[@{1}='{2}']", "menuItem", "id", menuItemId);
                                }
                                menuRegNode = RegistryService.SelectSingleNode(commandText);
                            }
                        }
                        // Separators reach here with a null menuRegNode; FromMenuRegNode returns
                        // them before it needs the node.
                        toAdd.Add(ToolBarButtonEx.FromMenuRegNode(menuRegNode, menuItemRef, buttonorder, buttonType, itemNode.GetChildrenListValues("trigger"), StateService, GraphicsService, ResHelp));
                    }
                    catch (Exception exception)
                    {
                        CReports.ReportError(this, exception);
                    }
                }
                if (toAdd.Count > 0)
                {
                    // Sorts through ToolBarButtonEx.CompareTo, that is by Order; ArrayList.Sort is
                    // not stable, so buttons sharing an Order may come out in any relative order.
                    toAdd.Sort();
                    this.AddButton((ToolBarButtonEx[]) toAdd.ToArray(typeof(ToolBarButtonEx)));
                }
            }
        }

        public void RemoveAllButtons()
        {
            // Walks backwards so that RemoveAt(i) never shifts the indices still to be visited.
            for (int i = this.Buttons.Count - 1; i >= 0; i--)
            {
                ToolBarButtonEx button = this.Buttons[i] as ToolBarButtonEx;
                if (button != null)
                {
                    // Detaching the handler and releasing the button's expression and trigger
                    // subscriptions keeps later state changes from reaching a removed button.
                    button.StateChange -= new EventHandler(this.ToolbarButtonStateChangeHandler);
                    button.ReleaseSources();
                }
                base.Buttons.RemoveAt(i);
                this.UpdateMinWith();
            }
        }

        public BandWrapper Band
        {
            get
            {
                // Only a parent of type ToolbarBase supplies a band; any other parent gives null.
                ToolbarBase parent = this.Parent as ToolbarBase;
                if (parent != null)
                {
                    return parent.Band;
                }
                return null;
            }
        }

        /// <summary>
        /// Has an effect only when the bar sits directly in a ToolBarControl.
        /// </summary>
        public void UpdateMinWith()
        {
            ToolBarControl parent = this.Parent as ToolBarControl;
            if (parent != null)
            {
                parent.UpdateMinimumSize();
            }
        }

        /// <summary>
        /// Releases the buttons' subscriptions before the base disposal runs.
        /// </summary>
        public void Dispose()
        {
            this.RemoveAllButtons();
            base.Dispose();
        }

        public override Size MinimumSize
        {
            get
            {
                // Width is the sum of the button rectangles, for example three 23-pixel buttons
                // give 69; the height always comes from the base value.
                int width = 0;
                if (this.Buttons != null)
                {
                    foreach (ToolBarButtonEx button in this.Buttons)
                    {
                        width += button.Rectangle.Width;
                    }
                }
                else
                {
                    width = base.MinimumSize.Width;
                }
                return new Size(width, base.MinimumSize.Height);
            }
            set
            {
                base.MinimumSize = value;
            }
        }

        public void AddButton(ToolBarButtonEx Button)
        {
            this.Buttons.Add(Button);
            this.UpdateMinWith();
            // Subscribing lets the button's UpdateState repaint the bar whenever its visible,
            // enabled or pushed state changed.
            Button.StateChange += new EventHandler(this.ToolbarButtonStateChangeHandler);
        }

        public void AddButton(ToolBarButtonEx[] Buttons)
        {
            if (Buttons != null)
            {
                this.Buttons.AddRange(Buttons);
                this.UpdateMinWith();
                foreach (ToolBarButtonEx button in Buttons)
                {
                    button.StateChange += new EventHandler(this.ToolbarButtonStateChangeHandler);
                }
            }
        }

        internal void UpdateCultureInfo(MenuResourceHelper ResHelp)
        {
            // Each button re-resolves its tooltip through its own resource helper.
            foreach (ToolBarButtonEx button in this.Buttons)
            {
                button.UpdateCultureInfo();
            }
        }

        public override string ToString()
        {
            string str = "";
            // One line per button, joined with CRLF.
            foreach (ToolBarButton button in this.Buttons)
            {
                if (str != "")
                {
                    str = str + "\r\n";
                }
                str = str + button.ToString();
            }
            return str;
        }

        protected void ToolbarButtonStateChangeHandler(object sender, EventArgs args)
        {
            // Refresh after Invalidate forces the repaint now instead of waiting for the next
            // paint message.
            this.Invalidate();
            this.Refresh();
        }
    }
}
