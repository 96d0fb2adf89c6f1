namespace ELDENIA.ADK.UI.States
{
    /// <summary>
    /// Represents if the menu item or toolbar button can be copied.
    /// </summary>
    [ELDENIA.ADK.UI.Registration.State(typeof(ELDENIA.ADK.UI.States.StateBooleanEditor))]
    public class MenuService_CopyEnabled : ELDENIA.ADK.UI.States.StateBoolean
    {
        /// <summary>
        /// Only this state names StateBooleanEditor in its State attribute; the cut and paste
        /// states register with an empty attribute.
        /// </summary>
        public MenuService_CopyEnabled(bool stateValue) : base(stateValue) { }
    }

    /// <summary>
    /// Represents if the menu item or toolbar button can be cutted.
    /// </summary>
    [ELDENIA.ADK.UI.Registration.State()]
    public class MenuService_CutEnabled : ELDENIA.ADK.UI.States.StateBoolean
    {
        /// <summary>
        /// The flag goes straight to StateBoolean; this class adds no members and differs from its
        /// siblings only by type.
        /// </summary>
        public MenuService_CutEnabled(bool stateValue) : base(stateValue) { }
    }

    /// <summary>
    /// Represents if the menu item or toolbar button can be pasted.
    /// </summary>
    [ELDENIA.ADK.UI.Registration.State()]
    public class MenuService_PasteEnabled : ELDENIA.ADK.UI.States.StateBoolean
    {
        public MenuService_PasteEnabled(bool stateValue) : base(stateValue) { }
    }

}
