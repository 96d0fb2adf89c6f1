/*
 * Merges menu item collections. The items are copied, grouped by merge order, and each group with
 * more than one item is resolved by the MergeType of its items after sorting by merge priority.
 * The children of every resulting item are merged the same way, recursively. The two public entry
 * points differ only in how they copy: memberwise copies without children, or Clone.
 */
namespace ELDENIA.ADK.UI.Services
{
    public class MenuItemsMergeSupport
    {
        /// <summary>
        /// Each item must be a MenuItemMSP, or the foreach cast throws. CloneMemberwise leaves out
        /// children, so only the top level is merged.
        /// </summary>
        internal static ComCtrlsNet.MenuCollections.MenuItemsElementaryCollection MemberwiseMergeMenuItems(ComCtrlsNet.MenuCollections.MenuCommandCollection MenuItems)
        {
            ComCtrlsNet.MenuCollections.MenuItemsElementaryCollection collection = new ComCtrlsNet.MenuCollections.MenuItemsElementaryCollection();
            foreach (ELDENIA.ADK.UI.MenuItemMSP item in MenuItems)
            {
                collection.Add(item.CloneMemberwise());
            }
            return MergedMenuItemsStructure(collection);
        }

        internal static ComCtrlsNet.MenuCollections.MenuItemsElementaryCollection MergeMenuItems(ComCtrlsNet.MenuCollections.MenuItemsElementaryCollection MenuItems)
        {
            ComCtrlsNet.MenuCollections.MenuItemsElementaryCollection collection = new ComCtrlsNet.MenuCollections.MenuItemsElementaryCollection();
            foreach (ELDENIA.ADK.UI.MenuItemMSP item in MenuItems)
            {
                collection.Add(item.Clone());
            }
            return MergedMenuItemsStructure(collection);
        }

        /// <summary>
        /// Groups are appended in the order UsedMergeOrderValues returns them. Then every result's
        /// children are merged again, recursively.
        /// </summary>
        private static ComCtrlsNet.MenuCollections.MenuItemsElementaryCollection MergedMenuItemsStructure(ComCtrlsNet.MenuCollections.MenuItemsElementaryCollection MenuItems)
        {
            ComCtrlsNet.MenuCollections.MenuItemsElementaryCollection col = new ComCtrlsNet.MenuCollections.MenuItemsElementaryCollection();

            int[] mergeValues = MenuItems.UsedMergeOrderValues;
            foreach (int mergeValue in mergeValues)
            {
                col.AddRange(MergedMenuItemsOfMergeOrder(MenuItems.ItemsByMergeOrder(mergeValue)).ToArray());
            }
            // the sub-items of every item, merged or not, take the structure too
            foreach (ComCtrlsNet.MenuItemEx item in col)
                item.MenuItems.Refill(MergedMenuItemsStructure(item.MenuItems).ToArray());
            return col;
        }

        /// <summary>
        /// The walk goes backwards, and at each step the MergeType of col[i+1] decides what happens
        /// to col[i] and earlier items. Add keeps both. Replace removes indices 0..i, so sorted
        /// [a,b,c] with c Replace becomes [c]. Remove drops col[i]. MergeItems folds every later
        /// item into col[i], taking their children and, if col[i] is not a Command, the action
        /// settings of a later Command. A group of zero or one item is returned unchanged.
        /// </summary>
        private static ComCtrlsNet.MenuCollections.MenuItemsElementaryCollection MergedMenuItemsOfMergeOrder(ComCtrlsNet.MenuCollections.MenuItemsElementaryCollection MenuItems)
        {
            if (MenuItems.Count <= 1)
                return MenuItems;

            ComCtrlsNet.MenuCollections.MenuItemsElementaryCollection col = new ComCtrlsNet.MenuCollections.MenuItemsElementaryCollection(MenuItems.ToArray());

            // sortiert nach Merge Priority
            col.Sort(new ComCtrlsNet.MenuItemComparerByMergePriority(true));

            for (int i = col.Count - 2; i >= 0; i--)
            {
                switch (col[i + 1].MergeType)
                {
                    case ComCtrlsNet.MenuItemEx.MergeTypeValues.Add:
                        continue;

                    case ComCtrlsNet.MenuItemEx.MergeTypeValues.Replace:
                        // the replacing item stays, the items before it go
                        while (i >= 0) col.RemoveAt(i--);
                        break;

                    case ComCtrlsNet.MenuItemEx.MergeTypeValues.Remove:
                        col.RemoveAt(i);
                        // the removing item itself is not shown
                        if (i == 0) col.RemoveAt(0);
                        continue;

                    case ComCtrlsNet.MenuItemEx.MergeTypeValues.MergeItems:
                        // die gefundenen Items in den Items bis zum ersten Abschnitt integrieren
                        for (int j = col.Count - 1; j > i; j--)
                        {
                            col[i].MenuItems.AddRange(col[j].MenuItems.ToArray());
                            if (col[j].ItemType == ComCtrlsNet.MenuItemEx.ItemTypeValues.Command && col[i].ItemType != ComCtrlsNet.MenuItemEx.ItemTypeValues.Command)
                            {
                                col[i].ItemType = ComCtrlsNet.MenuItemEx.ItemTypeValues.Command;
                                col[i].ActionAssembly = col[j].ActionAssembly;
                                col[i].ActionClass = col[j].ActionClass;
                                col[i].ActionMember = col[j].ActionMember;
                                col[i].ActionParameter = col[j].ActionParameter;
                                col[i].ActionType = col[j].ActionType;
                            }
                            col.RemoveAt(j);
                        }

                        // intern die gemergten Items neu arrangieren
                        col[i].MenuItems.Refill(MergedMenuItemsStructure(col[i].MenuItems).ToArray());
                        continue;
                }
            }
            // Restores merge-order sequence once the priority-based resolution has finished.
            col.Sort(new ComCtrlsNet.MenuItemComparerByMergeOrder(false));
            return col;
        }
    }
}
