/*
 * Orders explorer items with the highest SortingPriority first, then by Name using
 * culture-sensitive string comparison. Objects that are not business classes count as priority 0
 * with an empty name.
 */
using System;
using System.Collections;

namespace ELDENIA.ADK.UI.BusinessClasses
{
	public class BusinessClassComparer : IComparer
	{
		public BusinessClassComparer()
		{
		}

		public int Compare(object x, object y)
		{
			if( x == y )
				return 0;

			BCExplorerBase bx = x as BCExplorerBase;
			BCExplorerBase by = y as BCExplorerBase;
		    
			int priorityX;
			if(bx != null)
				priorityX = bx.SortingPriority;
			else
				priorityX = 0;

			int priorityY;
			if(by != null)
				priorityY = by.SortingPriority;
			else
				priorityY = 0;

			// A higher priority sorts earlier. For example, priorities 2 and 0 return -1, which
			// puts x first.
			if(priorityX > priorityY)
				return -1;
			else if(priorityX < priorityY)
				return +1;
			
			//-------------- Compare by name.
            string   strX = "";
            string   strY = "";
                
            if (bx != null)
            {
                strX = bx.Name;
            }
            else
            {
                // Non-explorer business objects still sort by their Name.
                BCObjectBase bco = x as BCObjectBase;
                if (bco != null)
                    strX = bco.Name;
            }
            
            if (by != null)
            {
                strY = by.Name;
            }
            else
            {
                BCObjectBase bco = y as BCObjectBase;
                if (bco != null)
                    strY = bco.Name;
            }

            return strX.CompareTo(strY);
		}
	}
}
